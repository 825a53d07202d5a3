/*
 * Serializable rank entry; RankName localizes the term after prefixing it with "ranks/".
 */
using UnityEngine;

[System.Serializable]
public class RankInfo
{
    public string rankNameTerm;
    public int needExpirience;
    public Sprite icon;
    public CurrencyCost[] levelupReward;
    public string RankName
    {
        get { return I2.Loc.ScriptLocalization.Get(string.Format("ranks/{0}", rankNameTerm)); }
    }
}
