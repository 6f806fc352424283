// Stands in for the Chartboost ads SDK (ChartboostSDK): no ad is ever available; calls are logged.
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBPIDataUseConsent
    {
        Unknown = -1,
        NoBehavioral = 0,
        YesBehavioral = 1
    }

    public static class Chartboost
    {
        /// <summary>The last consent given, for tests to read.</summary>
        public static CBPIDataUseConsent piDataUseConsent = CBPIDataUseConsent.Unknown;

        public static void setPIDataUseConsent(CBPIDataUseConsent consent)
        {
            piDataUseConsent = consent;
            Debug.Log("[Chartboost] PI data use consent " + consent);
        }

        public static bool hasInterstitial(string location)
        {
            return false;
        }

        public static void cacheInterstitial(string location)
        {
            Debug.Log("[Chartboost] cache interstitial " + location);
        }

        public static void showInterstitial(string location)
        {
            Debug.Log("[Chartboost] show interstitial " + location + ": no ad");
        }
    }
}
