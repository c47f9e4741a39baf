// Ad network stand-in for Google Mobile Ads: an ad loads and shows at once and is watched to the end. The host's
// or a test's call can make the next load fail or the next ad be closed early.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class LoadAdError
    {
        public string GetMessage() { return "No ad to show."; }
    }

    public class Reward { }

    public static class AdNetwork
    {
        internal static bool failNextLoad, closeNextEarly;
        internal static int adsShown;

        public static void FailNextLoad() { failNextLoad = true; }
        public static void CloseNextAdEarly() { closeNextEarly = true; }

        internal static bool Loads()
        {
            bool loads = !failNextLoad;
            failNextLoad = false;
            return loads;
        }

        // True when the ad was watched to the end
        internal static bool Show()
        {
            adsShown++;
            bool watched = !closeNextEarly;
            closeNextEarly = false;
            return watched;
        }
    }

    public class RewardedAd
    {
        public event Action OnAdFullScreenContentClosed;

        public static void Load(string adUnitId, AdRequest request, Action<RewardedAd, LoadAdError> adLoadCallback)
        {
            if (AdNetwork.Loads()) adLoadCallback(new RewardedAd(), null);
            else adLoadCallback(null, new LoadAdError());
        }

        public void Show(Action<Reward> userRewardEarnedCallback)
        {
            if (AdNetwork.Show()) userRewardEarnedCallback(new Reward());
            if (OnAdFullScreenContentClosed != null) OnAdFullScreenContentClosed();
        }
    }

    public class InterstitialAd
    {
        public static void Load(string adUnitId, AdRequest request, Action<InterstitialAd, LoadAdError> adLoadCallback)
        {
            if (AdNetwork.Loads()) adLoadCallback(new InterstitialAd(), null);
            else adLoadCallback(null, new LoadAdError());
        }

        public void Show() { AdNetwork.Show(); }
    }
}
