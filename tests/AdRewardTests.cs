/*
 * Drives the ad manager singleton through fake video, offer-wall and content networks, advancing
 * simulated frames with PlayerLoop.Run so queued callbacks fire, and checks credits, saved
 * resources, inflow stats, paused audio and logged stats. The constructor resets the shared
 * manager and the network fakes before every test, because the manager outlives each test while
 * SceneTest gives each test a fresh user. Handlers added to the manager's events are removed
 * inside the test before its asserts, so none carries over to later tests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Watch-to-earn, offer wall points, more games, sales and purchases.</summary>
public class AdRewardTests : SceneTest
{
	static AdManager Ads { get { return AdManager.Instance; } }
	static User User { get { return UserManager.Instance.User; } }

	public AdRewardTests()
	{
		// AdManager lives for the whole process: put it and the networks back.
		Ads.AdAndSaleStateMachine.TransitionTo(new IdleAdState());
		Ads.UpsightPreloadSuccessfulPlacements.Clear();
		Ads.UpsightPreloadCallbacks.Clear();
		// The flags below are set after this short run, so whatever that run does, each test
		// starts from these values.
		PlayerLoop.Run(0.1f);
		Ads.HasFullScreenAdReady = false;
		AppLovin.VideoLoaded = false;
		AppLovin.VideoAvailable = true;
		// A watched video is worth 500 by default, the amount the first test expects in credits,
		// in the per-network resource and in the "w2e" inflow.
		AppLovin.VideoReward = 500;
		TapjoyPlugin.Points = 0;
		TapjoyPlugin.OpenView = null;
		Upsight.CloseContent();
		AudioListener.pause = false;
	}

	[Fact]
	public void WatchToEarnVideoGrantsItsRewardSavesItAndLoadsTheNext()
	{
		double credits = User.Credits;
		float redeemed = 0;
		Action<float> onRedeemed = amount => redeemed += amount;
		Ads.OnCreditsRedeemed += onRedeemed;
		Ads.RequestWatchToEarn();
		PlayerLoop.Run(0.5f);
		Assert.True(Ads.HasFullScreenAdReady);

		Ads.ShowWatchToEarn("lobby");
		// Audio stays paused from ShowWatchToEarn until the video closes, which the half-second
		// run below delivers.
		Assert.True(AudioListener.pause);
		PlayerLoop.Run(0.5f);
		// Removed before asserting, so a failing assert cannot leave the handler attached to the
		// long-lived manager.
		Ads.OnCreditsRedeemed -= onRedeemed;
		Assert.Equal(500f, redeemed);
		Assert.False(AudioListener.pause);
		Assert.True(Ads.HasFullScreenAdReady); // the next video

		UserManager.Instance.Load(); // read back from the saved file
		// Reloading shows the grant was saved: credits rose by the 500 reward, and the per-network
		// resource and the "w2e" inflow each hold it.
		Assert.Equal(credits + 500, User.Credits);
		Assert.Equal(500, User.GetResource("AppLovinCredits").Count);
		Assert.Equal(500, User.Stats.Inflows["w2e"]);
	}

	[Fact]
	public void AVideoClosedBeforeItsRewardResumesAudioAndLoadsTheNext()
	{
		AppLovin.VideoReward = 0; // closed early: the server approves nothing
		double credits = User.Credits;
		Ads.RequestWatchToEarn();
		PlayerLoop.Run(0.5f);
		Ads.ShowWatchToEarn("lobby");
		PlayerLoop.Run(0.5f);
		Assert.False(AudioListener.pause);
		// Even with nothing granted, the close still resumes audio and requests another video.
		Assert.True(Ads.HasFullScreenAdReady);
		Assert.Equal(credits, User.Credits);
	}

	[Theory]
	[InlineData(false, 1)] // no video to load
	[InlineData(true, 2)]  // shown to group 1 only
	public void WatchToEarnShowsNothingWithoutALoadedVideoOrOutsideGroupOne(bool videoAvailable, int group)
	{
		AppLovin.VideoAvailable = videoAvailable;
		User.Experiments["WatchToEarn"] = group;
		double credits = User.Credits;
		Ads.RequestWatchToEarn();
		PlayerLoop.Run(0.5f);
		Ads.ShowWatchToEarn("lobby");
		PlayerLoop.Run(0.5f);
		Assert.False(AudioListener.pause);
		Assert.Equal(credits, User.Credits);
		// Without this stat, ShowWatchToEarn never started a video in either case.
		Assert.DoesNotContain("watchToEarnClickStart", Log.ToString());
	}

	[Theory]
	[InlineData(true, 36, false)]
	[InlineData(false, 23, false)]
	[InlineData(false, 36, true)]
	public void WatchToEarnNeedsANonPayerPastTheFirstDay(bool payer, int hoursSinceInstall, bool eligible)
	{
		User.Stats.PayerStatus = payer;
		// The data puts the cut between 23 and 36 hours since install; a payer at 36 hours is not
		// eligible.
		User.Stats.InstallDate = DateTime.UtcNow.AddHours(-hoursSinceInstall);
		Assert.Equal(eligible, Ads.EligableForWatchToEarn());
	}

	[Fact]
	public void OfferWallPointsAreSpentAndCreditedOnce()
	{
		double credits = User.Credits;
		Ads.ShowOfferWall();
		PlayerLoop.Run(0.5f);
		Assert.True(AudioListener.pause);

		// Points awarded while the wall is open are collected at its close: the plugin balance is
		// spent back to 0 and credited once, to credits, the per-network resource and the
		// "offerWall" inflow.
		TapjoyPlugin.AwardTapPoints(300);
		TapjoyPlugin.CloseView();
		PlayerLoop.Run(0.5f);
		Assert.False(AudioListener.pause);
		Assert.Equal(0, TapjoyPlugin.Points);
		Assert.Equal(credits + 300, User.Credits);
		Assert.Equal(300, User.GetResource("TapjoyCredits").Count);
		Assert.Equal(300, User.Stats.Inflows["offerWall"]);
	}

	[Fact]
	public void PointsAfterACompletedTapjoyVideoCountAsWatchToEarnOnce()
	{
		// Only the first award after a completed video counts as "w2e"; the next award, 100, goes
		// to "offerWall".
		TapjoyPlugin.CompleteVideo();
		TapjoyPlugin.AwardTapPoints(200);
		PlayerLoop.Run(0.5f);
		TapjoyPlugin.AwardTapPoints(100);
		PlayerLoop.Run(0.5f);
		Assert.Equal(200, User.Stats.Inflows["w2e"]);
		Assert.Equal(100, User.Stats.Inflows["offerWall"]);
	}

	[Theory]
	[InlineData(1, 0)]   // zero balance
	[InlineData(2, 300)] // the wall is for group 1 only
	public void OfferWallGrantsNothingWithZeroBalanceOrOutsideGroupOne(int group, int points)
	{
		User.Experiments["OfferWall"] = group;
		TapjoyPlugin.Points = points;
		double credits = User.Credits;
		Ads.ShowOfferWall();
		PlayerLoop.Run(0.5f);
		TapjoyPlugin.CloseView();
		PlayerLoop.Run(0.5f);
		// The wall's view stat is logged only for group 1, yet with zero points nothing is spent,
		// so credits stay the same in both cases.
		Assert.Equal(group == 1, Log.ToString().Contains("Stat tapjoyOfferWallView"));
		Assert.DoesNotContain("Tapjoy: spend", Log.ToString());
		Assert.Equal(credits, User.Credits);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void MoreGamesCallbackRunsOnceAfterThePreloadThenAtOnce()
	{
		int first = 0, second = 0;
		Ads.DoesMoreGamesExist("lobby", () => first++);
		Ads.DoesMoreGamesExist("lobby", () => second++); // replaces the waiting one
		Assert.Equal(0, second);
		PlayerLoop.Run(0.5f);
		// After the preload only the replacing callback has run, once; the first one was dropped.
		Assert.Equal((0, 1), (first, second));
		// With the placement preloaded, a new callback runs without another preload, bringing
		// first to 1.
		Ads.DoesMoreGamesExist("lobby", () => first++);
		PlayerLoop.Run(0.5f);
		Assert.Equal((1, 1), (first, second));

		Assert.False(Ads.IsPreloaded("more_games")); // looks for "more_games1" in Ads group 1
		Upsight.preloadContentRequest("more_games1", null); // the network preloads it: no callback waits
		PlayerLoop.Run(0.5f);
		Assert.True(Ads.IsPreloaded("more_games"));
		// With the Ads experiment removed, the same lookup still reports the placement preloaded.
		User.Experiments.Remove("Ads");
		Assert.True(Ads.IsPreloaded("more_games"));

		Ads.TriggerMoreGamesHook("lobby");
		PlayerLoop.Run(0.5f);
		// Triggering the hook on a preloaded placement logs a fulfilled-ad stat with its source
		// and the unsuffixed placement name.
		Assert.Contains("Stat AdFulfilled source=PlayHaven, placement=more_games", Log.ToString());
	}

	[Fact]
	public void PurchaseTappedInTheSaleReachesOnSaleClickedAndIsTracked()
	{
		string clicked = "";
		Action<string> onClicked = product => clicked += product + ";";
		Ads.OnSaleClicked += onClicked;
		Ads.TriggerAdHook("sale");
		PlayerLoop.Run(0.5f);
		// Tapping a purchase inside the sale content raises OnSaleClicked exactly once with the
		// product id, hence the single trailing separator.
		Upsight.TapPurchase("credits_3300_199a");
		PlayerLoop.Run(0.5f);
		Ads.OnSaleClicked -= onClicked;
		Assert.Equal("credits_3300_199a;", clicked);

		Ads.TrackPurchase("credits_3300_199a", 1.99);
		// TrackPurchase hands the product, the price and the store name to the content network's
		// tracker.
		Assert.Equal(("credits_3300_199a", 1.99, "Google"), (Upsight.LastTrackedProduct, Upsight.LastTrackedPrice, Upsight.LastTrackedStore));
	}

	[Fact]
	public void LogEventAddsTheSourceOnlyWhenGivenAndTestAppLovinShowsAnInterstitial()
	{
		int filled = 0;
		Action onFilled = () => filled++;
		Ads.AppLovinListener.OnAdFilled += onFilled;
		Ads.LogEvent("moreGamesClick", "lobby");
		// An empty source leaves the source part out of the logged line.
		Ads.LogEvent("moreGamesClick", "");
		Ads.TestAppLovin();
		PlayerLoop.Run(0.5f);
		Ads.AppLovinListener.OnAdFilled -= onFilled;
		string[] lines = Log.ToString().Split(Environment.NewLine);
		Assert.Contains("Stat moreGamesClick source=lobby", lines);
		// TrimEnd lets the source-less line match even with trailing whitespace.
		Assert.Contains(lines, line => line.TrimEnd() == "Stat moreGamesClick");
		// The video network's test call shows one interstitial, which fills exactly once.
		Assert.Equal(1, filled);
	}
}
