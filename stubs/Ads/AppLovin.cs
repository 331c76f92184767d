// Stand-in for the AppLovin ad SDK: an interstitial shown once the SDK is initialised, and an
// incentive video that is loaded, shown once and rewarded. The host plays the network's server:
// VideoAvailable (it has a video to serve) and VideoReward (the reward it approves). Callbacks
// arrive through the engine's message queue, on a later frame.
using System;
using UnityEngine;

public class AppLovin
{
	/// <summary>Host: the network has a video to serve.</summary>
	public static bool VideoAvailable;
	/// <summary>Host: the reward the server approves for a watched video.</summary>
	public static double VideoReward;

	public static string SdkKey;
	public static bool Initialised;
	/// <summary>An incentive video is loaded and not shown yet.</summary>
	public static bool VideoLoaded;

	public static readonly AppLovin DefaultPlugin = new AppLovin();

	public static event Action interstitialDisplayed;
	public static event Action interstitialFailed;
	public static event Action incentLoaded;
	public static event Action<double> incentRewardApproved;
	public static event Action incentHidden;

	public static void SetSdkKey(string key)
	{
		SdkKey = key;
	}

	public static void InitializeSdk()
	{
		Initialised = !string.IsNullOrEmpty(SdkKey);
	}

	/// <summary>Displayed once initialised, else a failure.</summary>
	public static void ShowInterstitial()
	{
		if (!Initialised)
		{
			PlayerLoop.Post(() => interstitialFailed?.Invoke());
			return;
		}
		Debug.Log("AppLovin: interstitial shown");
		PlayerLoop.Post(() => interstitialDisplayed?.Invoke());
	}

	/// <summary>The load succeeds only when initialised and the network has a video.</summary>
	public void loadIncentInterstitial()
	{
		bool loads = Initialised && VideoAvailable;
		PlayerLoop.Post(() =>
		{
			if (loads)
			{
				VideoLoaded = true;
				incentLoaded?.Invoke();
			}
		});
	}

	/// <summary>Shows the loaded video once: the server approves the reward, then the video hides.</summary>
	public void showIncentInterstitial()
	{
		if (!VideoLoaded)
		{
			Debug.Log("AppLovin: no incentive video loaded");
			return;
		}
		VideoLoaded = false;
		double reward = VideoReward;
		Debug.Log("AppLovin: incentive video shown");
		PlayerLoop.Post(() => incentRewardApproved?.Invoke(reward));
		PlayerLoop.Post(() => incentHidden?.Invoke());
	}
}
