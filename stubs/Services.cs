// Plain stand-ins for the phone services the scripts call: AdMob interstitials (an ad network that
// fills every request at once), GameAnalytics design events and the native message popups. They
// print what the real service would do.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request)
        {
            Debug.Log("Ad: interstitial " + adUnitId + " requested and loaded");
            loaded = true;
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            Debug.Log("Ad: interstitial " + adUnitId + " shows");
            loaded = false;
        }
    }
}

namespace UnionAssets.FLE
{
    public class CEvent
    {
    }
}

public static class GA
{
    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName) => Debug.Log("GA design event: " + eventName);
        }
    }
}

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message) => Debug.Log("Native message: " + title + " - " + message);
}

public class MobileNativeDialog
{
}
