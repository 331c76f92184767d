using System;
using UnityEngine;

/// <summary>
/// The AppLovin interstitial displayed is a fill and a failed one a failure. The incentive video's
/// callbacks (loaded, reward approved, hidden) are passed on for AdManager's watch-to-earn.
/// </summary>
public class AppLovinStatusListener : AdNetworkStatusListener
{
    public event Action OnRewardAdLoaded;
    public event Action<double> OnRewardApproved;
    public event Action OnInterHidden;

    void Awake()
    {
        AppLovin.interstitialDisplayed += AdFilled;
        AppLovin.interstitialFailed += AdFillFailed;
        AppLovin.incentLoaded += RewardAdLoaded;
        AppLovin.incentRewardApproved += RewardApproved;
        AppLovin.incentHidden += InterHidden;
    }

    void RewardAdLoaded()
    {
        if (OnRewardAdLoaded != null)
            OnRewardAdLoaded();
    }

    void RewardApproved(double amount)
    {
        if (OnRewardApproved != null)
            OnRewardApproved(amount);
    }

    void InterHidden()
    {
        if (OnInterHidden != null)
            OnInterHidden();
    }
}
