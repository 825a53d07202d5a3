/// <summary>
/// The hangar's ship slots, filled with the player's ships in order; the last vipSlotsCount slots
/// are VIP slots, usable only with premium.
/// </summary>
public class ShipSlotManager : SingletonObject<ShipSlotManager>
{
    public int slotsCount = 4;
    public int vipSlotsCount = 1;
    public int currentSlotIndex;

    public ShipSlot[] Slots { get; private set; }

    public ShipSlot CurrentSlot
    {
        get { return Slots[currentSlotIndex]; }
    }

    protected override void Awake()
    {
        base.Awake();
        Slots = new ShipSlot[slotsCount];
        for (int i = 0; i < slotsCount; i++)
        {
            Slots[i] = new ShipSlot(i) { isVIP = i >= slotsCount - vipSlotsCount };
        }
    }

    /// <summary>
    /// Puts the owned ships in the slots. A current slot holding another ship than the current one
    /// moves to the current ship's slot; an empty current slot stays chosen.
    /// </summary>
    public void UpdateSlots()
    {
        var inventory = SingletonObject<InventoryManager>.Instance;
        var ships = inventory.GetAllPlayerShipsItems();
        var current = inventory.GetCurrentShip();
        for (int i = 0; i < Slots.Length; i++)
        {
            Slots[i].SetItem(i < ships.Count ? ships[i].item : null);
        }
        if (CurrentSlot.Item != null && CurrentSlot.Item != current)
        {
            currentSlotIndex = System.Array.FindIndex(Slots, x => x.Item == current);
        }
    }
}
