/// <summary>Mount slot of an item on a ship.</summary>
public enum SlotTypes
{
    any,
    slot1,
    slot2,
    slot3,
    slot4,
    slot5
}
