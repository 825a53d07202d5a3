/// <summary>Platform features switched on or off by PlatformBuildSettings.</summary>
public enum FeatureId
{
    PROMO_CODE_RENAMED_TO_GIFT_CODE
}
