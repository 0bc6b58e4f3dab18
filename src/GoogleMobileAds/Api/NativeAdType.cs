namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Defines native ad types supported by the Google Mobile Ads SDK.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// With a single entry, the default value selects custom templates.
        /// </summary>
        CustomTemplate
    }
}
