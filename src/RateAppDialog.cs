/*
 * Star-rating panel that reports each star button's click as OnStar and each close click as
 * OnClose. Close also logs a cancel stat first.
 */
using System;
using UnityEngine;

public class RateAppDialog : MonoBehaviour {
	public tk2dUIItem[] StarButton;
	public tk2dUIItem CloseButton;
	public event Action OnClose;
	public event Action<int> OnStar;
	private void Start() {
		this.CloseButton.OnClick += this.CloseButton_OnClick;
		
		for(var i = 0; i < this.StarButton.Length; i += 1) {
			var starButton = this.StarButton[i];
			// Copied per pass, so each lambda keeps its own value. StarButton[0] reports 1.
			var index = i + 1;
			starButton.OnClick += () => {
				if(this.OnStar != null) {
					this.OnStar(index);
				}
			};
		}
	}
	
	private void CloseButton_OnClick() {
		StatsManager.Instance.LogEvent("rateDialogCancel", StatsManager.Instance.BuildPlayerStateStats());
		
		if(this.OnClose != null) {
			this.OnClose();
		}
	}
}
