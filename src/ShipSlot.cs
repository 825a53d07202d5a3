/*
 * Holds one indexed ship slot's inventory item; a slot marked VIP counts as unlocked only while
 * CurrencyManager reports premium as active.
 */
using System;
using UnityEngine;

// Класс содержащий информацию об предмете в инвентаре
[Serializable]
public class ShipSlot
{
    public int index;
    public bool isVIP;
    
    public ShipSlot(int index)
    {
        this.index = index;
    } 

    public InventoryItem Item { get; protected set; }

    public virtual void SetItem(InventoryItem item)
    {
        Item = item;
    }

    public bool isUnlocked()
    {
        return !isVIP || SingletonObject<CurrencyManager>.Instance.PremiumIsActive;
    }
}
