using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Leagues by Elo; leagues is kept ordered from the lowest minElo up.</summary>
public class LeaguesManager : SingletonPersistent<LeaguesManager>
{
    public List<LeagueSettings> leagues = new List<LeagueSettings>();

    /// <summary>Runs the action with the highest league whose minElo the Elo reaches.</summary>
    public void ForLeagueBasedOnElo(int elo, Action<LeagueSettings> action)
    {
        var league = leagues.LastOrDefault(x => x.minElo <= elo);
        if (league != null) action(league);
    }

    /// <summary>Elo as shown against the leagues: never below the lowest league's floor.</summary>
    public int GetSummaryEloCorrectedForLeagues(int elo)
    {
        return Math.Max(elo, leagues[0].minElo);
    }
}
