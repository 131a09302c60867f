/*
 * Keeps one shared interstitial ad. LoadSceneManager calls LoadInterstitial at startup, and
 * GameRoot calls ShowInterstitial at game over, which displays the ad only once loading has
 * finished.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobController
{
    private const string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    private static InterstitialAd interstitial;

    public static void LoadInterstitial()
    {
        // Initialize an InterstitialAd.
        if (interstitial != null && interstitial.IsLoaded())
        {
            return;
        }

        // Reached when no ad exists or the previous one has not finished loading; a new ad object
        // replaces it before the request is sent.
        interstitial = new InterstitialAd(INTERSTITIAL_ID);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public static void ShowInterstitial()
    {
        // Showing is skipped, with a log line, when nothing was requested or loading is still in
        // progress.
        if (interstitial == null || !interstitial.IsLoaded())
        {
            Debug.Log("Interstitial Ad Not Loaded."); 
            return;    
        }
        interstitial.Show();
    }


}
