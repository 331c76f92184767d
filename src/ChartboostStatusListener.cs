using UnityEngine;
using ChartboostSDK;

/// <summary>
/// A Chartboost interstitial displayed is a fill; one that could not be shown is a failure.
/// </summary>
public class ChartboostStatusListener : AdNetworkStatusListener
{
    void Awake()
    {
        Chartboost.didDisplayInterstitial += location => AdFilled();
        Chartboost.didFailToLoadInterstitial += location => AdFillFailed();
    }
}
