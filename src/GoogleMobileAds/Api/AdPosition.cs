namespace GoogleMobileAds.Api
{
    // Screen positions for banners.
    public enum AdPosition
    {
        /// <summary>
        /// Top is the zero value and so the default. The corner members have no BannerPos
        /// equivalent.
        /// </summary>
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }
}
