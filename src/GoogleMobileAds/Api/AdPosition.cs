namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the position a BannerView is located on screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Values count up from 0; inserting an entry shifts every later position's number.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }
}
