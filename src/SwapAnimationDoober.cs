/*
 * Flies this object from (750, 750, 0), upside down, to pos over 1.5 seconds while turning
 * upright, then destroys it.
 */
using UnityEngine;
using Holoville.HOTween;

public class SwapAnimationDoober : MonoBehaviour {
	public void SetTarget(Vector3 pos) {
		transform.position = new Vector3(750, 750, 0);
		transform.localRotation = Quaternion.Euler(0, 0, 180);
		
		HOTween.To(transform, 1.5f, new TweenParms()
			.Prop("position", pos)
			.Prop("localRotation", Quaternion.Euler(0, 0, 0))
			.OnComplete(delegate(){
				Destroy(gameObject);
			}));
	}
}
