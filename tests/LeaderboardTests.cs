/*
 * Checks the leaderboard manager against a fake social layer: on the iPhone platform Init signs in
 * and stamps a sign-in date, after which scores are reported and the leaderboard UI shown. On
 * another platform or in experiment group 0 nothing is signed in, reported or shown, and a score
 * sent before sign-in is logged as a failure. The constructor clears the static social state,
 * since it outlives each test. The last test checks the package names and the typed config lookups
 * of PlatformConstants.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderboardTests : SceneTest
{
	public LeaderboardTests()
	{
		Social.localUser.authenticated = false;
		Social.ReportedScores.Clear();
		Social.LeaderboardUIShown = false;
	}

	[Fact]
	public void OnTheIPhoneTheLeaderboardSignsInReportsAndShows()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		LeaderboardManager.Instance.Init();
		// A step lets the sign-in callback run; this test sets no GameCenter group, and the new
		// user still signs in.
		PlayerLoop.Step();
		Assert.NotNull(UserManager.Instance.User.GetDate("GameCenterAuth"));

		LeaderboardManager.Instance.ReportScore(5000, "highest_win");
		PlayerLoop.Step();
		Assert.Equal(new long[] { 5000 }, Social.ReportedScores["highest_win"]);
		Assert.Contains("Reported score 5000 to highest_win", Log.ToString());

		LeaderboardManager.Instance.ShowLeaderboard("highest_win");
		Assert.True(Social.LeaderboardUIShown);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, 1)]
	[InlineData(RuntimePlatform.IPhonePlayer, 0)]
	public void ElsewhereOrOutOfTheExperimentNothingIsReported(RuntimePlatform platform, int group)
	{
		Application.platform = platform;
		// Group 0 on the iPhone, or group 1 elsewhere, leaves sign-in, reporting and the UI
		// untouched.
		UserManager.Instance.User.Experiments["GameCenter"] = group;
		LeaderboardManager.Instance.Init();
		LeaderboardManager.Instance.ReportScore(5000, "highest_win");
		LeaderboardManager.Instance.ShowLeaderboard("highest_win");
		PlayerLoop.Step();

		Assert.Null(UserManager.Instance.User.GetDate("GameCenterAuth"));
		Assert.Empty(Social.ReportedScores);
		Assert.False(Social.LeaderboardUIShown);
	}

	[Fact]
	public void AScoreBeforeSignInIsReportedAsAnError()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		// Init never ran, so the user is not authenticated and the score is logged as failed
		// instead of reported.
		LeaderboardManager.Instance.ReportScore(5000, "highest_win");
		PlayerLoop.Step();
		Assert.Empty(Social.ReportedScores);
		Assert.Contains("Failed to report score 5000 to highest_win", Log.ToString());
	}

	[Fact]
	public void PlatformConstantsHoldThePackagesAndConfigs()
	{
		string[] names = PlatformConstants.GetPackageNames();
		// Seventeen package ids; only the first and the last are pinned.
		Assert.Equal(17, names.Length);
		Assert.Equal("credits_2500000_9999a", names[0]);
		Assert.Equal("credits_700000_1999a_50off", names.Last());
		Assert.Equal("TAPJOY_APP_ID", PlatformConstants.GetAdConfig<TapjoyConfig>().Id);
		Assert.Equal("PLAYHAVEN_TOKEN", PlatformConstants.GetAdConfig<PlayhavenConfig>().Token);
		Assert.NotNull(PlatformConstants.GetMetricConfig<FlurryConfig>());
		Assert.NotNull(PlatformConstants.GetPaymentConfig<GooglePaymentConfig>());
		Assert.StartsWith("market://", PlatformConstants.RateAppConfig.Url);
		// Only an entry of exactly the asked type counts; Amazon is not configured.
		Assert.Null(PlatformConstants.GetAdConfig<AmazonAdsConfig>());
		Assert.Null(PlatformConstants.GetAdConfig<object>());
		Assert.Null(PlatformConstants.GetMetricConfig<TapjoyConfig>());
	}
}
