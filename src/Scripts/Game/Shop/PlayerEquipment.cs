/*
 * Swaps the scene's player tank for the tank saved as the player's choice. Start launches a
 * coroutine that, outside multiplayer, waits frame by frame until a TankController exists;
 * EquipPlayer then spawns the chosen shop prefab at that tank's position and rotation and destroys
 * the old one. The choice lives in ObscuredPrefs under "PlayerTank", and setting DefaultTank
 * re-equips at once.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public class PlayerEquipment : MonoBehaviour
{
    void Awake()
    {

    }

    void Start()
    {
        StartCoroutine(EquipRoute());
    }

    IEnumerator EquipRoute()
    {
        TankController player = null;

        Multiplayer Multiplayer = FindObjectOfType(typeof(Multiplayer)) as Multiplayer;

        if (Multiplayer != null)
        {
            Debug.Log("Multiplayer return equipment");
            // In multiplayer no tank is replaced.
            yield break;
        }

        while (player == null)
        {
            player = GetPlayer();
            yield return false;
        }

        EquipPlayer(player);

        yield break;
    }

    TankController GetPlayer()
    {
        TankController player = null;

        TankController[] tanks = FindObjectsOfType<TankController>();

        if (tanks == null)
        {
            return player;
        }

        Multiplayer Multiplayer = FindObjectOfType(typeof(Multiplayer)) as Multiplayer;

        if (Multiplayer != null)
        {
            foreach (TankController t in tanks)
            {
                // With several own tanks, the last one whose photonView reports isMine wins.
                if (t.photonView.isMine)
                {
                    player = t;
                }
            }
        }
        else
        {
            player = tanks.First();
        }

        return player;
    }

    #region properties

    public string DefaultTank
    {
        get
        {
            if (ObscuredPrefs.HasKey("PlayerTank"))
            {
                return ObscuredPrefs.GetString("PlayerTank");
            }
            else
            {
                // With no saved choice, the first tank in the Shop list is the default.
                Shop shop = FindObjectOfType(typeof(Shop)) as Shop;
                return shop.Tanks.First().Id;
            }
        }

        set
        {
            ObscuredPrefs.SetString("PlayerTank", value);
            EquipPlayer();
        }
    }   

    #endregion

    public void DestroyPlayerQuipments()
    {
        // Clearing the saved tank works only in the editor.
        if (!Application.isEditor)
        {
            return;
        }

        ObscuredPrefs.DeleteKey("PlayerTank");
    }

    public void EquipPlayer(TankController player = null)
    {
        // The argument is replaced by a fresh GetPlayer lookup.
        player = GetPlayer();

        if (player == null)
        {
            throw new System.NullReferenceException("Player is null");
        }

        ShopItemTank tank = GetPlayerMainTank();

        if (tank == null)
        {
            throw new System.NullReferenceException("tank is null " + DefaultTank);
        }

        Instantiate(tank.Prefab.gameObject, player.transform.position, player.transform.rotation);
        Destroy(player.gameObject);
    }

    public ShopItemTank GetPlayerMainTank()
    {
        Shop shop = FindObjectOfType(typeof(Shop)) as Shop;
        return shop.GetItemTank(DefaultTank);
    }
}
