namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;

    /// <summary>
    /// IAdListener defines the interface for listening to events that occur during
    /// the lifecycle of an ad.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        /// This method is called when an ad is received.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        /// This method is called when an ad request fails.
        /// </summary>
        /// <param name="message">The error message describing the failure.</param>
        void FireAdFailedToLoad(string message);

        /// <summary>
        /// This method is called when someone has begun interacting with an ad. This method might
        /// launch an external activity such as Safari, the Phone app, or Mail.
        /// </summary>
        void FireAdOpened();

        /// <summary>
        /// This method is called when the user is about to return to the application after
        /// clicking a <see cref="AdView"/>.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        /// This method is called after the user is returned to the application after clicking
        /// a <see cref="AdView"/>.
        /// </summary>
        void FireAdClosed();

        /// <summary>
        /// This method is only called immediately before your application goes to the background
        /// as a result of a user clicking an ad. This is normally a result of the user clicking
        /// the home button, or triggering an incoming call or SMS message while using a test ad.
        /// </summary>
        void FireAdLeftApplication();
    }
}
