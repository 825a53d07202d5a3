using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Elo changes of the bots met in battle, by bot Elo, summed over the battle for upload.
/// </summary>
public class EloSkillManager : SingletonObject<EloSkillManager>
{
    public float kFactor = 32f;

    public Dictionary<int, int> BotStats = new Dictionary<int, int>();

    /// <summary>Standard Elo change for a score of 1 (win), 0.5 (draw) or 0 (loss).</summary>
    public int GetEloDelta(int elo, int opponentElo, float score)
    {
        float expected = 1f / (1f + Mathf.Pow(10f, (opponentElo - elo) / 400f));
        return Mathf.RoundToInt(kFactor * (score - expected));
    }

    /// <summary>Records a bot's result against a player; returns the bot's Elo change.</summary>
    public int AddBotResult(int botElo, int playerElo, float botScore)
    {
        int delta = GetEloDelta(botElo, playerElo, botScore);
        int sum;
        BotStats.TryGetValue(botElo, out sum);
        BotStats[botElo] = sum + delta;
        return delta;
    }
}
