/// <summary>An offer pack that also grants currencies and premium days.</summary>
public class PackIAPItem : InventoryIAPItem
{
    public CurrencyCost[] currencies = new CurrencyCost[0];
    public int premiumDayCount;
}
