using UnityEngine;
using ChartboostSDK;

/// <summary>
/// Banner and interstitial ads through Chartboost, and whether the rating prompt may show.
/// </summary>
public class AdManager
{
    private static AdManager _instance;

    public bool uniRatePromptAllowed = true;

    public static AdManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdManager();
            }
            return _instance;
        }
    }

    public void CreateBanner()
    {
        Debug.Log("[AdManager] banner on");
    }

    public void DestroyBanner()
    {
        Debug.Log("[AdManager] banner off");
    }

    /// <summary>
    /// Returns true only when an ad was shown; otherwise one is cached for the next time.
    /// </summary>
    public bool ShowInterstitial(string location)
    {
        if (Chartboost.hasInterstitial(location))
        {
            Chartboost.showInterstitial(location);
            return true;
        }
        Chartboost.cacheInterstitial(location);
        return false;
    }
}
