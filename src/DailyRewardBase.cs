/*
 * Daily rewards are defined as components. CurrencyReward adds each cost in its offer through the
 * currency manager, scaled by the multiplier. PremiumReward activates premium for dayCount days
 * and ignores the multiplier.
 */
using UnityEngine;

public class CurrencyReward : DailyRewardBase
{
    public CurrencyOffer currency;

    public override bool CanMultipier()
    {
        return true;
    }

    public override void CompleteReward(float mult = 1)
    {
        foreach (var cost in currency.costList)
        {
            SingletonObject<CurrencyManager>.Instance.AddCurrency(cost, mult, true);
        }
    }
}

public abstract class DailyRewardBase : MonoBehaviour
{
    public abstract bool CanMultipier();
    public abstract void CompleteReward(float mult = 1f);
}

public class PremiumReward : DailyRewardBase
{
    public Sprite icon;
    public int dayCount;
    
    public override bool CanMultipier()
    {
        // Returning false stops DailyManager from offering the ad multiplier for this reward.
        return false;
    }

    public override void CompleteReward(float mult = 1f)
    {
        SingletonObject<CurrencyManager>.Instance.ActivatePremium(dayCount);
    }
}
