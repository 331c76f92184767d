/*
 * Checks how AdManager's state machine mediates a placement across ad networks: each test triggers
 * a named placement, runs frames and reads the stat lines logged meanwhile. The constructor resets
 * the process-wide AdManager's machine to idle, calls setup on the Chartboost, AppLovin and
 * Upsight classes, puts the user at level 5 and runs a few frames. The tests assert on that slice
 * of the log, on the throttle times stored in User.Dates under AdThrottle_ keys and on the
 * machine's current state.
 */
using System;
using ChartboostSDK;
using UnityEngine;
using Xunit;

/// <summary>TriggerAdHook mediates a placement across the ad networks.</summary>
public class AdPlacementTests : SceneTest
{
	static AdManager Ads { get { return AdManager.Instance; } }
	static User User { get { return UserManager.Instance.User; } }

	public AdPlacementTests()
	{
		// AdManager lives for the whole process: put its machine and the networks back.
		Ads.AdAndSaleStateMachine.TransitionTo(new IdleAdState());
		Chartboost.cacheInterstitial(CBLocation.Default);
		AppLovin.InitializeSdk();
		Upsight.CloseContent();
		User.Level.LevelNum = 5;
		// 0.1 s is six frames (ceil(6 − 0.001)), so any callback these calls posted to the player
		// loop is delivered before the test starts.
		PlayerLoop.Run(0.1f);
	}

	/// <summary>Triggers the placement, runs frames and returns what was logged meanwhile.</summary>
	string Trigger(string placement)
	{
		// The log is shared by everything the test does, so only the text appended after this
		// offset is returned.
		int from = Log.ToString().Length;
		Ads.TriggerAdHook(placement);
		// Half a second is 30 frames; an answer posted to the player loop arrives on the next
		// frame, well within them, so the network's reply is logged before the log is read.
		PlayerLoop.Run(0.5f);
		return Log.ToString().Substring(from);
	}

	[Fact]
	public void AmazonFailsChartboostFillsThenTheGroupThrottleSkips()
	{
		string log = Trigger("spin_interstitial");
		Assert.Contains("Stat adPlacementHit placement=spin_interstitial", log);
		Assert.Contains("Stat adRequested source=amazon, placement=spin_interstitial", log);
		Assert.Contains("Stat adNotFilled source=amazon, placement=spin_interstitial", log);
		Assert.Contains("Stat adRequested source=chartboost, placement=spin_interstitial", log);
		Assert.Contains("Stat adFilled source=chartboost, placement=spin_interstitial", log);
		Assert.True(User.Dates.ContainsKey("AdThrottle_default"));
		Assert.True(User.Dates.ContainsKey("AdThrottle_defaultNetwork"));
		Assert.IsType<IdleAdState>(Ads.AdAndSaleStateMachine.CurrentState);

		// The AdThrottle_default time was just set, so an immediate second trigger is skipped
		// without entering a fill state.
		log = Trigger("spin_interstitial");
		Assert.Contains("Stat adPlacementSkipped placement=spin_interstitial", log);
		Assert.DoesNotContain("AttemptFillAdState", log);
		Assert.IsType<IdleAdState>(Ads.AdAndSaleStateMachine.CurrentState);
	}

	[Theory]
	[InlineData("AdThrottle_default", 29, false)]       // group: 30 minutes
	[InlineData("AdThrottle_default", 31, true)]
	[InlineData("AdThrottle_defaultNetwork", 9, false)] // every network: 10 minutes
	[InlineData("AdThrottle_defaultNetwork", 11, true)]
	public void ThrottleBlocksUntilItsTimeHasPassed(string key, int minutesAgo, bool shown)
	{
		// The throttle time is backdated by minutesAgo: 29 minutes against the 30-minute group
		// throttle still blocks, 31 lets the ad through, and the per-network key behaves the same
		// around 10 minutes.
		User.Dates[key] = DateTime.UtcNow.AddMinutes(-minutesAgo);
		string log = Trigger("spin_interstitial");
		Assert.Equal(shown, log.Contains("Stat adFilled source=chartboost"));
		Assert.Equal(!shown, log.Contains("Stat adPlacementSkipped"));
	}

