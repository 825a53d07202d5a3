/*
 * Serializable record of one achievement: current and maximum progress, plus its name, key and
 * description text.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using I2.Loc;

[Serializable]
public class AchievementItem {
    [Space(10)]
    public int currentProgress;

    public int maxProgress;

    public string name = string.Empty;

    public string key = string.Empty;

    public string description = string.Empty;
}
