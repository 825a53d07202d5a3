/// <summary>Player statistics kept by PlayerInfo.</summary>
public enum PlayerStatsEnum
{
    Level,
    TotalBattles,
    Wins,
    Loose,
    PlayerKills,
    PlayerDeaths
}
