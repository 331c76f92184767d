/*
 * One cell in a bonus game's row of values. Init shows a formatted amount and marks the cell
 * available. FlashStep fades bracket sprites in as a highlight, and out again unless the step is
 * final. FlyValueTo swaps the background sprite, tweens the amount text to a world position and
 * then hides it. SetEmpty shows the skull in place of the amount, and Reset returns the cell to
 * blank. Start must run before Reset or Init, because it records the text's starting local
 * position, which both restore after a fly-away.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// WheelBonusStep
/// 
/// a single step in the progress of the Level 6 bonus game
/// 
/// </summary>
public class WheelBonusStep : MonoBehaviour {
	
	public tk2dSprite LeftBracket;
	public tk2dSprite RightBracket;
	public tk2dTextMesh Value;
	public GameObject Skull;
	
	public bool Available = false;
	
	private Vector3 startingValuePos;
	/// <summary>
	/// The first Reset fills this from whichever sprite is showing at that moment. Every later
	/// Reset sets that sprite back, undoing the swap FlyValueTo makes.
	/// </summary>
	private string normalSprite = string.Empty;
	
	void Start()
	{
		LeftBracket.gameObject.SetActive(false);
		RightBracket.gameObject.SetActive(false);
		startingValuePos = Value.transform.localPosition;
	}
	
	public void Reset()
	{
		this.Value.text = string.Empty;
		this.Value.Commit();
		this.LeftBracket.gameObject.SetActive(false);
		this.RightBracket.gameObject.SetActive(false);
		this.Value.transform.localPosition = startingValuePos;
		this.Value.gameObject.SetActive(true);
		if (string.IsNullOrEmpty(normalSprite))
		{
			normalSprite = this.GetComponent<tk2dSlicedSprite>().CurrentSprite.name;
		}
		else
		{
			this.GetComponent<tk2dSlicedSprite>().SetSprite(normalSprite);
		}
		this.Skull.SetActive(false);
	}
	
	public void Init(double value)
	{
		this.Value.text = Util.CreditFormat(value, false, false, Util.DecimalFormat.OptionalDecimals);
		this.Value.Commit();
		this.LeftBracket.gameObject.SetActive(false);
		this.RightBracket.gameObject.SetActive(false);
		this.Value.transform.localPosition = startingValuePos;
		this.Value.gameObject.SetActive(true);
		this.Available = true;
	}
	
	#region Animation Code
	
	/// <summary>
	/// Both brackets start fully transparent and fade to opaque over 0.125 s, starting at delay. A
	/// non-final step fades them out again from delay + 0.25, so delay 1.0 shows them from 1.0 to
	/// 1.375 s. The sound starts at delay too.
	/// </summary>
	public void FlashStep(float delay, bool final)
	{
		LeftBracket.gameObject.SetActive(true);
		RightBracket.gameObject.SetActive(true);
		LeftBracket.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		RightBracket.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		
		Sequence mySequence = new Sequence();
		mySequence.InsertCallback(delay, delegate() {
			SlotsAudioManager.Instance.Play(Resources.Load("Audio/AdventureSlots_CreditRollSingle") as AudioClip,
				1, 0, -1);
		});
		mySequence.Insert(delay, HOTween.To(LeftBracket, 0.125f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f))));
		mySequence.Insert(delay, HOTween.To(RightBracket, 0.125f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 1.0f))));
		if (!final)
		{
			mySequence.Insert(delay + 0.25f, HOTween.To(LeftBracket, 0.125f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f))));
			mySequence.Insert(delay + 0.25f, HOTween.To(RightBracket, 0.125f, new TweenParms().Prop("color", new Color(1.0f, 1.0f, 1.0f, 0.0f))));
		}
		mySequence.Play();
	}
	
	public void FlyValueTo(Vector3 pos)
	{
		this.GetComponent<tk2dSlicedSprite>().SetSprite("bonus_pyramid_empty");
		SlotsAudioManager.Instance.Play(Resources.Load("Audio/FarEast/AdventureSlots_FarEast_CardSuccess") as AudioClip,
			1, 0, -1);
		// Tweens world-space "position", so pos is a world point. Init and Reset later put the
		// text back by its local start position.
		HOTween.To(Value.transform, 1.0f, new TweenParms().Prop("position", pos).OnComplete(delegate() {
			Value.gameObject.SetActive(false);
		}));
	}
	
	/// <summary>
	/// With leaveValue true, only the brackets are hidden, and the amount stays visible without the
	/// skull.
	/// </summary>
	public void SetEmpty(bool leaveValue = false)
	{
		LeftBracket.gameObject.SetActive(false);
		RightBracket.gameObject.SetActive(false);
		if (!leaveValue)
		{
			Value.gameObject.SetActive(false);
			Skull.SetActive(true);
		}
	}
	#endregion
}
