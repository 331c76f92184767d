/*
 * Arrow hint tied to one page of a scrollable area. It shows and bobs while that page is the
 * landed page, and turns transparent otherwise. Page 0 starts active.
 */
using UnityEngine;
using Holoville.HOTween;

public class ScrollPrompt : MonoBehaviour {
	public tk2dUIScrollableArea Area;
	public int pageNumber;
	public bool pointingRight;
	private bool activated = false;
	private Tweener animation;
	private Vector3 startPos;
	
	void Start () {
		startPos = transform.localPosition;
		Area.OnPageLanded += Area_OnPageLanded;
		if (pageNumber == 0) {
			Activate();
		} else {
			Deactivate();
		}
	}
	
	void Area_OnPageLanded (int page) {
		if (page == pageNumber) {
			Activate();
		} else {
			Deactivate();
		}
	}
	
	public void Activate () {
		// This guard keeps repeated landings on the same page from restarting the tween.
		if (!activated) {
			if (animation != null) { animation.Kill(); }
			GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			// Going back to startPos first keeps a relative tween killed mid-cycle from shifting
			// the rest point.
			transform.localPosition = startPos;
			// Moves 5 units left when pointingRight, right otherwise, relative to the start,
			// yoyoing forever at one second per leg.
			animation = HOTween.To(transform, 1f, (new TweenParms().Prop("localPosition", new Vector3(pointingRight?-5:5, 0, 0), true)).Loops(-1));
			animation.loopType = LoopType.Yoyo;
			
			activated = true;
		}
	}
	
	public void Deactivate () {
		if (animation != null) { animation.Kill(); }
		GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0f);
		
		activated = false;
	}
}
