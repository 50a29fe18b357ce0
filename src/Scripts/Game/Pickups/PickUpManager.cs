/*
 * Picks one pickup at random, with equal odds, from a configured list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickUpManager : MonoBehaviour
{
    public List<Pickups_Base> PickupList;

    public Pickups_Base GetRandomPickup()
    {
        // Integer Range excludes Count itself; an empty list makes this indexing throw.
        return PickupList[Random.Range(0, PickupList.Count)];
    }
}
