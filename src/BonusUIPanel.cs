/*
 * Draws a currency amount through the sibling CurrencyDrawable and then puts the object back into
 * the active state it had before.
 */
using UnityEngine;
using UnityEngine.UI;
using OrbCreationExtensions;
using DarkTonic.MasterAudio;

public class BonusUIPanel : MonoBehaviour
{
    private CurrencyDrawable currencyDrawable;

    public void Init(CurrencyCost count)
    {
        currencyDrawable = GetComponent<CurrencyDrawable>();

        // Read before Draw so that Init leaves the panel's visibility as it found it.
        var active = gameObject.activeSelf;
        currencyDrawable.Draw(count);
        gameObject.SwitchActive(active);
    }
}
