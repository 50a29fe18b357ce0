/*
 * Holds a tank's Health and MaxHealth, both 100 by default; RepairTank restores Health to
 * MaxHealth.
 */
using UnityEngine;

public class TankController : Photon.MonoBehaviour
{
    public float Health = 100;
    public float MaxHealth = 100;

    public void RepairTank()
    {
        Health = MaxHealth;
    }
}
