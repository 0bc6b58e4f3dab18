namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Gender values.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so a default Gender means no gender was given.
        /// </summary>
        Unknown,
        Male,
        Female,
    }
}
