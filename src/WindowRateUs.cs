/*
 * Marks the rate prompt as handled, then opens the store or feedback URL from Constants.
 */
using UnityEngine;

public class WindowRateUs : MonoBehaviour
{
    public void OpenShop()
    {
        SingletonObject<PlayerInfo>.Instance.RateUs = true;
        Application.OpenURL(SingletonDontDestroy<Constants>.Instance.StoreUrl);
    }
    public void OpenFeedback()
    {
        SingletonObject<PlayerInfo>.Instance.RateUs = true;
        Application.OpenURL(SingletonDontDestroy<Constants>.Instance.FeedbackURL());
    }
}
