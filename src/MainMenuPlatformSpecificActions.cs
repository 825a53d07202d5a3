/*
 * When the platform enables the gift-code feature, relabels the promo-code button by switching its
 * localization term on start.
 */
using Bralavik;
using I2.Loc;
using UnityEngine;

public class MainMenuPlatformSpecificActions : MonoBehaviour
{
    public Localize promoCodeButtonLocalize;

    void Start()
    {
        SingletonPersistent<PlatformBuildSettings>.Instance.ExecuteIfFeatureEnabled(FeatureId.PROMO_CODE_RENAMED_TO_GIFT_CODE, () =>
        {
            promoCodeButtonLocalize.Term = "common/GIFTCODE";
        });
    }
}
