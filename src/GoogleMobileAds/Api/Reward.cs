/*
 * Event arguments describing a reward as a string type and a double amount, both settable.
 */
#region

using System;

#endregion

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
