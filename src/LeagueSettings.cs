using System;
using UnityEngine;

/// <summary>One league: the lowest Elo that belongs to it and its icon.</summary>
[Serializable]
public class LeagueSettings
{
    public string nameTerm;
    public int minElo;
    public Sprite icon;
}
