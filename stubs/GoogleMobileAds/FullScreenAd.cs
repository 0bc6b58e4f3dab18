// Plain stand-in for the Google Mobile Ads SDK, written for this project from how the game calls it.
using System;

namespace GoogleMobileAds.Api
{
    // What the stand-in's interstitial and rewarded video share: an ad loads at once and is shown once.
    public abstract class FullScreenAd
    {
        protected bool loaded;

        public bool IsLoaded()
        {
            return loaded;
        }

        // Prints that the ad was shown; false when none was loaded.
        protected bool Display(string kind)
        {
            if (!loaded)
                return false;
            Console.WriteLine("[ad] " + kind + " shown");
            loaded = false;
            return true;
        }
    }
}
