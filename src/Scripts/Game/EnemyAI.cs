/*
 * OnSpawn points the enemy at the first active TankController, leaving Target null if none exists.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    public TankController Target;

    public void OnSpawn()
    {
        Target = FindObjectOfType(typeof(TankController)) as TankController;
    }
}
