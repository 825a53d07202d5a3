/// <summary>A timed offer pack: the item it grants and when the offer is shown.</summary>
public class InventoryIAPItem : IAPItem
{
    public InventoryItem item;
    public string nameTerm = string.Empty;
    public int fakePercent;
    public int timedHours;
    public int showFromScene;
    public int showFromRank;
    public int showUntilRank;
    public bool ifNotPaid;
    public InventoryIAPItem excludePack;
}
