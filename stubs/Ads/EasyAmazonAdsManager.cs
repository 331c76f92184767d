// Stand-in for the Amazon mobile ads plug-in (EasyAmazonAdsManager): initialised by a non-empty
// app key; an interstitial shows once initialised, else it fails. Callbacks arrive on a later frame.
using System;
using UnityEngine;

public enum AmazonBannerSize
{
	BANNER_320x50
}

public enum AmazonBannerPlacement
{
	BANNER_TOP
}

public static class EasyAmazonAdsManager
{
	public static bool Initialised;

	public static event Action onInterstitialDisplayed;
	public static event Action<string> onInterstitialFailed;

	public static void Init(string key, AmazonBannerSize size, AmazonBannerPlacement placement, bool testMode, bool logging)
	{
		Initialised = !string.IsNullOrEmpty(key);
	}

	public static void ShowInterstitial(bool logging)
	{
		if (!Initialised)
		{
			PlayerLoop.Post(() => onInterstitialFailed?.Invoke("not initialised"));
			return;
		}
		Debug.Log("Amazon: interstitial shown");
		PlayerLoop.Post(() => onInterstitialDisplayed?.Invoke());
	}
}
