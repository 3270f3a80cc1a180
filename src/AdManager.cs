using System;

public static class AdManager
{
    public static void ShowSimpleAd()
    {
        Ads.AdService.ShowInterstitial();
    }

    /// <summary>
    /// The callback runs only when the ad was watched to its end.
    /// </summary>
    public static void ShowRewardedAd(Action callback)
    {
        Ads.AdService.ShowRewarded(watched => { if (watched) callback(); });
    }
}
