using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Elo changes of the bots met in battle, by bot Elo, summed over the battle for upload.
/// </summary>
public class EloSkillManager : SingletonObject<EloSkillManager>
{
    public Dictionary<int, int> BotStats = new Dictionary<int, int>();
}
