/*
 * Returns one listed spawn point at random; an empty list throws.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawn : MonoBehaviour
{
    public List<Transform> SpawnPoints;

    public Transform GetRandomSpawn()
    {
        return SpawnPoints[Random.Range(0, SpawnPoints.Count)];
    }
}
