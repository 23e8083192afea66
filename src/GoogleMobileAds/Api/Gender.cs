namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The gender options that can be tagged on an AdRequest.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so a default Gender value is Unknown.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
