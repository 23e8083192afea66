namespace GoogleMobileAds.Api
{
    /// <summary>
    /// An enum to specify where you want to display ad.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Top is 0, so an unset AdPosition value means Top.
        /// </summary>
        Top,
        Bottom
    }
}
