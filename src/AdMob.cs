using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Keeps one interstitial loaded; each shown ad is replaced by a newly requested one.
/// </summary>
public class AdMob : MonoBehaviour
{
    public static AdMob Instance;
    public string interstitialId;

    private InterstitialAd interstitial;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        RequestInterstitial();
    }

    private void OnDestroy()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
    }

    /// <summary>
    /// Does nothing while the current interstitial is still loading.
    /// </summary>
    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }

    /// <summary>
    /// An interstitial can be shown only once, so the previous one is released and a new one
    /// created.
    /// </summary>
    private void RequestInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }
}
