/*
 * Event arguments holding a settable CustomNativeTemplateAd instance, exposed as nativeAd.
 */
#region

using System;

#endregion

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
