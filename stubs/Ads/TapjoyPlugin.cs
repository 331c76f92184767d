// Stand-in for the Tapjoy plug-in: a connection, the user's points balance (read and spent only
// while connected) and the offer wall. The host plays the server and the user: AwardTapPoints,
// CompleteVideo, CloseView. Callbacks arrive through the engine's message queue, on a later frame.
using System;
using UnityEngine;

public enum TapjoyViewType
{
	FULL_SCREEN_AD,
	OFFER_WALL
}

public static class TapjoyPlugin
{
	public static bool Connected;
	public static int Points;
	/// <summary>The Tapjoy view on screen, null when none.</summary>
	public static TapjoyViewType? OpenView;

	public static event Action<int> tapPointsEarned;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;
	public static event Action videoAdCompleted;

	public static void RequestTapjoyConnect(string appId, string secretKey)
	{
		Connected = !string.IsNullOrEmpty(appId) && !string.IsNullOrEmpty(secretKey);
	}

	public static void GetTapPoints()
	{
		int balance = Points;
		if (Connected)
			PlayerLoop.Post(() => getTapPointsSucceeded?.Invoke(balance));
		else
			PlayerLoop.Post(() => getTapPointsFailed?.Invoke());
	}

	/// <summary>Spends when connected and the balance suffices; the success callback gets what is left.</summary>
	public static void SpendTapPoints(int points)
	{
		Debug.Log("Tapjoy: spend " + points + " of " + Points + " points");
		if (Connected && points <= Points)
		{
			Points -= points;
			int left = Points;
			PlayerLoop.Post(() => spendTapPointsSucceeded?.Invoke(left));
		}
	}

	public static void ShowOffers()
	{
		if (!Connected)
			return;
		OpenView = TapjoyViewType.OFFER_WALL;
		Debug.Log("Tapjoy: offer wall opened");
		PlayerLoop.Post(() => viewOpened?.Invoke(TapjoyViewType.OFFER_WALL));
	}

	/// <summary>Host: the server grants the user points.</summary>
	public static void AwardTapPoints(int points)
	{
		Points += points;
		PlayerLoop.Post(() => tapPointsEarned?.Invoke(points));
	}

	/// <summary>Host: the user watched a Tapjoy video to its end.</summary>
	public static void CompleteVideo()
	{
		PlayerLoop.Post(() => videoAdCompleted?.Invoke());
	}

	/// <summary>Host: the user closes the Tapjoy view on screen.</summary>
	public static void CloseView()
	{
		if (OpenView == null)
			return;
		TapjoyViewType type = OpenView.Value;
		OpenView = null;
		PlayerLoop.Post(() => viewClosed?.Invoke(type));
	}
}
