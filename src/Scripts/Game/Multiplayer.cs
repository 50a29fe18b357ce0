/*
 * Declares a Multiplayer behaviour with no fields or methods.
 */
using UnityEngine;

public class Multiplayer : MonoBehaviour
{
}
