using UnityEngine;
using System;
using Holoville.HOTween;

////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// One symbol on a reel. It shows SwappedSymbol when one is set, else Symbol, as a sprite of ArtSet
/// on SymbolImage's tk2dSprite. Its clipping, highlight, effect and flash states are held in public
/// fields for the reel and the host to read.
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public class SymbolView : MonoBehaviour
{
	const float FadeTime = 0.25f;
	const float FlashTime = 0.15f;
	/// <summary>
	/// Positions drift a little in float arithmetic: a view showing less than this share of its
	/// height is out of sight.
	/// </summary>
	const float SightMargin = 0.001f;
	static readonly Color DimColor = new Color(0.4f, 0.4f, 0.4f);
	
	/// <summary>The child that carries the symbol's tk2dSprite.</summary>
	public GameObject SymbolImage;
	public tk2dSpriteCollectionData ArtSet;
	public string SymbolBGName;
	public bool ShouldShowText = true;
	
	/// <summary>The index on the reel's strip this view shows, or -1.</summary>
	public int CurrentReelIndex = -1;
	/// <summary>The visible row a sticky view covers, or -1 for a view that scrolls.</summary>
	public int CurrentStickyPos = -1;
	
	/// <summary>
	/// The reel window's size and the view's own. The view's localPosition is its top left corner,
	/// the window runs from y = 0 down to y = -ReelSize.y.
	/// </summary>
	public Vector2 ReelSize;
	public Vector3 Size;
	/// <summary>Shares (0 to 1) of the view's height cut off by the window's top and bottom edges.</summary>
	public float ClipTop;
	public float ClipBottom;
	
	public bool Matched;
	public bool Dimmed;
	public FocusLevel MatchFocus;
	public tk2dSpriteAnimation MatchAnimations;
	public int MatchOffset;
	
	/// <summary>The effect playing on the symbol (as "spin"), or null.</summary>
	public string Effect;
	public int EffectLoops;
	public bool Anticipating;
	
	/// <summary>Flashes played since the view was taken from the pool.</summary>
	public int FlashCount;
	/// <summary>The white flash over the symbol: 0 when none, 1 at its height.</summary>
	public float FlashAmount;
	
	Symbol symbol;
	Symbol swappedSymbol;
	int subPiece;
	int totalPieces;
	int swappedSubPiece;
	int swappedTotalPieces;
	bool clearSwapWhenHidden;
	Sequence flash;
	
	public Symbol Symbol{
		get{
			return symbol;
		}
		set{
			symbol = value;
			ShowSprite();
		}
	}
	
	/// <summary>
	/// Shown in place of Symbol while set. Setting it (null too) cancels a pending
	/// MarkSwappedSymbolForClear.
	/// </summary>
	public Symbol SwappedSymbol{
		get{
			return swappedSymbol;
		}
		set{
			swappedSymbol = value;
			clearSwapWhenHidden = false;
			ShowSprite();
		}
	}
	
	public bool InSight{
		get{
			return ClipTop + ClipBottom < 1 - SightMargin;
		}
	}
	
	/// <summary>
	/// Which piece of Symbol this view shows, for a symbol made of several pieces; 0 pieces for a
	/// whole symbol.
	/// </summary>
	public void SetParts(int subPiecePosition, int pieces){
		subPiece = subPiecePosition;
		totalPieces = pieces;
		ShowSprite();
	}
	
	public void SetSwappedParts(int subPiecePosition, int pieces){
		swappedSubPiece = subPiecePosition;
		swappedTotalPieces = pieces;
		ShowSprite();
	}
	
	/// <summary>
	/// Works out how much of the view lies outside the reel window. A swapped symbol marked for
	/// clearing is dropped here once the view is wholly out of sight.
	/// </summary>
	public void CalculateClipping(){
		float top = transform.localPosition.y;
		float bottom = top - Size.y;
		if(Size.y > 0){
			ClipTop = Math.Min(1, Math.Max(0, top / Size.y));
			ClipBottom = Math.Min(1, Math.Max(0, (-ReelSize.y - bottom) / Size.y));
		}else{
			ClipTop = 0;
			ClipBottom = 0;
		}
		if(clearSwapWhenHidden && !InSight){
			SetSwappedParts(0, 0);
			SwappedSymbol = null;
		}
	}
	
	/// <summary>
	/// The swapped symbol goes once the view is out of sight (or back in the pool), so it never
	/// vanishes while the player sees it; setting a new one first keeps that one.
	/// </summary>
	public void MarkSwappedSymbolForClear(){
		clearSwapWhenHidden = swappedSymbol != null;
	}
	
	/// <summary>
	/// Highlights the symbol, playing its match animation from the library, started offset frames
	/// in.
	/// </summary>
	public void ShowMatch(tk2dSpriteAnimation animationLibrary, FocusLevel focusLevel, int offset){
		Matched = true;
		Dimmed = false;
		MatchFocus = focusLevel;
		MatchAnimations = animationLibrary;
		MatchOffset = offset;
		Tint(Color.white, false);
	}
	
	/// <summary>Dims the symbol, fading it down when fade is set, at once otherwise.</summary>
	public void ShowNotMatch(bool fade){
		Matched = false;
		Dimmed = true;
		MatchFocus = FocusLevel.None;
		MatchAnimations = null;
		MatchOffset = 0;
		Tint(DimColor, fade);
	}
	
	public void DisplaySymbolEffect(string effect, int loops){
		Effect = effect;
		EffectLoops = loops;
	}
	
	/// <summary>
	/// Stops whatever effect plays, and the anticipation animation; the name is not checked.
	/// </summary>
	public void StopSymbolEffect(string effect){
		Effect = null;
		EffectLoops = 0;
		Anticipating = false;
	}
	
	public void AnticipationAnimate(){
		Anticipating = true;
	}
	
	public void Flash(){
		FlashAction(null);
	}
	
	/// <summary>
	/// A white flash rises over the symbol and fades; the action runs at its height, so what it
	/// changes appears under the flash.
	/// </summary>
	public void FlashAction(Action action){
		if(flash != null)
			flash.Kill();
		FlashCount++;
		FlashAmount = 0;
		flash = new Sequence();
		flash.Append(HOTween.To(this, FlashTime, new TweenParms().Prop("FlashAmount", 1f).Ease(EaseType.Linear)));
		flash.AppendCallback(()=>{
			if(action != null)
				action();
		});
		flash.Append(HOTween.To(this, FlashTime, new TweenParms().Prop("FlashAmount", 0f).Ease(EaseType.Linear)));
		flash.Play();
	}
	
	/// <summary>
	/// Back to a clean view, as the pool hands it out: no symbols or pieces, no sticky row, no
	/// highlight, effect or flash, the image shown, and no tween left running on it.
	/// </summary>
	public void ResetView(){
		if(flash != null)
			flash.Kill();
		flash = null;
		HOTween.Kill(this);
		HOTween.Kill(transform);
		symbol = null;
		swappedSymbol = null;
		subPiece = 0;
		totalPieces = 0;
		swappedSubPiece = 0;
		swappedTotalPieces = 0;
		clearSwapWhenHidden = false;
		CurrentReelIndex = -1;
		CurrentStickyPos = -1;
		SymbolBGName = null;
		ShouldShowText = true;
		ClipTop = 0;
		ClipBottom = 0;
		Matched = false;
		Dimmed = false;
		MatchFocus = FocusLevel.None;
		MatchAnimations = null;
		MatchOffset = 0;
		Effect = null;
		EffectLoops = 0;
		Anticipating = false;
		FlashCount = 0;
		FlashAmount = 0;
		if(SymbolImage != null)
			SymbolImage.SetActive(true);
		Tint(Color.white, false);
		ShowSprite();
	}
	
	tk2dSprite Sprite{
		get{
			return SymbolImage == null ? null : SymbolImage.GetComponent<tk2dSprite>();
		}
	}
	
	void Tint(Color color, bool fade){
		tk2dSprite sprite = Sprite;
		if(sprite == null)
			return;
		HOTween.Kill(sprite);
		if(fade)
			HOTween.To(sprite, FadeTime, new TweenParms().Prop("color", color));
		else
			sprite.color = color;
	}
	
	/// <summary>
	/// A symbol made of several pieces shows the sprite of its piece, named "Name_N" with N its
	/// SubPiecePosition; a whole symbol shows the sprite of its name.
	/// </summary>
	void ShowSprite(){
		tk2dSprite sprite = Sprite;
		if(sprite == null)
			return;
		if(swappedSymbol != null)
			sprite.SetSprite(ArtSet, SpriteName(swappedSymbol, swappedSubPiece, swappedTotalPieces));
		else if(symbol != null)
			sprite.SetSprite(ArtSet, SpriteName(symbol, subPiece, totalPieces));
		else
			sprite.SetSprite(ArtSet, null);
	}
	
	static string SpriteName(Symbol shown, int piece, int pieces){
		if(pieces > 1)
			return shown.Name + "_" + piece;
		return shown.Name;
	}
}
