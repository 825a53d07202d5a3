using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The level-up window: shows the player's new rank and pays its level-up reward.</summary>
public class PlayerLevelUp : SingletonObject<PlayerLevelUp>
{
    public Text rankName;
    public Image rankIcon;
    /// <summary>One chip per reward; chips beyond the rewards are hidden.</summary>
    public CurrencyDrawable[] rewardDrawables = new CurrencyDrawable[0];

    public void OpenPlayerLevelUpWindow()
    {
        RankInfo rank = SingletonObject<CurrencyManager>.Instance.GetRankInfo();
        rankName.UpdateText(rank.RankName);
        rankIcon.UpdateSprite(rank.icon);
        var rewards = rank.levelupReward ?? new CurrencyCost[0];
        for (int i = 0; i < rewardDrawables.Length; i++)
        {
            rewardDrawables[i].SwitchActive(i < rewards.Length);
            if (i < rewards.Length)
                rewardDrawables[i].Draw(rewards[i]);
        }
        foreach (var reward in rewards)
            SingletonObject<CurrencyManager>.Instance.AddCurrency(reward);
    }
}
