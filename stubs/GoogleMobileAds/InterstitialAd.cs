// Plain stand-in for the Google Mobile Ads SDK, written for this project from how the game calls it.
namespace GoogleMobileAds.Api
{
    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public void Show()
        {
            Display("interstitial");
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
