/*
 * Currency drop that adds count of its currency type through CurrencyManager. Its icon is the
 * override icon, or the currency's own icon when none is set.
 */
using UnityEngine;

public class WeightedLootCurrency : WeightedLootBase
{
    public CurrencyType currencyType;

    public override void GiveReward(int count)
    {
        SingletonObject<CurrencyManager>.Instance.AddCurrency(new CurrencyCost(currencyType, count), 1, true);
    }
    
    public override Sprite GetIcon()
    {
        if (OverrideShowIcon)
        {
            return OverrideShowIcon;
        }
        return SingletonObject<CurrencyManager>.Instance.GetCurrency(currencyType).icon;
    }   
}
