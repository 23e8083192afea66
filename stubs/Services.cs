// Plain stand-ins for the outside services that the scripts call: the ad network (AdsAPI, and the
// AdSize and AdRequest types that the banner interface names) and the phone's share sheet
// (SocialNetworks). They show nothing: each call is logged.
using UnityEngine;

public class AdsAPI
{
    static readonly AdsAPI instance = new AdsAPI();

    public static AdsAPI Instance { get { return instance; } }

    public void GameOverAD()
    {
        Debug.Log("AdsAPI: game over ad requested (the stand-in shows no ad)");
    }

    public void PauseMenuAD()
    {
        Debug.Log("AdsAPI: pause menu ad requested (the stand-in shows no ad)");
    }
}

public static class SocialNetworks
{
    public static void ShareURL(string title, string url)
    {
        Debug.Log("Share sheet: " + title + " " + url);
    }
}

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
    }

    public class AdRequest
    {
    }
}
