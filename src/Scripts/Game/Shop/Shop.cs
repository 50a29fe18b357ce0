/*
 * Defines shop items whose ownership is a flag in ObscuredPrefs under "item_" plus the item id,
 * and a Shop that looks tanks up by id and lists ids owned by default.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ShopItemReference
{
    public string Id;

    public ObscuredInt Price;

    public Sprite Icon;

    public void DestroySaveThisItem()
    {
        if (ObscuredPrefs.HasKey("item_" + Id))
        {
            ObscuredPrefs.DeleteKey("item_" + Id);
        }
    }

    public bool HaveThisItem()
    {
        // Ownership depends only on the key existing, not on the value UnlockItem writes.
        if (ObscuredPrefs.HasKey("item_" + Id))
        {
            return true;
        }

        return false;
    }

    public void UnlockItem()
    {
        ObscuredPrefs.SetInt("item_" + Id, 1);
    }
}

[Serializable]
public class ShopItemTank : ShopItemReference
{
    public TankController Prefab;

}

public class Shop : MonoBehaviour
{
    public List<string> AlwaysHaveItem;

    public List<ShopItemTank> Tanks;

    void Start()
    {

    }

    void Update()
    {

    }

    public ShopItemTank GetItemTank(string itemId)
    {
        foreach (ShopItemTank tank in Tanks)
        {
            // Returns the first tank with a matching id, or null if none match; ids are compared
            // case-sensitively.
            if (tank.Id != itemId)
            {
                continue;
            }
            return tank;
        }

        return null;
    }

    public bool itemIsDefault(string itemId)
    {
        foreach (string id in AlwaysHaveItem)
        {
            if (id == itemId)
            {
                return true;
            }
        }

        return false;
    }
}
