/*
 * Runs the rating prompt across three panels. TryFire opens the star dialog when its conditions
 * hold. A star click then hides that dialog and shows the review request for five stars or the
 * feedback request otherwise. Any close, or OK on either follow-up panel, ends the flow through
 * Close. Start subscribes to all panel events, so it must run before they fire. IsOpen marks a
 * running flow.
 */
using System;
using UnityEngine;

public class RateAppFlow : MonoBehaviour {
	public RateAppDialog RateAppDialog;
	public RateAppFeedback RateAppFeedback;
	public RateAppRequest RateAppRequest;
	public FlyupText FlyupTextPrefab;
	public bool ShouldFireOnLobbyLoad;
	public event Action OnCreditUpdate;
	public event Action OnClose;
	public bool IsOpen;
	private void Start() {
		ShouldFireOnLobbyLoad = false;
		this.RateAppDialog.OnClose += this.Close;
		this.RateAppDialog.OnStar += this.RateAppDialog_OnStar;
		
		this.RateAppFeedback.OnClose += this.Close;
		
		this.RateAppRequest.OnClose += this.Close;
		this.RateAppRequest.OnOKButton += this.RateAppRequest_OnOKButton;
		
		this.RateAppFeedback.OnOKButton += this.RateAppFeedback_OnOKButton;
		IsOpen = false;
	}
	
	private void RateAppRequest_OnOKButton() {
		// This date starts the 11-day wait that TryFire checks, and only accepting the review
		// request sets it.
		UserManager.Instance.User.SetDate("LastRatingDate", DateTime.UtcNow);
		StatsManager.Instance.LogEvent("reviewRequestDialogAccept", StatsManager.Instance.BuildPlayerStateStats());
		Application.OpenURL(PlatformConstants.RateAppConfig.Url);
		this.Close();
	}
	
	private void RateAppFeedback_OnOKButton() {
		StatsManager.Instance.LogEvent("emailFeedbackRequestDialogAccept", StatsManager.Instance.BuildPlayerStateStats());
		
		UserManager.Instance.InvokeSupportEmail("RateApp");
		this.Close();
	}
	
	private void RateAppDialog_OnStar(int rating) {
		var stats = StatsManager.Instance.BuildPlayerStateStats();
		stats["starRating"] = rating.ToString();
		StatsManager.Instance.LogEvent("rateDialogStarClicked", stats);
				
		this.RateAppDialog.gameObject.SetActive(false);
		// Only a rating of 5 leads to the review request. Any other rating leads to the feedback
		// panel.
		if(rating == 5) {
			StatsManager.Instance.LogEvent("reviewRequestDialogView", StatsManager.Instance.BuildPlayerStateStats());
			this.RateAppRequest.gameObject.SetActive(true);
		} else {
			StatsManager.Instance.LogEvent("emailFeedbackRequestDialogView", StatsManager.Instance.BuildPlayerStateStats());
			this.RateAppFeedback.gameObject.SetActive(true);
		}
		
		UserManager.Instance.Save(true);
		
		if (this.OnCreditUpdate != null) {
			this.OnCreditUpdate();
		}
	}
	
	private void Close() {
        // Listeners run before the panels are hidden. All three panels are hidden whichever one
        // triggered the close.
        IsOpen = false;
		if(this.OnClose != null) {
			this.OnClose();
		}

		this.RateAppDialog.gameObject.SetActive(false);
		this.RateAppRequest.gameObject.SetActive(false);
		this.RateAppFeedback.gameObject.SetActive(false);
	}
	
	public bool TryFire(double winMultiplier) {
		// All four checks must pass: experiment value 1, multiplier at least 10, no rating date or
		// one over 11 days old, and a RatingSessionDays count of 3 or more. Example: multiplier
		// 12, last rating 12 days ago and 3 session days opens the dialog.
		if(UserManager.Instance.GetExperiment("RateMyApp") == 1) {
			if(winMultiplier >= 10) {
				if(!UserManager.Instance.User.GetDate("LastRatingDate").HasValue || (DateTime.UtcNow - UserManager.Instance.User.GetDate("LastRatingDate").Value).TotalDays > 11) {
					if(UserManager.Instance.User.GetResource("RatingSessionDays").Count >= 3) {
						IsOpen = true;
                        // After this reset, three more session days must build up before the next
                        // prompt.
                        UserManager.Instance.User.GetResource("RatingSessionDays").Count = 0;
						this.RateAppRequest.gameObject.SetActive(false);
						this.RateAppFeedback.gameObject.SetActive(false);
						this.RateAppDialog.gameObject.SetActive(true);
						StatsManager.Instance.LogEvent("rateDialogView", StatsManager.Instance.BuildPlayerStateStats());
						return true;
					}
				}
			}
		}
		
		// Still reports true when the star dialog is already showing, even though the checks
		// failed.
		if(this.RateAppDialog.gameObject.activeInHierarchy) {
			return true;
		} else {
			return false;
		}
	}
}
