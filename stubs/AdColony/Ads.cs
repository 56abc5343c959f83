// Stand-in for the AdColony Unity SDK (Ads, AppOptions, AdOptions, InterstitialAd): a plain stand-in written from the game's calls; an ad shows nothing and closes.
using System;

namespace AdColony
{
    public class AppOptions
    {
        public bool GdprRequired { get; set; }
        public string GdprConsentString { get; set; }
    }

    public class AdOptions
    {
    }

    public class InterstitialAd
    {
        public string ZoneId { get; internal set; }
    }

    public static class Ads
    {
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<InterstitialAd> OnClosed;

        public static int shownCount;

        static string[] zones;
        static bool failing;

        public static void Configure(string appId, AppOptions appOptions, string[] zoneIds)
        {
            zones = zoneIds ?? new string[0];
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            if (zones != null && Array.IndexOf(zones, zoneId) >= 0)
            {
                OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId });
                return;
            }
            if (failing) return;
            failing = true;
            try { OnRequestInterstitialFailedWithZone?.Invoke(zoneId); }
            finally { failing = false; }
        }

        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null) return;
            shownCount++;
            OnClosed?.Invoke(ad);
        }
    }
}
