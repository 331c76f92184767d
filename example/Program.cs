// The start: it does the engine's part only. It builds the objects a scene would hold, wires their
// public fields, runs frames through the engine stand-in's loop, and sets each part of the game going
// through its own public calls, printing what comes back (the game's own log lines show too).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	static void Main()
	{
		// Saves go to a folder of their own under the temp path, emptied first so each run starts
		// with no saved user from an earlier one.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "slots-example");
		if (Directory.Exists(Application.persistentDataPath))
			Directory.Delete(Application.persistentDataPath, true);
		// Set before any part runs, so every later read of the user's level, such as the
		// player-state stats, sees 5.
		UserManager.Instance.User.Level.LevelNum = 5;

		Ads();
		RateApp();
		Reels();
		Wheel();
		Effects();
		Leaderboards();
	}

	static void Title(string title)
	{
		Console.WriteLine();
		Console.WriteLine("== " + title + " ==");
	}

	/// <summary>
	/// The new object is a root object unless a parent is given, and the returned component is the
	/// one just added.
	/// </summary>
	static T Make<T>(string name, Transform parent = null) where T : Component
	{
		GameObject gameObject = new GameObject(name);
		if (parent != null)
			gameObject.transform.parent = parent;
		return gameObject.AddComponent<T>();
	}

	static void Ads()
	{
		Title("Ad placement");
		AdManager ads = AdManager.Instance;
		// Running frames before the first hook lets the manager's Awake and Start run.
		PlayerLoop.Run(0.2f);
		ads.TriggerAdHook("spin_interstitial");
		// Half a second of frames lets the ad machine pass through its show states before its
		// current state is printed.
		PlayerLoop.Run(0.5f);
		Console.WriteLine("ad machine back in " + ads.AdAndSaleStateMachine.CurrentState.GetType().Name);
		ads.TriggerAdHook("lobby_return");
		PlayerLoop.Run(0.5f);
		Console.WriteLine("last sale placement: " + ads.LastSalePlacement);

		Title("Watch to earn, offer wall, more games");
		// The static AppLovin values are set before the request, so the request finds a video and
		// its reward is 500.
		AppLovin.VideoAvailable = true;
		AppLovin.VideoReward = 500;
		ads.RequestWatchToEarn();
		PlayerLoop.Run(0.2f);
		ads.ShowWatchToEarn("lobby");
		PlayerLoop.Run(0.2f);
		ads.ShowOfferWall();
		PlayerLoop.Run(0.2f);
		// Awarding points and then closing the view plays out what the offer wall would report.
		TapjoyPlugin.AwardTapPoints(300);
		TapjoyPlugin.CloseView();
		PlayerLoop.Run(0.2f);
		// Reloading reads the user back from the save folder, so the credits printed are the saved
		// ones, not only those held in memory.
		UserManager.Instance.Load();
		User user = UserManager.Instance.User;
		Console.WriteLine("credits read back from the saved user: " + user.Credits + " (AppLovin "
			+ user.GetResource("AppLovinCredits").Count + ", Tapjoy " + user.GetResource("TapjoyCredits").Count + ")");
		ads.DoesMoreGamesExist("lobby", () => Console.WriteLine("more games are ready"));
		PlayerLoop.Run(0.2f);
	}

	static void Reels()
	{
		Title("Reels");
		GameObject symbol = new GameObject("Symbol");
		// SymbolView finds its tk2dSprite on SymbolImage, so the prefab needs that child for any
		// symbol to be drawn.
		symbol.AddComponent<SymbolView>().SymbolImage = Make<tk2dSprite>("Image", symbol.transform).gameObject;
		ReelView reel = Make<ReelView>("Reel");
		reel.Size = new Vector2(100, 300);
		reel.VisibleSymbols = 3;
		reel.SymbolPrefab = symbol;
		reel.Symbols = new[] { "Cherry", "Bar", "Seven", "Bell", "Lemon", "Plum", "Star", "Gem" }
			.Select(name => new WeightedSymbol { Symbol = new Symbol { Name = name, Type = "Standard" } }).ToList();
		// SymbolView names a whole symbol's sprite after the symbol itself, so this prints the
		// names of the three visible rows.
		reel.OnSpinCompleted += (sender, e) => Console.WriteLine("reel stopped showing "
			+ string.Join(", ", Enumerable.Range(0, 3).Select(row => reel.GetSymbolAtRelative(row).SymbolImage.GetComponent<tk2dSprite>().CurrentSprite.name)));
		// One frame lets the reel set itself up before the spin starts.
		PlayerLoop.Step();
		reel.StartSpin(20);
		PlayerLoop.Run(1);
		reel.CompleteSpinAt(5, false, new List<int>());
		PlayerLoop.Run(1);
	}

	static void RateApp()
	{
		Title("Rate the app");
		RateAppFlow flow = Make<RateAppFlow>("RateAppFlow");
		flow.RateAppDialog = Make<RateAppDialog>("RateAppDialog");
		// Five stars, Star1 to Star5, parented under the dialog; index 4 below is the fifth star.
		flow.RateAppDialog.StarButton = Enumerable.Range(1, 5).Select(i => Make<tk2dUIItem>("Star" + i, flow.RateAppDialog.transform)).ToArray();
		flow.RateAppDialog.CloseButton = Make<tk2dUIItem>("Close", flow.RateAppDialog.transform);
		flow.RateAppRequest = Make<RateAppRequest>("RateAppRequest");
		flow.RateAppRequest.CloseButton = Make<tk2dUIItem>("Close", flow.RateAppRequest.transform);
		flow.RateAppRequest.OKButton = Make<tk2dUIItem>("OK", flow.RateAppRequest.transform);
		flow.RateAppFeedback = Make<RateAppFeedback>("RateAppFeedback");
		flow.RateAppFeedback.CloseButton = Make<tk2dUIItem>("Close", flow.RateAppFeedback.transform);
		flow.RateAppFeedback.OKButton = Make<tk2dUIItem>("OK", flow.RateAppFeedback.transform);
		flow.OnClose += () => Console.WriteLine("rate flow closed");
		// One frame lets the flow and its dialogs initialise before TryFire.
		PlayerLoop.Step();

		// The session-day count is set before TryFire reads it.
		UserManager.Instance.User.GetResource("RatingSessionDays").Count = 3;
		Console.WriteLine("TryFire(12): " + flow.TryFire(12));
		flow.RateAppDialog.StarButton[4].Click();
		PlayerLoop.Step();
		flow.RateAppRequest.OKButton.Click();
		Console.WriteLine("LastRatingDate: " + UserManager.Instance.User.GetDate("LastRatingDate"));
	}

	static void Wheel()
	{
		Title("Wheel bonus");
		Make<Camera>("Camera").gameObject.AddComponent<tk2dCamera>();
		WheelSpinner wheel = Make<WheelSpinner>("Wheel");
		wheel.gameObject.layer = 8;
		// The collider on layer 8, with the camera made above, gives the wheel something to be
		// dragged on.
		wheel.gameObject.AddComponent<Collider>().size = new Vector3(400, 600, 10);
		wheel.NumberPrefab = Make<tk2dTextMesh>("Number");
		wheel.SpinDoinker = new GameObject("SpinDoinker");
		wheel.WheelContainer = new GameObject("WheelContainer");
		wheel.OnSpinComplete = () => Console.WriteLine("wheel stopped at " + wheel.CurRotation + " degrees");
		PlayerLoop.Step();
		wheel.SetDestination(5, new List<int> { 2, 5 });
		wheel.DragSpin(450);
		// A little over five seconds of frames lets the drag spin stop and OnSpinComplete print
		// the angle.
		PlayerLoop.Run(5.1f);

		WheelBonusStep step = Make<WheelBonusStep>("Step");
		step.gameObject.AddComponent<tk2dSlicedSprite>().SetSprite("bonus_pyramid");
		step.LeftBracket = Make<tk2dSprite>("LeftBracket", step.transform);
		step.RightBracket = Make<tk2dSprite>("RightBracket", step.transform);
		step.Value = Make<tk2dTextMesh>("Value", step.transform);
		step.Skull = new GameObject("Skull");
		PlayerLoop.Step();
		// Reset comes before Init, and FlashStep runs only after both have set up the step.
		step.Reset();
		step.Init(1250);
		step.FlashStep(0, true);
		PlayerLoop.Run(0.5f);
		Console.WriteLine("step shows " + step.Value.text + ", brackets alpha " + step.LeftBracket.color.a);
	}

	static void Effects()
	{
		Title("Reward effects");
		DooberEmitter emitter = Make<DooberEmitter>("Emitter");
		// The prefab is a live Doober itself, so the counts below subtract 1 for it.
		emitter.Doober = Make<Doober>("Doober").gameObject;
		emitter.Target = new GameObject("Target");
		emitter.Target.transform.position = new Vector3(300, 200, 0);
		PlayerLoop.Step();
		emitter.Emit(4, 2, new Rect(0, 0, 50, 40));
		// A doober is destroyed 1.5 s after UseGravity or when its 1 s flight ends, so both counts
		// depend on when the emitter starts each one.
		PlayerLoop.Run(1.25f);
		Console.WriteLine("doobers in flight after 1.25 s: " + (PlayerLoop.Live<Doober>().Count - 1));
		PlayerLoop.Run(2.25f);
		Console.WriteLine("doobers left after 3.5 s: " + (PlayerLoop.Live<Doober>().Count - 1));

		tk2dUIScrollableArea area = Make<tk2dUIScrollableArea>("Area");
		// The prompt sits on an object with a tk2dSprite, whose alpha is printed after the area
		// lands on page 1.
		ScrollPrompt prompt = Make<tk2dSprite>("Arrow").gameObject.AddComponent<ScrollPrompt>();
		prompt.Area = area;
		prompt.pageNumber = 1;
		PlayerLoop.Step();
		area.LandOnPage(1);
		Console.WriteLine("arrow for page 1 alpha " + prompt.GetComponent<tk2dSprite>().color.a + " on page 1");
	}

	static void Leaderboards()
	{
		Title("Leaderboards and platform constants");
		// The platform is set first, so Init, the leaderboard calls and the PlatformConstants
		// reads below all run as on iPhone.
		Application.platform = RuntimePlatform.IPhonePlayer;
		LeaderboardManager.Instance.Init();
		PlayerLoop.Step();
		LeaderboardManager.Instance.ReportScore(5000, "highest_win");
		PlayerLoop.Step();
		LeaderboardManager.Instance.ShowLeaderboard("highest_win");
		Console.WriteLine("packages: " + PlatformConstants.GetPackageNames().Length + ", first " + PlatformConstants.GetPackageNames()[0]);
		// A null Amazon config prints false rather than throwing.
		Console.WriteLine("Tapjoy id: " + PlatformConstants.GetAdConfig<TapjoyConfig>().Id + ", Amazon configured: " + (PlatformConstants.GetAdConfig<AmazonAdsConfig>() != null));
	}
}
