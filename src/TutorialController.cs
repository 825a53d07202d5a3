/*
 * Builds tutorial ships from inspector data and triggers the first tutorial respawn once the local
 * player exists.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TutorialShipSlot
{
    public InventoryItem ShipInventoryItemPrefab;
    public InventoryItem[] ContainsInventoryItems;
    public int[] SlotNumberList;
}

public class TutorialController : MonoBehaviour
{
    public static TutorialController Instance;
    public List<TutorialShipSlot> ShipSlots = new List<TutorialShipSlot>();

    public InventoryInfoItem createPlayerShip(int slotNumber)
    {
        // slotNumber indexes ShipSlots and must be in range.
        InventoryInfoItem ShipInventoryInfoItem = new InventoryInfoItem(ShipSlots[slotNumber].ShipInventoryItemPrefab, 1);
        int i = 0;
        foreach(InventoryItem item in ShipSlots[slotNumber].ContainsInventoryItems)
        {
            // Each contained item goes into the slot at the same index of SlotNumberList, so that
            // list needs at least as many entries as ContainsInventoryItems.
            int slot = ShipSlots[slotNumber].SlotNumberList[i];
            i++;
            InventoryInfoItem TmpInfoItem = new InventoryInfoItem(item, 1);
            // Items are marked as used, so they arrive already fitted to the ship.
            TmpInfoItem.isUsed = new ObscuredBool(true);
            TmpInfoItem.Slot = (SlotTypes)slot;
            ShipInventoryInfoItem.containsItems.Add(TmpInfoItem);
        }
        return ShipInventoryInfoItem;
    }
   
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(WaitAndSpawn(0.5f));
    }

    IEnumerator WaitAndSpawn(float waitTime)
    {
        // Polls every waitTime seconds (0.5 from Start) until a local player exists, then respawns
        // at index 0.
        while (SingletonObject<NetworkManager>.Instance.LocalPlayer == null)
        {
            yield return new WaitForSeconds(waitTime);
        }
        SingletonObject<StrategicMap>.Instance.TutorialRespawn(0);
    }
}
