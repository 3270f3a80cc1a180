// Stand-in for the ad network: an interstitial is counted as shown; a rewarded ad reports that it was
// watched to its end.
using System;

namespace Ads
{
    public static class AdService
    {
        public static int InterstitialsShown { get; private set; }
        public static int RewardedShown { get; private set; }

        public static void Reset() { InterstitialsShown = 0; RewardedShown = 0; }
        public static void ShowInterstitial() { InterstitialsShown++; }
        public static void ShowRewarded(Action<bool> finished) { RewardedShown++; finished(true); }
    }
}
