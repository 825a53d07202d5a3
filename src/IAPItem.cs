using UnityEngine;

/// <summary>A store product of the game: its store key, shown price and the promo code that grants it.</summary>
public class IAPItem : MonoBehaviour
{
    public string IAPKey;
    public string promoCode = string.Empty;

    public string ProductPrice
    {
        get { return SingletonObject<IAPManager>.Instance.GetProductPrice(IAPKey); }
    }
}
