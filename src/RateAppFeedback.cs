/*
 * Feedback-request panel that forwards its buttons as events. OK raises OnOKButton directly, while
 * close logs the emailFeedbackRequestDialogCancel stat before raising OnClose.
 */
using System;
using UnityEngine;

public class RateAppFeedback : MonoBehaviour {
	public tk2dUIItem CloseButton;
	public tk2dUIItem OKButton;
	public event Action OnOKButton;
	public event Action OnClose;
	private void Start() {
		this.CloseButton.OnClick += this.CloseButton_OnClick;
		this.OKButton.OnClick += this.OKButton_OnClick;
	}
	
	private void OKButton_OnClick() {
		if(this.OnOKButton != null) {
			this.OnOKButton();
		}
	}
	
	private void CloseButton_OnClick() {
		StatsManager.Instance.LogEvent("emailFeedbackRequestDialogCancel", StatsManager.Instance.BuildPlayerStateStats());
		
		if(this.OnClose != null) {
			this.OnClose();
		}
	}
}
