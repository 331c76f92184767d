// Stand-in for the Upsight (formerly Playhaven) SDK: content (ads, sales, more games) shown or
// preloaded once initialised, purchase tracking recorded for the host to read, and a host call for
// a purchase the user taps in the content on screen. Callbacks arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UpsightAndroidPurchaseResolution
{
	UpsightAndroidPurchaseResolutionVerified
}

public class UpsightPurchase
{
	public string productIdentifier;
}

public static class Upsight
{
	public static bool Initialised;
	/// <summary>The placement of the content on screen, null when none.</summary>
	public static string ShowingContent;

	/// <summary>The last purchase tracked, for the host to read.</summary>
	public static string LastTrackedProduct;
	public static double LastTrackedPrice;
	public static string LastTrackedStore;

	public static void init(string token, string secret, string pushProjectNumber)
	{
		Initialised = !string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(secret);
	}

	public static void requestAppOpen()
	{
	}

	public static void trackInAppPurchase(string productIdentifier, int quantity, UpsightAndroidPurchaseResolution resolution, double price, string orderId, string store)
	{
		LastTrackedProduct = productIdentifier;
		LastTrackedPrice = price;
		LastTrackedStore = store;
	}

	public static void sendContentRequest(string placement, bool showsOverlayImmediately, bool shouldAnimate, Dictionary<string, object> dimensions)
	{
		if (!Initialised)
		{
			PlayerLoop.Post(() => UpsightManager.RequestFailed(placement, "not initialised"));
			return;
		}
		ShowingContent = placement;
		Debug.Log("Upsight: content shown: " + placement);
		PlayerLoop.Post(() => UpsightManager.WillDisplay(placement));
	}

	public static void preloadContentRequest(string placement, Dictionary<string, object> dimensions)
	{
		if (Initialised)
			PlayerLoop.Post(() => UpsightManager.PreloadSucceeded(placement));
	}

	/// <summary>Host: the user taps a purchase in the content on screen, which closes it. Nothing when none shows.</summary>
	public static void TapPurchase(string productIdentifier)
	{
		if (ShowingContent == null)
			return;
		ShowingContent = null;
		UpsightPurchase purchase = new UpsightPurchase { productIdentifier = productIdentifier };
		PlayerLoop.Post(() => UpsightManager.MakePurchase(purchase));
	}

	/// <summary>Host: the user closes the content on screen.</summary>
	public static void CloseContent()
	{
		ShowingContent = null;
	}
}

/// <summary>Upsight's callbacks, raised by the SDK side (Upsight).</summary>
public static class UpsightManager
{
	public static event Action<string> contentWillDisplayEvent;
	public static event Action<string, string> contentRequestFailedEvent;
	public static event Action<string> contentPreloadSucceededEvent;
	public static event Action<UpsightPurchase> makePurchaseEvent;

	internal static void WillDisplay(string placement) { contentWillDisplayEvent?.Invoke(placement); }
	internal static void RequestFailed(string placement, string error) { contentRequestFailedEvent?.Invoke(placement, error); }
	internal static void PreloadSucceeded(string placement) { contentPreloadSucceededEvent?.Invoke(placement); }
	internal static void MakePurchase(UpsightPurchase purchase) { makePurchaseEvent?.Invoke(purchase); }
}
