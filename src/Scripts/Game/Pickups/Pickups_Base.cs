/*
 * Declares Pickups_Base, a behaviour with no fields or methods.
 */
using UnityEngine;

public class Pickups_Base : MonoBehaviour
{
}
