using System;
using UnityEngine.Advertisements;

namespace Gyro
{
    /// <summary>
    /// Interstitial ads through the ad service; the session status shows an ad while it plays.
    /// </summary>
    public static class AdController
    {
        public static bool CanShowInterstitial(InterstitialAdPlacement placement, int lastUnlockedLevelId)
        {
            return Advertisement.IsReady(placement.ToString());
        }

        public static void ShowInterstitial(InterstitialAdPlacement placement, Action<ShowResult> onResult, int lastUnlockedLevelId)
        {
            SessionManager.SetSessionStatus(GameSessionStatus.InterstitialAd);
            Advertisement.Show(placement.ToString(), result =>
            {
                SessionManager.ReturnToPreviousSessionStatus();
                onResult(result);
            });
        }
    }
}
