/*
 * Builds the rating flow as a scene would, with three hidden panels and their buttons, and walks
 * it. TryFire opens the star dialog and spends the session-day count; five stars lead to a review
 * request that opens the store page and stamps "LastRatingDate", while fewer stars lead to a
 * feedback mail. A close button hides every panel and logs its cancel stat. Buttons are tapped
 * only after a frame, once their panel's Start has run. The theory checks that experiment group,
 * multiplier, session days and time since the last rating must each pass before the dialog opens.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RateAppFlowTests : SceneTest
{
	readonly RateAppFlow flow;
	readonly RateAppDialog dialog;
	readonly RateAppRequest request;
	readonly RateAppFeedback feedback;
	bool closed;

	public RateAppFlowTests()
	{
		// The panels wait hidden, as the scene holds them, each with its buttons.
		dialog = Panel<RateAppDialog>();
		// Star1 to Star5 sit at indexes 0 to 4, so StarButton[4] is five stars and StarButton[1]
		// is two.
		dialog.StarButton = Enumerable.Range(1, 5).Select(i => Button(dialog, "Star" + i)).ToArray();
		dialog.CloseButton = Button(dialog, "Close");
		request = Panel<RateAppRequest>();
		request.CloseButton = Button(request, "Close");
		request.OKButton = Button(request, "OK");
		feedback = Panel<RateAppFeedback>();
		feedback.CloseButton = Button(feedback, "Close");
		feedback.OKButton = Button(feedback, "OK");
		flow = new GameObject("RateAppFlow").AddComponent<RateAppFlow>();
		flow.RateAppDialog = dialog;
		flow.RateAppRequest = request;
		flow.RateAppFeedback = feedback;
		flow.OnClose += () => closed = true;
		// One frame lets the flow's Start run with its panels already assigned.
		PlayerLoop.Step();
		// Three session days is the least the theory lets through; two fails.
		SessionDays.Count = 3;
	}

	static T Panel<T>() where T : MonoBehaviour
	{
		GameObject panel = new GameObject(typeof(T).Name);
		panel.SetActive(false);
		return panel.AddComponent<T>();
	}

	static tk2dUIItem Button(Component panel, string name)
	{
		GameObject button = new GameObject(name);
		button.transform.parent = panel.transform;
		return button.AddComponent<tk2dUIItem>();
	}

	static UserResource SessionDays
	{
		get { return UserManager.Instance.User.GetResource("RatingSessionDays"); }
	}

	/// <summary>Shows a panel's buttons a frame, so its Start has wired them, then taps one.</summary>
	static void Tap(tk2dUIItem button)
	{
		PlayerLoop.Step();
		button.Click();
	}

	bool AnyPanelShown
	{
		get { return dialog.gameObject.activeSelf || request.gameObject.activeSelf || feedback.gameObject.activeSelf; }
	}

	[Fact]
	public void FiveStarsLeadToTheStoreReview()
	{
		Assert.True(flow.TryFire(12));
		Assert.True(dialog.gameObject.activeSelf);
		// Opening the dialog spends the counted session days.
		Assert.Equal(0, SessionDays.Count);

		Tap(dialog.StarButton[4]);
		Assert.True(request.gameObject.activeSelf);
		Assert.False(dialog.gameObject.activeSelf);

		Tap(request.OKButton);
		// Accepting opens the configured store URL and records the rating date that later holds
		// the dialog back.
		Assert.Equal(PlatformConstants.RateAppConfig.Url, Application.OpenedURLs.Last());
		Assert.NotNull(UserManager.Instance.User.GetDate("LastRatingDate"));
		Assert.False(AnyPanelShown);
		Assert.True(closed);

		// The accepted review holds the dialog back, even with enough session days again.
		SessionDays.Count = 3;
		Assert.False(flow.TryFire(12));
	}

	[Fact]
	public void FewerStarsLeadToAFeedbackMail()
	{
		flow.TryFire(12);
		Tap(dialog.StarButton[1]);
		Assert.True(feedback.gameObject.activeSelf);
		Assert.False(request.gameObject.activeSelf);

		Tap(feedback.OKButton);
		Assert.StartsWith("mailto:" + PlatformConstants.SUPPORT_EMAIL, Application.OpenedURLs.Last());
		// Sending feedback records no rating date, so it does not hold the dialog back.
		Assert.Null(UserManager.Instance.User.GetDate("LastRatingDate"));
		Assert.False(AnyPanelShown);
	}

	[Fact]
	public void CloseButtonsLogTheirCancelAndHideEverything()
	{
		flow.TryFire(12);
		Tap(dialog.CloseButton);
		Assert.False(AnyPanelShown);
		Assert.True(closed);
		Assert.Contains("Stat rateDialogCancel", Log.ToString());

		// The count is set back to 3 because the first open spent it.
		SessionDays.Count = 3;
		flow.TryFire(12);
		Tap(dialog.StarButton[4]);
		Tap(request.CloseButton);
		Assert.False(AnyPanelShown);
		Assert.Contains("Stat reviewRequestDialogCancel", Log.ToString());
	}

	[Theory]
	[InlineData(1, 10, 3, null, true)]
	[InlineData(1, 9.9, 3, null, false)]
	[InlineData(1, 12, 2, null, false)]
	[InlineData(1, 12, 3, 10.0, false)]
	[InlineData(1, 12, 3, 12.0, true)]
	[InlineData(2, 12, 3, null, false)]
	public void TheDialogOpensOnlyWhenEveryRuleHolds(int group, double multiplier, int sessionDays, double? daysSinceRating, bool opens)
	{
		// In the data, with multiplier 12 a rating 10 days ago blocks the dialog and one 12 days
		// ago does not; multiplier 9.9 fails where 10 passes; group 2 does not open.
		UserManager.Instance.User.Experiments["RateMyApp"] = group;
		SessionDays.Count = sessionDays;
		if (daysSinceRating.HasValue)
			UserManager.Instance.User.SetDate("LastRatingDate", DateTime.UtcNow.AddDays(-daysSinceRating.Value));

		Assert.Equal(opens, flow.TryFire(multiplier));
		Assert.Equal(opens, dialog.gameObject.activeSelf);
		// Only an opened dialog resets the count to 0; a refusal leaves it as set.
		Assert.Equal(opens ? 0 : sessionDays, SessionDays.Count);
	}
}
