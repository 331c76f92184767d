using UnityEngine;

/// <summary>
/// An Amazon interstitial displayed is a fill; a failed one is a failure.
/// </summary>
public class AmazonStatusListener : AdNetworkStatusListener
{
    void Awake()
    {
        EasyAmazonAdsManager.onInterstitialDisplayed += AdFilled;
        EasyAmazonAdsManager.onInterstitialFailed += error => AdFillFailed();
    }
}
