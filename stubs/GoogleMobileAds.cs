// Stand-in for the Google Mobile Ads SDK: the type the vendored src/GoogleMobileAds/Api files need.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd { }
}
