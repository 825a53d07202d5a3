using I2.Loc;
using UnityEngine;

/// <summary>
/// At the first start in a new season, pays the reward of the league the player's Elo reached,
/// once; then reports finished so the statistics upload can go on.
/// </summary>
public class LeagueRewardsLogic : SingletonObject<LeagueRewardsLogic>
{
    private const string RewardedSeasonKey = "league.rewardedSeason";

    /// <summary>Reward per league, in the order of LeaguesManager.leagues.</summary>
    public CurrencyCost[] leagueRewards = new CurrencyCost[0];

    private bool finished;

    void Start()
    {
        int season = SingletonPersistent<SeasonsManager>.Instance.GetCurrentSeasonId();
        int rewardedSeason = PlayerPrefs.GetInt(RewardedSeasonKey, 0);
        // A first start has no past season to pay.
        if (rewardedSeason != 0 && rewardedSeason < season)
        {
            SingletonPersistent<LeaguesManager>.Instance.ForLeagueBasedOnElo(SingletonObject<PlayerInfo>.Instance.Elo_v2, league =>
            {
                int index = SingletonPersistent<LeaguesManager>.Instance.leagues.IndexOf(league);
                if (index < leagueRewards.Length)
                {
                    CurrencyCost reward = leagueRewards[index];
                    SingletonObject<CurrencyManager>.Instance.AddCurrency(reward);
                    SingletonObject<MessageBoxManager>.Instance.ShowCurrencyReward(ScriptLocalization.Get("common/Reward"), new[] { reward }, null, "common/OK");
                }
            });
        }
        PlayerPrefs.SetInt(RewardedSeasonKey, season);
        finished = true;
    }

    public bool IsFinishedWorking()
    {
        return finished;
    }
}
