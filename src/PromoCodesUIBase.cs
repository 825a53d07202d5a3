using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Promo codes: the one-time codes given out (kept only as MD5 hashes), the codes already used
/// (kept hashed in PlayerPrefs) and the default reward.
/// </summary>
public abstract class PromoCodesUIBase : MonoBehaviour
{
    private const string UsedCodesKey = "promo.usedCodes";

    public CurrencyCost defaultReward;
    public string expiredTerm = "common/PROMO_CODE_EXPIRED";
    public string wrongCodeTerm = "common/PROMO_CODE_WRONG";
    /// <summary>MD5 of each one-time code, lower case.</summary>
    public List<string> generatedCodeHashes = new List<string>();

    protected string lastCheckedCode;

    public abstract void OpenPromoCodes();

    public abstract void Reward();

    /// <summary>True for a given-out code not used yet: the caller then saves it and pays the default reward.</summary>
    protected virtual bool CheckGenerationCodes(string code, out string error)
    {
        if (!generatedCodeHashes.Contains(Hash(code)))
        {
            error = ScriptLocalization.Get(wrongCodeTerm);
            return false;
        }
        if (!IsCodeNotUsed(code))
        {
            error = ScriptLocalization.Get(expiredTerm);
            return false;
        }
        error = string.Empty;
        return true;
    }

    public bool IsCodeNotUsed(string code)
    {
        return !UsedCodes().Contains(Hash(code));
    }

    public void SaveCode(string code)
    {
        var used = UsedCodes();
        used.Add(Hash(code));
        PlayerPrefs.SetString(UsedCodesKey, string.Join(",", used));
    }

    private static List<string> UsedCodes()
    {
        string saved = PlayerPrefs.GetString(UsedCodesKey, string.Empty);
        return saved == string.Empty ? new List<string>() : new List<string>(saved.Split(','));
    }

    private static string Hash(string code)
    {
        return code.ToLower().MD5().ToLower();
    }
}
