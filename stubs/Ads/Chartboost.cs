// Stand-in for the Chartboost SDK (namespace ChartboostSDK): interstitials are cached per location
// (the cache completes on a later frame) and a show uses up the cached one; with none cached a show
// fails. Callbacks arrive through the engine's message queue, on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		public CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		/// <summary>The locations with an interstitial cached and not shown yet.</summary>
		public static readonly HashSet<CBLocation> CachedInterstitials = new HashSet<CBLocation>();

		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didFailToLoadInterstitial;

		public static void cacheInterstitial(CBLocation location)
		{
			PlayerLoop.Post(() => CachedInterstitials.Add(location));
		}

		public static void showInterstitial(CBLocation location)
		{
			if (CachedInterstitials.Remove(location))
			{
				Debug.Log("Chartboost: interstitial shown at " + location);
				PlayerLoop.Post(() => didDisplayInterstitial?.Invoke(location));
			}
			else
				PlayerLoop.Post(() => didFailToLoadInterstitial?.Invoke(location));
		}
	}
}
