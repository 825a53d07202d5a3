/*
 * Texts change only when Draw runs; clicks go to whatever action the owner assigns.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>An offer pack card beside its ship card: name, store price, and a click action.</summary>
public class PackDrawable : MonoBehaviour
{
    public Text nameText;
    public Text priceText;
    public GameObject back;

    public bool withBack
    {
        get { return back.activeSelf; }
        set { back.SetActive(value); }
    }

    public Action OnClickAction;

    public void Draw(ShipItemDrawable ship, InventoryIAPItem item)
    {
        // Without its own name term, the pack copies the ship card's current name, so that card
        // must be drawn first.
        nameText.text = string.IsNullOrEmpty(item.nameTerm) ? ship.nameText.text : ScriptLocalization.Get(item.nameTerm);
        priceText.text = SingletonObject<IAPManager>.Instance.GetProductPrice(item.IAPKey);
    }

    public void Click()
    {
        // With no action assigned, a click does nothing.
        if (OnClickAction != null) OnClickAction();
    }
}
