using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A reward item thrown out by a DooberEmitter. It falls under gravity for FallTime seconds, or
/// flies to a point near a target in FlightTime seconds, and is then destroyed.
/// </summary>
public class Doober : MonoBehaviour
{
	public float Gravity = 2000;
	public float FallTime = 1.5f;
	public float FlightTime = 1;

	private bool falling = false;
	private float fallEnd;
	private Vector3 velocity = Vector3.zero;

	public void UseGravity()
	{
		falling = true;
		fallEnd = Time.time + FallTime;
	}

	/// <summary>The landing point is the target's position offset by a random point of range.</summary>
	public void UseTarget(GameObject target, Rect range)
	{
		Vector3 end = target.transform.position + new Vector3(range.x + Random.value * range.width, range.y + Random.value * range.height, 0);
		HOTween.To(transform, FlightTime, new TweenParms().Prop("position", end).Ease(EaseType.EaseInQuad).OnComplete(delegate() {
			Destroy(gameObject);
		}));
	}

	void Update()
	{
		if (falling)
		{
			velocity.y -= Gravity * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
			if (Time.time >= fallEnd)
				Destroy(gameObject);
		}
	}
}