	[Theory]
	[InlineData("spin_interstitial", 1, false, false)] // new users get no ads
	[InlineData("sale", 1, false, true)]               // but sales
	[InlineData("spin_interstitial", 5, true, false)]  // payers get no ads
	[InlineData("sale", 5, true, true)]                // but a sale shown to payers
	public void LevelAndPayerRules(string placement, int level, bool payer, bool shown)
	{
		User.Level.LevelNum = level;
		User.Stats.PayerStatus = payer;
		string log = Trigger(placement);
		// Each case expects exactly one of the two lines: the interstitial is skipped at level 1
		// and for payers, while the sale placement is shown in both cases.
		Assert.Equal(!shown, log.Contains("Stat adPlacementSkipped placement=" + placement));
		Assert.Equal(shown, log.Contains("Stat saleDialogRequsted placement=sale"));
	}

	[Fact]
	public void SaleCheckShowsTheSaleThenWhileItIsThrottledThePlacementItself()
	{
		// AdManager persists across tests, so this is cleared before the first lobby_return, which
		// must set it to sale.
		Ads.LastSalePlacement = string.Empty;
		string log = Trigger("lobby_return");
		Assert.Contains("Stat saleDialogRequsted placement=sale", log);
		Assert.Equal("sale", Ads.LastSalePlacement);
		Assert.Equal("sale", Upsight.ShowingContent);
		Assert.True(User.Dates.ContainsKey("AdThrottle_sale"));

		// With AdThrottle_sale now set, the sale isn't offered again and lobby_return is filled by
		// AppLovin.
		log = Trigger("lobby_return");
		Assert.DoesNotContain("saleDialogRequsted", log);
		Assert.Contains("Stat adFilled source=applovin, placement=lobby_return", log);
	}

	[Fact]
	public void FailedNetworkPassesToTheNextAndTheLastFailureAbandons()
	{
		// With no cached interstitial Chartboost can't fill, and the placement is skipped with no
		// AdThrottle_default time recorded.
		Chartboost.CachedInterstitials.Clear();
		string log = Trigger("spin_interstitial");
		Assert.Contains("Stat adNotFilled source=chartboost, placement=spin_interstitial", log);
		Assert.Contains("Stat adPlacementSkipped placement=spin_interstitial", log);
		Assert.False(User.Dates.ContainsKey("AdThrottle_default"));

		// Throttling the sale and un-initialising AppLovin send lobby_return past the sale check
		// and past AppLovin to Upsight.
		User.Dates["AdThrottle_sale"] = DateTime.UtcNow;
		AppLovin.Initialised = false;
		log = Trigger("lobby_return");
		Assert.Contains("Stat adNotFilled source=applovin, placement=lobby_return", log);
		Assert.Contains("Stat adFilled source=upsight, placement=lobby_return", log);
		Assert.Equal("lobby_return1", Upsight.ShowingContent); // name + the user's Ads group
	}

	[Fact]
	public void UnknownNameIsRefusedAndTheSixthTriggerWhileBusyResets()
	{
		AdMediationStateMachine machine = Ads.AdAndSaleStateMachine;
		Assert.False(machine.TriggerPlacement("no_such_placement"));
		Assert.IsType<IdleAdState>(machine.CurrentState);

		// Amazon answers only on a later frame, so the machine stays in ShowAmazonAdState while
		// the next five triggers are refused.
		Assert.True(machine.TriggerPlacement("spin_interstitial")); // waits for Amazon's answer
		for (int i = 0; i < 5; i++)
			Assert.False(machine.TriggerPlacement("spin_interstitial"));
		Assert.IsType<ShowAmazonAdState>(machine.CurrentState);
		// This sixth trigger while busy is refused too, and it also puts the machine back in
		// IdleAdState.
		Assert.False(machine.TriggerPlacement("spin_interstitial"));
		Assert.IsType<IdleAdState>(machine.CurrentState);

		PlayerLoop.Run(0.5f); // Amazon's late answer reaches no state
		Assert.IsType<IdleAdState>(machine.CurrentState);
		Assert.DoesNotContain("source=chartboost", Log.ToString());
	}
}
