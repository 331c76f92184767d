/*
 * A wheel of 18 number labels that the player flicks to spin. Update reads a touch or the mouse
 * and starts a drag on a layer-8 hit. While dragging, it rolls the wheel with the pointer and
 * keeps the last ten speed samples. On release, DragSpin either eases CurRotation to the preset
 * Destination or springs back to the last landed angle. SetDestination must be called before a
 * spin. UpdateValues colours digits from the good list passed to it, and OnSpinComplete fires when
 * a full spin settles.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// WheelSpinner
/// 
/// a single reel in the L6 wheel minigame
/// </summary>
public class WheelSpinner : MonoBehaviour {
	
	public tk2dTextMesh NumberPrefab;
	public GameObject SpinDoinker;
	
	/// <summary>
	/// Entries i and i + 9 show the same digit, on opposite sides of the wheel.
	/// </summary>
	private List<tk2dTextMesh> Numbers;
	
	#region Slicing Variables
	public bool DragModeEnabled = false;
	public GameObject WheelContainer;
	private List<float> dragVelocity = new List<float>();

	private bool dragging = false;
	private Vector3 lastWorldTouch;
	private float dragDelta = 0.0f;
	
	public Action OnSpinComplete;
	#endregion
	
	private int DestinationNumber;
	private List<int> GoodValues;
	private float SpinEndDecel;
	private float SpinVelocity;
	/// <summary>
	/// Target rotation in degrees. Because the digits repeat every 180 degrees, DragSpin can shift
	/// it by multiples of 180 and still land on the same digit.
	/// </summary>
	private float Destination;
	
	void Start()
	{
		Numbers = new List<tk2dTextMesh>();
		float radius = 630;
		for (int i = 0; i < 18; i++)
		{
			float angle = i * 20; // 360 / 18
			float rad = angle / 180.0f * (float)Math.PI;
			tk2dTextMesh text = Instantiate(NumberPrefab, Vector3.zero, Quaternion.identity) as tk2dTextMesh;
			text.transform.parent = this.transform;
			text.transform.localPosition = new Vector3((float)Math.Cos(rad) * radius, (float)Math.Sin(rad) * radius, -0.1f);
			text.transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
			// i % 9 + 1 gives 1 to 9 twice around the circle.
			text.text = ((i % 9) + 1).ToString();
			text.Commit();
			Numbers.Add(text);
		}
		// Relative yoyo tween: the doinker moves 50 units in x and back every 0.5 s, looping
		// forever. It is hidden straight after the tween is set up.
		Tweener doinkTween = HOTween.To(SpinDoinker.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(50,0,0), true).Loops(-1));
		doinkTween.loopType = LoopType.Yoyo;
		SpinDoinker.SetActive(false);
		
		// scoot the wheel over to compensate for aspect ratio
		float ScreenAspect = (float)Screen.width / Screen.height;
		float DesignAspect = 4.0f / 3.0f;
		Vector3 pos = WheelContainer.transform.position;
		// On a 16:9 screen, 1.778 / 1.333 = 1.333, so x becomes about -1450.7. At the 4:3 design
		// aspect, x stays at -1088.
		pos.x = -1088.0f * ScreenAspect / DesignAspect;
		WheelContainer.transform.position = pos;
	}
	
	#region Normal Cheats Code
	
	/// <summary>
	/// Sets the destination.
	/// number is between 0-9, will not land on the un-lit numbers
	/// </summary>
	/// <param name='target'>
	/// Target.
	/// </param>
	public void SetDestination(int target, List<int> good)
	{
		// Label k sits at angle (k - 1) * 20, so rotating the wheel by -(k - 1) * 20 brings it to
		// angle 0. For example, target 4 gives -60.
		Destination = (target-1) * -20.0f;
		DestinationNumber = target;
		GoodValues = good;
	}
	
	public void Reset()
    {
		foreach (tk2dTextMesh text in Numbers)
		{
			text.color = Color.white;
			text.Commit();
		}
    }
	
	public void UpdateValues()
	{
		for (int i = 0; i < 9; i++)
		{
            Color color;
			// The digit on Numbers[i] is i + 1, and the same colour goes to its twin at i + 9.
			bool match = GoodValues.Contains(i+1);
			if (match)
			{
                color = new Color(0.4627451f, 0.7058824f, 0.4156863f, 1);
			}
			else
			{
                color = new Color(0.9058824f, 0.3176471f, 0.08627451f, 1);
			}
			Numbers[i].color = color;
			Numbers[i].Commit();
			Numbers[i + 9].color = color;
			Numbers[i + 9].Commit();
		}
	}
	#endregion
	
	#region Adventure Slicing Code
	
	public void DragSpin(float velocity)
	{
		float toSpin;
		if (velocity > 0.0f)
		{
			// Moves the target forward in half-turns until it is at or past the current angle, so
			// a positive flick turns forward. For example, -60 with CurRotation 100 becomes 120.
			while (Destination < CurRotation)
			{
				Destination += 180;
			}
			toSpin = Destination - CurRotation;
			if (velocity > 450.0f)
			{
				velocity = 450.0f;
			}
		}
		else
		{
			while (Destination > CurRotation)
			{
				Destination -= 180;
			}
			toSpin = Destination - CurRotation;
			if (velocity < -450.0f)
			{
				velocity = -450.0f;
			}
		}
		
		// Adds floor(velocity / 90) half-turns. Velocity 450 adds 5 × 180 = 900 degrees, and -301
		// gives floor(-3.34) = -4, which adds -720.
		Destination = (Mathf.Floor(velocity / 90.0f) * 180.0f) + Destination;

		DragModeEnabled = false;
		// Only flicks above 300 degrees per second spin to the destination. Slower ones re-enable
		// dragging and ease back elastically to lastRotation over 3 s.
		if (Mathf.Abs(velocity) > 300.0f)
		{
			SpinDoinker.SetActive(false);
			lastRotation = Destination;
			// Spin length in seconds is |velocity| / 90, so 450 gives 5 s. The sound fades over
			// the final 2 s: for 301 the fade starts after about 1.34 s.
			float SpinEndDecel = Mathf.Abs(velocity / 90.0f); // the velocity in spins/sec
			AudioSource spinLoop = SlotsAudioManager.Instance.Loop(Resources.Load("Audio/StoneSpin") as AudioClip,
				2, 0, SpinEndDecel, null);
			UpdateValues();
			if (spinLoop != null && !UserManager.Instance.User.MuteSound)
			{
				HOTween.To(spinLoop, 2.0f, new TweenParms().Prop("volume", 0.0f).Ease(EaseType.EaseOutCubic)
					.Delay(SpinEndDecel - 2.0f));
			}
            // Tweens the property by its name string, so renaming CurRotation breaks this tween
            // and the spring-back below.
            HOTween.To(this, SpinEndDecel, new TweenParms().Prop("CurRotation", Destination).Ease(EaseType.EaseOutCubic).OnComplete(delegate() {
                if (OnSpinComplete != null)
                {
                    OnSpinComplete();
                }
            }));
		}
		else
		{
			// While this is set, a new touch kills the spring-back tween and takes over from the
			// current angle.
			Recovering = true;
			DragModeEnabled = true;
			HOTween.To(this, 3.0f, new TweenParms().Prop("CurRotation", lastRotation).Ease(EaseType.EaseOutElastic).OnComplete(delegate() {
				Recovering = false;
			}));
		}
	}
	
	private bool Recovering = false;

	void Update()
	{
		if (DragModeEnabled && SpinVelocity == 0)
		{
			// check for dragging motion
			bool touchUp = false;
			bool touchDown = false;
			Vector2 point = Vector2.zero;
			if (Input.touches.Length > 0)
			{
				Touch touch = Input.touches[0];
				touchUp = (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended);
				touchDown = touch.phase == TouchPhase.Began;
				point = touch.position;
			}
			// A held mouse button overrides the touch's down state and position.
			if (Input.GetMouseButton(0))
			{
				touchDown = Input.GetMouseButtonDown(0);
				point = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			}
			touchUp = Input.GetMouseButtonUp(0);
			
			if (touchDown)
			{
				// select a reel
				Ray ray = tk2dCamera.Instance.camera.ScreenPointToRay(point);
				RaycastHit raycastHit;
				if(!Physics.Raycast(ray, out raycastHit, float.PositiveInfinity))
				{
					return;
				}
				// Only hits on layer 8 start a drag.
				if(raycastHit.collider.gameObject.layer != 8)
				{
					return;
				}
				
				lastWorldTouch = raycastHit.point;
				dragging = true;
				dragDelta = 0.0f;
				
				// lets go whee
				if (Recovering)
				{
					Recovering = false;
					// Kills the tweens on this component, which stops the spring-back that is
					// animating CurRotation.
					HOTween.Kill(this);
				}
			}
			
			if (touchUp)
			{
				if (!dragging)
				{
					return;
				}
				
				dragging = false;
				
				// figure out which direction we're dragging
				float velocity = 0.0f;
				foreach (float vel in dragVelocity)
				{
					velocity += vel;
				}
				velocity /= dragVelocity.Count;
				// RollReel turns the wheel 180 degrees per collider height, so this multiplication
				// converts the averaged heights per second into degrees per second, with the same
				// sign as the roll.
				velocity *= -180.0f; // two reels per 360 degrees: zoom zoom
				
				// if speed is super low, let's give it some extra oomph
				if (Math.Abs(velocity) < 5.0f)
				{
					velocity = -301.0f;
				}
				DragSpin(velocity);
				dragVelocity.Clear();
			}
			
			if (dragging)
			{
				Ray ray = tk2dCamera.Instance.camera.ScreenPointToRay(point);
				RaycastHit raycastHit;
				if (!Physics.Raycast(ray, out raycastHit, float.PositiveInfinity))
				{
					return;
				}
				
				// Pointer travel measured in collider heights; moving up by half the collider's
				// height rolls the wheel 90 degrees.
				float rollAmt = -(lastWorldTouch - raycastHit.point).y / collider.bounds.size.y;
				dragVelocity.Add((lastWorldTouch - raycastHit.point).y / collider.bounds.size.y / Time.deltaTime);
				// Keeps only the latest 10 samples, so the release speed reflects the end of the
				// drag.
				if (dragVelocity.Count > 10)
				{
					dragVelocity.RemoveAt(0);
				}
				RollReel(rollAmt);
				
				// Re-raycasts after RollReel has turned the wheel, so the next frame measures its
				// delta from this hit point.
				ray = tk2dCamera.Instance.camera.ScreenPointToRay(point);
				if (!Physics.Raycast(ray, out raycastHit, float.PositiveInfinity))
				{
					return;
				}
				lastWorldTouch = raycastHit.point;
			}
		}
	}

    private float lastRotation = 0;
    private float curRotation = 0;
	
	/// <summary>
	/// The setter both stores the angle and applies it to the transform's z rotation. All rotation
	/// changes, including tweens, pass through here.
	/// </summary>
	public float CurRotation
	{
		get { return curRotation; }
		set
		{
			curRotation = value;
			transform.localRotation = Quaternion.Euler(new Vector3(0, 0, value));
		}
	}
	
	public void RollReel(float amount)
	{
		CurRotation += amount * 180;
	}
	
	#endregion
}
