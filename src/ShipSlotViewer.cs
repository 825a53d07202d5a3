/*
 * Draws each hangar slot view from ShipSlotManager after refreshing it. A tap makes an unlocked
 * slot current, and its ship the inventory's current ship, before redrawing.
 */
using System;
using UnityEngine;

/// <summary>Draws the hangar's ship slots and switches the current ship.</summary>
public class ShipSlotViewer : SingletonObject<ShipSlotViewer>
{
    [Serializable]
    public class SlotView
    {
        public ShipItemDrawable ship;
        public GameObject emptyMark;
        public GameObject lockMark;
        public GameObject selectedMark;
    }

    public SlotView[] slotViews;

    void Start()
    {
        UpdateViewer();
    }

    /// <summary>Selects a slot; a locked VIP slot cannot be chosen. A ship in it becomes the current ship.</summary>
    public void SwitchCurrentSlot(int index)
    {
        var manager = SingletonObject<ShipSlotManager>.Instance;
        var slot = manager.Slots[index];
        if (!slot.isUnlocked()) return;
        manager.currentSlotIndex = index;
        // The current ship must be set before redrawing: UpdateViewer's UpdateSlots keeps the
        // chosen index only while that slot's ship is the current ship, and moves it otherwise.
        if (slot.Item != null) SingletonObject<InventoryManager>.Instance.SetCurrentShip(slot.Item);
        UpdateViewer();
    }

    public void UpdateViewer()
    {
        var manager = SingletonObject<ShipSlotManager>.Instance;
        manager.UpdateSlots();
        // Views are matched to slots by index, so there must be no more views than slots.
        for (int i = 0; i < slotViews.Length; i++)
        {
            var slot = manager.Slots[i];
            var view = slotViews[i];
            view.ship.gameObject.SetActive(slot.Item != null);
            if (slot.Item != null) view.ship.DrawShip((ShipInventoryItem)slot.Item);
            view.emptyMark.SetActive(slot.Item == null);
            view.lockMark.SetActive(!slot.isUnlocked());
            view.selectedMark.SetActive(i == manager.currentSlotIndex);
        }
    }
}
