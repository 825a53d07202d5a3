/*
 * Sends per-bot Elo deltas from EloSkillManager to the "bots" table of WebDatabase. Only players
 * above level 2 who are not flagged by SantaClaus send; for everyone else the same stats are only
 * written to the console.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleStatisticSender : SingletonObject<BattleStatisticSender>
{

    public void StartSend()
    {
        StartCoroutine(SendStatistics());
    }

    IEnumerator SendStatistics()
    {
        bool needSend = SingletonObject<CurrencyManager>.Instance.CurrentLevel > 2;

        if (SingletonObject<SantaClaus>.Instance.IsNaughty) needSend = false;

        if (needSend)
        {
            // One row per bot entry, each under a newly generated id.
            foreach (var elo in EloSkillManager.Instance.BotStats)
            {
                SingletonPersistent<WebDatabase>.Instance.SetValues("bots", new Dictionary<string, object>
                {
                    {"id", WebDatabase.GetNewEncryptedGuid()},
                    {"elo", elo.Key},
                    {"delta", elo.Value}
                });
            }
        }
        else
        {
            var s = "<color=green>Bot Stats</color> \n";
            foreach (var elo in EloSkillManager.Instance.BotStats)
            {
                // Joining a one-element array just yields that element.
                s += string.Join(" ",
                    new string[] {"Bot_" + elo.Key + ": EloDelta = " + elo.Value + "\n"});
            }
            Debug.Log(s);
        }

        // Everything runs before this first yield, so the work finishes inside the StartCoroutine
        // call.
        yield return null;
    }
}
