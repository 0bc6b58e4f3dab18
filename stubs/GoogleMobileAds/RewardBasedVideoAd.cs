// Plain stand-in for the Google Mobile Ads SDK, written for this project from how the game calls it.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd : FullScreenAd
    {
        private static RewardBasedVideoAd instance;

        // One shared object, as the SDK's, that outlives scenes.
        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                    instance = new RewardBasedVideoAd();
                return instance;
            }
        }

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
        }

        // A shown video rewards at once, then closes.
        public void Show()
        {
            if (!Display("rewarded video"))
                return;
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
