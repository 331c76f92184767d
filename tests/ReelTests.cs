/*
 * Drives a ReelView over an eight-symbol strip through spins, stops, highlights, sticky, melting
 * and hidden symbols, swaps and shifts, reading back each row's view. Helpers run frames while
 * collecting played clip names, stop the reel at a strip position, and map rows 0 to 2 to the
 * sprite name or a chosen state of their view. The reel's 300 height over 3 visible symbols puts
 * rows 100 apart, at local y 0, -100 and -200.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A 3-row reel built as a scene would, on a strip S0..S7, resting at 1 so that a stop's swaps show.
/// </summary>
public class ReelTests : SceneTest
{
	readonly ReelView reel;
	readonly List<WeightedSymbol> strip;
	int completed;

	public ReelTests()
	{
		GameObject prefab = new GameObject("Symbol");
		GameObject image = new GameObject("Image");
		image.transform.parent = prefab.transform;
		image.AddComponent<tk2dSprite>();
		prefab.AddComponent<SymbolView>().SymbolImage = image;
		reel = new GameObject("Reel").AddComponent<ReelView>();
		reel.Size = new Vector2(100, 300);
		reel.VisibleSymbols = 3;
		reel.SymbolPrefab = prefab;
		reel.StickyEffect = new GameObject("StickyEffect");
		reel.SyncHiddenPrefab = new GameObject("SyncHidden");
		reel.SwapAnimationDoober = new GameObject("Doober").AddComponent<SwapAnimationDoober>();
		// Each strip entry starts as a plain Standard symbol named by its index, S0 to S7, so a
		// row's sprite name reveals which strip entry it shows.
		strip = Enumerable.Range(0, 8).Select(i => new WeightedSymbol { Symbol = Make("S" + i) }).ToList();
		reel.Symbols = strip;
		reel.ReelPosition = 1;
		reel.OnSpinCompleted += (sender, e) => completed++;
		PlayerLoop.Step();
	}

	static Symbol Make(string name)
	{
		return new Symbol { Name = name, Type = "Standard" };
	}

	/// <summary>Runs frames; gives the clips of the sounds played meanwhile.</summary>
	static List<string> Run(float seconds)
	{
		List<string> heard = new List<string>();
		// A clip on a source alive for several frames is added once per frame, so callers check
		// membership, not counts.
		for (float t = 0; t < seconds; t += PlayerLoop.FrameTime)
		{
			PlayerLoop.Step();
			heard.AddRange(PlayerLoop.Live<AudioSource>().Select(s => s.clip.name));
		}
		return heard;
	}

	List<string> StopAt(int position)
	{
		reel.CompleteSpinAt(position, false, new List<int>());
		// One second of frames lets the stop settle and its sounds play.
		return Run(1);
	}

	string Shown(int row)
	{
		// Rows are relative to the visible top; -1 reads the view just above it.
		return reel.GetSymbolAtRelative(row).SymbolImage.GetComponent<tk2dSprite>().CurrentSprite.name;
	}

	string[] Rows()
	{
		return new[] { Shown(0), Shown(1), Shown(2) };
	}

	T[] Each<T>(Func<SymbolView, T> state)
	{
		return Enumerable.Range(0, 3).Select(row => state(reel.GetSymbolAtRelative(row))).ToArray();
	}

	[Fact]
	public void SpinAndStopShowTheStripFromTheStopPosition()
	{
		reel.StartSpin(20);
		Run(0.5f);
		Assert.NotEqual(1, reel.ReelPosition);
		List<string> heard = StopAt(5);
		// The stop raises OnSpinCompleted exactly once.
		Assert.Equal(1, completed);
		Assert.Equal(new[] { "S5", "S6", "S7" }, Rows());
		Assert.Equal(new[] { 0f, -100f, -200f }, Each(v => (float)Math.Round(v.transform.localPosition.y)));
		Assert.Contains("Audio/AdventureSlots_Reel_Stop", heard);
	}

	[Fact]
	public void HighlightsReachEachRowsView()
	{
		StopAt(5);
		reel.FocusSymbolsInMask(new List<bool> { true, false, true }, null, FocusLevel.High);
		// Masked rows are matched and the others dimmed; focusing by name then matches only row 1,
		// which shows S6.
		Assert.Equal(new[] { true, false, true }, Each(v => v.Matched));
		Assert.Equal(new[] { false, true, false }, Each(v => v.Dimmed));
		reel.FocusSymbolsOfName("S6", FocusLevel.Low);
		Assert.Equal(new[] { false, true, false }, Each(v => v.Matched));
		reel.DimEverything();
		Assert.Equal(new[] { true, true, true }, Each(v => v.Dimmed));
		reel.BonusAnimateSymbols(strip[7].Symbol, null);
		reel.DisplayAnticipatingSymbols(5, new List<int> { 0 });
		// S7 sits in row 2, so only that row plays the bonus effect, and the list {0} marks only
		// row 0 as anticipating.
		Assert.Equal(new[] { null, null, "spin" }, Each(v => v.Effect));
		Assert.Equal(new[] { true, false, false }, Each(v => v.Anticipating));
		reel.StopAllSymbolAnimations();
		Assert.Equal(new string[3], Each(v => v.Effect));
		Assert.Equal(new bool[3], Each(v => v.Anticipating));
	}

	[Fact]
	public void StickySymbolsDropOnRowsWipeAndMelt()
	{
		StopAt(5);
		SymbolView under = reel.GetSymbolAtRelative(1);
		reel.StickySymbols(new List<StickySymbolBuff> { new StickySymbolBuff { Y = 1, StuckSymbol = Make("Wild") } }, 0);
		SymbolView sticky = reel.GetSymbolAtRelative(1);
		// The sticky symbol gets a new view over the row instead of changing the one beneath.
		Assert.NotSame(under, sticky);
		Assert.Equal("Wild", Shown(1));
		// Another symbol on that row takes the sticky view's place.
		reel.StickySymbols(new List<StickySymbolBuff> { new StickySymbolBuff { Y = 1, StuckSymbol = Make("Wild2") } }, 0);
		Assert.Equal("Wild2", Shown(1));
		Assert.False(sticky.gameObject.activeSelf);
		sticky = reel.GetSymbolAtRelative(1);
		// The drop plays the bonus hit sound and lands on row 1's y of -100, while the view
		// beneath keeps its image shown.
		Assert.Contains("Audio/AdventureSlots_BonusSymbolHit", Run(1.2f));
		Assert.Equal(-100, sticky.transform.localPosition.y, 3);
		Assert.True(under.SymbolImage.activeSelf);
		reel.WipeStickySymbols();
		// Wiping gives row 1 back its original view and hides the sticky one.
		Assert.Same(under, reel.GetSymbolAtRelative(1));
		Assert.False(sticky.gameObject.activeSelf);

		Symbol ice = Make("Ice");
		List<Symbol> melting = new List<Symbol> { Make("Melt0"), Make("Melt1"), Make("Melt2") };
		foreach (int turns in new[] { 2, 1, 0 })
		{
			MeltingStickySymbolBuff buff = new MeltingStickySymbolBuff { Y = 0, StuckSymbol = ice, TurnsRemaining = turns, TotalTurns = 3 };
			reel.MeltingStickySymbols(new List<StickySymbolBuff> { buff }, 0, melting, turns != 1);
			Run(0.5f);
			// The shown stage follows TurnsRemaining as an index into the melting list, 2 showing
			// Melt2 and 0 Melt0; at 0 the view holds no sticky position, -1.
			Assert.Equal("Melt" + turns, Shown(0));
			Assert.Equal(turns == 0 ? -1 : 0, reel.GetSymbolAtRelative(0).CurrentStickyPos);
		}
		reel.ReelPosition += 4;
		// Moving four positions away and back rebuilds the row, yet Melt0 and every image stay
		// shown.
		reel.ReelPosition -= 4;
		Assert.Equal("Melt0", Shown(0));
		Assert.Equal(new[] { true, true, true }, Each(v => v.SymbolImage.activeSelf));
	}

	[Fact]
	public void SwapsShowAtOnceOrAfterTheirAnimationAndShiftsMoveTheReel()
	{
		StopAt(5);
		reel.SwapSymbol(2, 7);
		// A plain swap shows at once, with no animation.
		Assert.Equal("S2", Shown(1));
		Symbol gem = Make("Gem");
		reel.PlaySwapAnimation(0, gem, "swap", 0);
		Run(0.1f);
		// The animation clones the template doober, so two are live, and row 0 keeps S5 until the
		// animation ends.
		Assert.Equal(2, PlayerLoop.Live<SwapAnimationDoober>().Count);
		Assert.Equal("S5", Shown(0));
		Run(1.5f);
		// After 1.6 s the clone is gone, the row shows Gem and has flashed once.
		Assert.Single(PlayerLoop.Live<SwapAnimationDoober>());
		Assert.Equal("Gem", Shown(0));
		Assert.Equal(1, reel.GetSymbolAtRelative(0).FlashCount);
		SymbolView third = reel.GetSymbolAtRelative(2);
		reel.Shift(2, false);
		Run(2.1f);
		Assert.Equal(0, reel.ReelPosition, 3);
		// Shifting by 2 brings the view that was row 2 up to row 0.
		Assert.Same(third, reel.GetSymbolAtRelative(0));
	}

	[Fact]
	public void AStopAvoidingEdgeWildsPlaysTheHitSoundOfAVisibleRow()
	{
		reel.AvoidEdgeWilds = true;
		// S5 becomes a wild just past the bottom row of a stop at 2; the test expects rows S2 to
		// S4 to stay and the hit sound of S4, a visible row, to play.
		strip[5].Symbol = new Symbol { Name = "W", Type = "Wild" };
		strip[3].Symbol.HitSound = "HitS3";
		strip[4].Symbol.HitSound = "HitS4";
		reel.CompleteSpinAt(2, false, new List<int> { 0 });
		List<string> heard = Run(1);
		Assert.Equal(new[] { "S2", "S3", "S4" }, Rows());
		Assert.Contains("Audio/HitS4", heard);
	}

	[Fact]
	public void RowsWrapToTheStripsStart()
	{
		StopAt(7);
		// Rows past the strip's end wrap: indexes 6, 7, 0 follow modulo 8, and the rows show S7,
		// S0, S1.
		Assert.Equal(6, reel.ReelPosition, 3);
		Assert.Equal(new[] { "S7", "S0", "S1" }, Rows());
		Assert.Equal(new[] { 6, 7, 0 }, Each(v => v.CurrentReelIndex));
		Assert.Equal(new[] { 0f, -100f, -200f }, Each(v => (float)Math.Round(v.transform.localPosition.y)));
	}

	[Fact]
	public void SwapsStayWhileViewsRecycleThroughThePool()
	{
		StopAt(5);
		// The hidden symbol on row 2 is kept as a swap, so it shows again once the reel comes
		// back.
		reel.ShowSyncHiddenSymbols(new List<StickySymbolBuff> { new SyncHiddenSymbolBuff { Y = 2, StuckSymbol = Make("Hidden") } }, 0);
		int views = PlayerLoop.Live<SymbolView>().Count;
		reel.ReelPosition += 4;
		Assert.Equal(new[] { "S2", "S3", "S4" }, Rows());
		reel.ReelPosition -= 4;
		Assert.Equal(new[] { "S5", "S6", "Hidden" }, Rows());
		// Views that leave sight are pooled and reused, so the round trip leaves the count of live
		// views unchanged.
		Assert.Equal(views, PlayerLoop.Live<SymbolView>().Count);

		// Cleared swaps stay in sight, and go only once their view has left it.
		reel.ClearSwappedSymbols();
		Assert.Equal(new[] { "S5", "S6", "Hidden" }, Rows());
		reel.ReelPosition += 1;
		Assert.Equal("S6", Shown(-1));
		Assert.Equal(new[] { "S6", "Hidden", "S1" }, Rows());
	}
}
