/*
 * Drives one vertical slot reel. A float position on a circular strip of weighted symbols becomes
 * a small window of pooled symbol views laid out by row, and HOTween tweens animate that position
 * to spin, stop, bounce and shift. Every write to ReelPosition wraps the value, refreshes the
 * window of views and repositions them, so all tweens reach the views through that setter. A stop
 * records swaps that make strip indices near the landing spot display the result symbols, and the
 * reel then scrolls onto them. Sticky swaps and separate sticky views keep symbols fixed on screen
 * rows across redraws. VisibleSymbols and Symbols must be set before the reel is positioned or
 * spun, because every index is taken modulo the strip length and layout divides by the row count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Holoville.HOTween;
using Engine;

////////////////////////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Represents an individual reel. Being a column in a finite grid of slots, each reel provides
/// the seamless illusion of scrolling symbols (using the magic of modulo).
/// </summary>
////////////////////////////////////////////////////////////////////////////////////////////////////
public class ReelView : MonoBehaviour
{
	/// <summary>
	/// Speed for the speed-based spin and stop tweens, in ReelPosition units (rows) per second;
	/// ChangeReelSpeeds overwrites it.
	/// </summary>
	public float SpinSpeed = 20;
	/// <summary>
	/// Raised when a reel is touched
	/// </summary>
	public event EventHandler OnReelTouched;
	public event EventHandler OnSpinCompleted;
	
	public event EventHandler OnSpinStarted;

	#region Properties

#region ReelEffects
	
	public GameObject SymbolPrefab;

	public bool DebugOutput = false;
	public Vector2 Size;
	AudioClip StopSound;
	/// <summary>
	/// The running spin tween or sequence, kept so a stop or speed change can kill it; it is null
	/// once the reel has been told to stop.
	/// </summary>
	IHOTweenComponent CurrentTween;

	/// <summary>
	/// The float index of this reel, which determines what symbols are visible to the player.
	/// For instance, an index of 2.5 would show the third symbol and half of the first and second.
	/// </summary>
	float reelPosition = 0;
	
	/// <summary>
	/// Set by CompleteSpinAt and cleared by StartSpin, so a second stop request or a speed change
	/// during the landing is ignored.
	/// </summary>
	bool Completed = false;
	/// <summary>
	/// Strip index passed to the last CompleteSpinAt, moved by Shift's offset once a shift
	/// finishes.
	/// </summary>
	int CompletePosition = 0;
	
	/// <summary>
	/// An ordinary swap makes a strip index (Target) display another index's symbol (Source). It is
	/// applied when a view for Target is created, and straight away if one already exists. Sticky
	/// swaps instead pin a fixed symbol to a strip index and win over ordinary swaps.
	/// </summary>
	List<SwappedIndex> Swaps = new List<SwappedIndex>();
	List<StickySwappedIndex> StickySwaps = new List<StickySwappedIndex>();
	
	/// <summary>
	/// Background names; InitSymbol picks one at random for each view it prepares, and an empty
	/// list gives views a null background.
	/// </summary>
	public List<string> SymbolBG;
	
	void Start(){
		StopSound = Resources.Load("Audio/AdventureSlots_Reel_Stop") as AudioClip;
	}
	
	public float ReelPosition{
		get{
			return reelPosition;
		}
		set{
			if(DebugOutput){
				Debug.Log(value + " Frame Time: " + Time.frameCount);
			}
			// Wraps the value into [0, count). C# remainder keeps the dividend's sign, so
			// negatives from the downward spin tweens are lifted by adding the count.
			value %= Symbols.Count;
			while(value < 0)
				value+=Symbols.Count;
			this.reelPosition = value;
			if(DebugOutput){
				Debug.Log(reelPosition);
				Debug.Log(
"---");
			}
			
			int leading = Convert.ToInt32(Math.Floor(value));
			int trailing = leading - 1;
			
			if(trailing < 0)
				trailing += Symbols.Count;
			float leadingAmount = value - leading;
			
			EnsureExistanceOfVisibleSymbols();
			// Each view's row offset from the position is corrected for wraparound, so views past
			// the seam land beside it. Example: 20 symbols, 3 visible, position 19.5, view index
			// 0. The diff of -19.5 is below 17.5, so it becomes 0.5 and the view sits half a row
			// below the top.
			foreach(SymbolView view in symbolViews){
				float diff = view.CurrentReelIndex - reelPosition;
				if(view.CurrentReelIndex > reelPosition + VisibleSymbols + 1)
					diff -= Symbols.Count;
				if(view.CurrentReelIndex < reelPosition - 2)
					diff += Symbols.Count;
				
				// Row height is Size.y / VisibleSymbols and rows grow downward, so lowering
				// ReelPosition moves every view down.
				float yPos = - Size.y / VisibleSymbols * diff;
				view.transform.localPosition = new Vector3(0, yPos, -0.01f);
				view.CalculateClipping();
			}
			
		}
	}
	/// <summary>
	/// Keeps exactly the views for the window that starts one row above floor(ReelPosition) and
	/// spans VisibleSymbols+2 wrapped indices. For example, position 0.3 with 3 visible and 20
	/// symbols needs 19, 0, 1, 2, 3. Views leaving the window go back to the pool, and missing ones
	/// are fetched and given their strip symbol plus any swap.
	/// </summary>
	public void EnsureExistanceOfVisibleSymbols(){
		int leading = Convert.ToInt32(Math.Floor(reelPosition)) - 1;
		if(leading < 0)
				leading += Symbols.Count;
		string pos = "Pos:" + reelPosition + " Expected symbols: ";
		List<int> visibility = new List<int>();
		for(int i = leading; i < leading + VisibleSymbols + 2; i++){
			visibility.Add(i % Symbols.Count);
			
			pos += (i % Symbols.Count) + ",";
			
		}
		if(DebugOutput){
			Debug.Log(pos);
		}
		// Releases are gathered first because removing from symbolViews inside its own foreach
		// would throw.
		List<SymbolView> releases = new List<SymbolView>();
		foreach(SymbolView view in symbolViews){
			if(!visibility.Contains(view.CurrentReelIndex)){
				releases.Add(view);
			}
		}
		foreach(SymbolView view in releases){
			if(DebugOutput){
				Debug.Log("Releasing: " + view.CurrentReelIndex);
			}
			SymbolViewPool.Instance.ReleaseSymbolView(view);
			symbolViews.Remove(view);
		}
		
		foreach(int index in visibility){
			if(symbolViews.Find(s => s.CurrentReelIndex == index) == null){
				SymbolView view = SymbolViewPool.Instance.GetSymbolView(SymbolPrefab.GetComponent<SymbolView>());
				view.ArtSet = ArtSet;
				view.CurrentReelIndex = index;
				view.SetParts(Symbols[index].SubPiecePosition, Symbols[index].TotalPieces);
				view.Symbol = HideSymbolIfNecessary(Symbols[index].Symbol);
				SwappedIndex swap = Swaps.Find(s => s.Target == index);
				StickySwappedIndex stickySwap = StickySwaps.Find(s => s.Source == index);
				InitSymbol(view);
				// A sticky swap overrides an ordinary swap on the same index.
				if(stickySwap != null){
					view.SwappedSymbol = stickySwap.SwappedSymbol;
				}else if(swap != null){
					view.SetSwappedParts(Symbols[swap.Source].SubPiecePosition, Symbols[swap.Source].TotalPieces);
					view.SwappedSymbol = HideSymbolIfNecessary(Symbols[swap.Source].Symbol);
				}
				symbolViews.Add(view);
				if(DebugOutput)
					Debug.Log("Adding: " + view.CurrentReelIndex);
			}
		}
	}
	
	/// <summary>
	/// A HiddenWild is shown as a random Standard symbol from this strip, excluding the Exp,
	/// Freespin and BonusRound names, so each new view may disguise it differently.
	/// </summary>
	Symbol HideSymbolIfNecessary(Symbol symbol){
		if(symbol.Type == "HiddenWild"){
			List<WeightedSymbol> possibilities = Symbols.FindAll(s => s.Symbol.Type == "Standard" && s.Symbol.Name != "Exp" && s.Symbol.Name != "Freespin" && s.Symbol.Name != "BonusRound");
			return possibilities[UnityEngine.Random.Range(0, possibilities.Count)].Symbol;
		}
		return symbol;
	}
	
	/// <summary>
	/// Parents the view to the reel, resets its rotation, picks a background and sizes it to one
	/// row of the reel.
	/// </summary>
	public void InitSymbol(SymbolView view){
		
		view.transform.parent = transform;
		view.transform.localRotation = Quaternion.identity;
		if(SymbolBG.Count > 0){
			int SymbolBGIndex = UnityEngine.Random.Range(0, SymbolBG.Count);
			view.SymbolBGName = SymbolBG[SymbolBGIndex];
		}else{
			view.SymbolBGName = null;
			
		}
		
		view.ReelSize = Size;
		view.Size = new Vector3(Size.x, Size.y / VisibleSymbols, 0.0f);
	}
	
	#endregion
	
	#endregion
	
	/// <summary>
	/// Begins the reel's spinning animation.
	/// </summary>
	public void StartSpin(float speed)
	{
		// The sequence first scrolls one screen (VisibleSymbols rows), then drops all ordinary and
		// sticky swaps so later views show plain strip symbols. After that it loops a very long
		// relative scroll until CompleteSpinAt kills it.
		Completed = false;
		Sequence seq = new Sequence();
		seq.Append(HOTween.To(this, SpinSpeed, new TweenParms().Prop("ReelPosition", -VisibleSymbols, true).SpeedBased().Ease(EaseType.Linear)));
		seq.AppendCallback(()=>{
			ClearSwappedSymbols();
			StickySwaps.Clear();
		});
		seq.Append(HOTween.To(this, SpinSpeed, new TweenParms().Prop("ReelPosition", -Math.Pow(10, 7), true).SpeedBased().Loops(-1).Ease(EaseType.Linear)));
		
		seq.Play();
		CurrentTween = seq;
	}
	
	/// <summary>
	/// Only affects a reel that has not been told to stop. It replaces whatever tween is running,
	/// including the StartSpin sequence, with a plain looping scroll, so swaps that sequence would
	/// have cleared stay in place.
	/// </summary>
	public void ChangeReelSpeeds(float speed){
		if(!Completed){
			SpinSpeed = speed;
			if(CurrentTween != null)
				CurrentTween.Kill();
			CurrentTween = HOTween.To(this, speed, new TweenParms().Prop("ReelPosition", -Math.Pow(10, 4), true).SpeedBased().Loops(-1).Ease(EaseType.Linear));
		}
	}
	
	public void ClearSwappedSymbols(){
		foreach(SymbolView view in symbolViews){
			view.MarkSwappedSymbolForClear();
		}
		Swaps.Clear();
	}
	
	/// <summary>
	/// Keeps only swaps whose target is one of the VisibleSymbols rows counted from the rounded
	/// position, resetting the swapped image of any off-screen view whose swap is dropped.
	/// </summary>
	public void ClearNonVisibleSwappedSymbols(){
		int pos = Convert.ToInt32(Math.Round(reelPosition));
		List<int> visibleSymbolIndex = new List<int>();
		for(int i = 0; i < VisibleSymbols; i++){
			visibleSymbolIndex.Add((pos + i)% Symbols.Count);
		}
		List<SwappedIndex> clear = new List<SwappedIndex>();
		foreach(SwappedIndex swap in Swaps){
			if(!visibleSymbolIndex.Contains(swap.Target)){
				SymbolView view = symbolViews.Find(s => s.CurrentReelIndex == swap.Target);
				if(view != null){
					view.SetSwappedParts(0, 0);
					view.SwappedSymbol = null;
				}
				
				clear.Add(swap);
			}
		}
		foreach(SwappedIndex swap in clear){
			Swaps.Remove(swap);
		}
	}
	
	/// <summary>
	/// Swaps the symbol at the given reel index for the one at swapTarget. The swapped symbol will be 
	/// reloaded when the reel is spun. Normally used by feature wins and their aftershocks.
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	/// <param name='swapTarget'>
	/// Swap target.
	/// </param>
	public void SwapSymbol(int source, int swapTarget)
	{
		// Adding the count leaves a remainder above -count, so one correction maps any negative
		// index into range.
		source = (source + Symbols.Count) % Symbols.Count;
		if(source < 0)
			source += Symbols.Count;
		swapTarget = (swapTarget + Symbols.Count) % Symbols.Count;
		if(swapTarget < 0)
			swapTarget += Symbols.Count;
		SwappedIndex index = new SwappedIndex();
		index.Source = source;
		index.Target = swapTarget;
		
		Swaps.Add(index);

		// A view already showing the target updates at once; otherwise
		// EnsureExistanceOfVisibleSymbols applies the swap when that index scrolls into the
		// window.
		SymbolView overlap = symbolViews.Find(s => s.CurrentReelIndex == swapTarget);
		if(overlap != null){
			overlap.SetSwappedParts(Symbols[source].SubPiecePosition, Symbols[source].TotalPieces);
			overlap.SwappedSymbol = HideSymbolIfNecessary(Symbols[source].Symbol);
		}
	}
	
	/// <summary>
	/// Lands the reel so its rows show strip symbols from position onward. The result symbols are
	/// swapped onto indices one screen earlier on the strip than the current rounded position, and
	/// the reel scrolls to them. Example without fillers: position 7, ReelPosition 12.3, 3 rows.
	/// reelPos is 9, sources 7, 8 and 9 go to targets 9, 10 and 11, and the tween moves by -3.3 so
	/// the reel stops at 9.
	/// </summary>
	public void CompleteSpinAt(int position, bool immediate, List<int> anticipationSymbols){
		if(!Completed){
			CompletePosition = position;
			Completed = true;
			if(CurrentTween != null){
				CurrentTween.Pause();
				CurrentTween.Kill();
			}
			CurrentTween = null;
			// The stop lands one screen below the rounded position, so the target symbols come in
			// from above.
			float reelPos = (float)Math.Round(reelPosition) - VisibleSymbols;
			
			AudioClip sound = StopSound;
			ClearSwappedSymbols();
			int leadFiller = 0;
			int trailFiller = 0;
			
			int beginFiller = 0;
			int endFiller = 0;
			
			// With AvoidEdgeWilds, each loop extends an offset while the next symbol outward is
			// wild. leadFiller steps back from position, trailFiller steps forward past position's
			// last row, and beginFiller and endFiller step back from the current rounded position.
			if(AvoidEdgeWilds){
				bool done = false;
				while(!done){
					if(Symbols[PosAt(position + leadFiller - 1)].Symbol.IsWild())
						leadFiller--;
					else
						done = true;
				}
				
				done = false;
				while(!done){
					if(Symbols[PosAt(position + VisibleSymbols - 1 + trailFiller + 1)].Symbol.IsWild())
						trailFiller++;
					else
						done = true;
				}
				
				done = false;
				while(!done){
					if(Symbols[PosAt(Convert.ToInt32(Math.Round(reelPosition) - trailFiller + beginFiller - 1))].Symbol.IsWild())
						beginFiller--;
					else
						done = true;
				}
				
				done = false;
				while(!done){
					if(Symbols[PosAt(Convert.ToInt32(Math.Round(reelPosition) - VisibleSymbols - trailFiller + leadFiller + beginFiller + endFiller - 1))].Symbol.IsWild())
						endFiller--;
					else
						done = true;
				}
				
				// The endFiller run is folded into leadFiller, which widens both the swapped range
				// and the start of the loop below.
				leadFiller += endFiller;
			}
			
			// Copies result symbols one by one onto the indices the reel will land on, starting
			// earlier by any filler so neighbouring wilds are carried along.
			int i = leadFiller - trailFiller;
			int count = 0;
			while(i < VisibleSymbols){
				SwapSymbol(PosAt(position + leadFiller + count), PosAt(Convert.ToInt32(reelPos) + i + beginFiller));
				
				// Only rows inside the shown window choose the landing sound, and the last of them
				// with a HitSound wins.
				if(i >= -trailFiller && i < VisibleSymbols - trailFiller)
				{
					string hit = Symbols[PosAt(position + i + trailFiller)].Symbol.HitSound;
					if(!string.IsNullOrEmpty(hit)){
						sound = Resources.Load("Audio/" + hit) as AudioClip;
					}
				}
				i++;
				count++;
			}
			
			// Scrolls by the distance to the landing index, adjusted by the fillers, at SpinSpeed.
			// On arrival it plays the hit sound only when anticipation offsets were given and
			// animates those offsets. It then dips half a row and back over 0.2 s each before
			// raising OnSpinCompleted.
			HOTween.To(this, SpinSpeed, new TweenParms().Prop("ReelPosition", reelPos - reelPosition - trailFiller + beginFiller, true).SpeedBased()
				.OnComplete(()=>{
					if(anticipationSymbols.Count > 0){
						SlotsAudioManager.Instance.Play(sound, 0.5f);
					}else{
						SlotsAudioManager.Instance.Play(StopSound, 0.5f);
					}
					DisplayAnticipatingSymbols(position, anticipationSymbols);
					HOTween.To(this, .2f, new TweenParms()
						.Prop("ReelPosition", -0.5f, true)
						.Ease(EaseType.EaseOutQuad)
						.OnComplete(()=>{
							HOTween.To(this, .2f, new TweenParms().Prop("ReelPosition", 0.5f, true)
								.Ease(EaseType.EaseInQuad)
								.OnComplete(SpinComplete));
						}));
				}));
		}
	}
	public void SpinComplete(){
		if(OnSpinCompleted != null)
			OnSpinCompleted(this, EventArgs.Empty);
	}
	
	
	public void Bounce(){
	}
	
	/// <summary>
	/// Gets or sets the list of symbols that make up this reel
	/// </summary>
	/// <value>
	/// The symbols.
	/// </value>
	List<WeightedSymbol> symbols;
	/// <summary>
	/// Assigning a strip starts fresh view lists, fills the window and positions the reel at 0;
	/// both steps size the window from VisibleSymbols.
	/// </summary>
	public List<WeightedSymbol> Symbols {
		get {
			return this.symbols;
		}
		set {
			this.symbols = value;
			symbolViews = new List<SymbolView>();
			stickySymbolViews = new List<SymbolView>();
			EnsureExistanceOfVisibleSymbols();
			ReelPosition = 0;
		}
	}
	
	/// <summary>
	/// Wraps any i down to -10 times the count into range; for example, with 20 symbols PosAt(-1)
	/// is 199 % 20 = 19.
	/// </summary>
	public int PosAt(int i){
		return (Symbols.Count * 10 + i) % Symbols.Count;
	}

	/// <summary>
	/// The list of views that makes up this reel's contents
	/// </summary>
	List<SymbolView> symbolViews;
	
	List<SymbolView> stickySymbolViews;

	public tk2dSpriteCollectionData ArtSet;
	public GameObject StickyEffect;
	public SwapAnimationDoober SwapAnimationDoober;
	public bool AvoidEdgeWilds;
	public GameObject SyncHiddenPrefab;
	
	/// <summary>
	/// Returns the view on screen row i counted from the rounded position, preferring a sticky view
	/// stuck to that row; returns null if no view holds the index.
	/// </summary>
	public SymbolView GetSymbolAtRelative(int i){
		int target = ((int)Math.Round(reelPosition) + Symbols.Count + i) % Symbols.Count;
		
		SymbolView ret = symbolViews.Find(s => s.CurrentReelIndex == target);
		SymbolView sticky = stickySymbolViews.Find(s => s.CurrentStickyPos == i);
		if(sticky != null)
			return sticky;
		
		return ret;
	}
	
	/// <summary>
	/// A null mask dims every visible row. Otherwise, a masked row whose symbol uses the reel match
	/// animation makes every row showing an equal symbol match too, and the last such row decides
	/// which symbol that is.
	/// </summary>
	public void FocusSymbolsInMask(List<bool> mask, tk2dSpriteAnimation animationLibrary, FocusLevel focusLevel, int offset = 0){
		
		if(mask == null)
		{
			for(int i = 0; i < VisibleSymbols; i++){
				SymbolView symbol = GetSymbolAtRelative(i);
				symbol.ShowNotMatch(true);
			}
			return;
		}
		Symbol reelAnimSym = null;
		for(int i = 0; i < mask.Count; i++){
			SymbolView sym = GetSymbolAtRelative(i);
			if(mask[i] && sym.SwappedSymbol.MatchAnimationType == "reel"){
				reelAnimSym = sym.SwappedSymbol;
			}
		}
		for(int i = 0; i < mask.Count; i++){
			SymbolView symbol = GetSymbolAtRelative(i);
			
			if(mask[i] || reelAnimSym == symbol.SwappedSymbol){
				symbol.ShowMatch(animationLibrary, focusLevel, offset);
				
			}else{
				symbol.ShowNotMatch(true);
			}
			
			
		}
	}
	public void FocusSymbolsOfName(string name, FocusLevel focusLevel){
		for(int i = 0; i < VisibleSymbols; i++){
			SymbolView symbol = GetSymbolAtRelative(i);
			if(symbol.SwappedSymbol != null && symbol.SwappedSymbol.Name == name)
				symbol.ShowMatch(null, focusLevel, 0);
			else
				symbol.ShowNotMatch(true);
		}
	}
	
	public void DimEverything(){
		for(int i = 0; i < VisibleSymbols; i++){
			SymbolView symbol = GetSymbolAtRelative(i);
			symbol.ShowNotMatch(false);
		}
	}
	
	public void BonusAnimateSymbols(Symbol symbol, tk2dSpriteAnimation animationLibrary){
		for(int i = 0; i < VisibleSymbols; i++){
			SymbolView view = GetSymbolAtRelative(i);
			if(view.SwappedSymbol != null && view.SwappedSymbol.Name == symbol.Name){
				view.DisplaySymbolEffect("spin", 1);
			}else{
				view.ShowNotMatch(false);
			}
		}
	}
	
	public void DisplayAnticipatingSymbols(int stopPos, List<int> antSymbols){
		foreach(int next in antSymbols){
			int reelIndex = stopPos + next;
				reelIndex %= Symbols.Count;
			// Looks up where CompleteSpinAt copied the result symbol, so this must run before the
			// swaps are cleared. The first offset without a swap or view ends the whole pass.
			SwappedIndex index = Swaps.Find(s => s.Source == reelIndex);
			if(index == null)
				return;
			int target = index.Target;
			SymbolView symbol = symbolViews.Find(s => s.CurrentReelIndex == target);
			if(symbol == null)
				return;
			symbol.AnticipationAnimate();
		}
	}
	
	public void StopAllSymbolAnimations(){
		for(int i = 0; i < symbolViews.Count; i++){
			symbolViews[i].StopSymbolEffect("something");
		}
		foreach(SymbolView view in stickySymbolViews){
			view.StopSymbolEffect("something");
		}
	}
	
	public void WipeStickySymbols(){
		foreach(SymbolView view in stickySymbolViews){
			SymbolViewPool.Instance.ReleaseSymbolView(view);
		}
		stickySymbolViews.Clear();
		StickySwaps.Clear();
		// Self-assignment re-runs the setter, so the window is refilled and laid out without the
		// removed sticky views.
		ReelPosition = ReelPosition;
		
	}
	
	/// <summary>
	/// Makes the sticky views match the buffs by row. Rows missing from the list lose their view,
	/// unchanged rows are skipped, and new or changed rows get a fresh view at z -0.22 that hides
	/// the reel symbol beneath it. After delay, that view tilts and pulls out to -300 on z, then
	/// drops back, spawns StickyEffect, plays a sound and shows the covered symbol again.
	/// </summary>
	public void StickySymbols(List<StickySymbolBuff> symbols, float delay){
		
		List<SymbolView> removal = new List<SymbolView>();
		foreach(SymbolView currentSticky in stickySymbolViews){
			if(symbols.Find(s => s.Y == currentSticky.CurrentStickyPos) == null)
			{
				removal.Add(currentSticky);
			}	
		}
		
		foreach(StickySymbolBuff buff in symbols){
			SymbolView current = stickySymbolViews.Find(s => s.CurrentStickyPos == buff.Y);
			if(current != null && current.Symbol == buff.StuckSymbol){
				continue;
			}
			if(current != null)
				removal.Add(current);
			SymbolView overlappingView = GetSymbolAtRelative(buff.Y);
			SymbolView view = SymbolViewPool.Instance.GetSymbolView(SymbolPrefab.GetComponent<SymbolView>());
			view.ArtSet = ArtSet;
			view.CurrentStickyPos = buff.Y;
		
			view.Symbol = buff.StuckSymbol;
			view.SwappedSymbol = buff.StuckSymbol;
			InitSymbol(view);
			
			stickySymbolViews.Add(view);
			float yPos = - Size.y / VisibleSymbols * buff.Y;
			view.transform.localPosition = new Vector3(0, yPos, -0.22f);
			view.CalculateClipping();
			overlappingView.SymbolImage.SetActive(false);
			
			HOTween.To(view.transform, 0.4f, new TweenParms().Prop("localRotation", Quaternion.Euler(0, UnityEngine.Random.RandomRange(10f, 30f), 0), true).Delay(delay).OnComplete(()=>{
				HOTween.To(view.transform, 0.55f - delay, new TweenParms().Prop("localRotation", Quaternion.identity, false));
			}));
			HOTween.To(view.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, 0, -300), true).Delay(delay).Ease(EaseType.EaseOutQuad).OnComplete(()=>{
				HOTween.To(view.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(0, yPos, -0.22f), false).Delay(0.25f - delay).Ease(EaseType.EaseInExpo).OnComplete(()=>{
					Instantiate(StickyEffect, view.transform.position + new Vector3(view.Size.x / 2, -view.Size.y / 2, 0.2f), Quaternion.identity);
					
					SlotsAudioManager.Instance.Play(Resources.Load("Audio/AdventureSlots_BonusSymbolHit") as AudioClip, 1.0f);
					overlappingView.SymbolImage.SetActive(true);
				}));
			}));
		}
		
		// Removal happens after both loops so stickySymbolViews is not changed while being
		// enumerated.
		foreach(SymbolView removed in removal){
			SymbolViewPool.Instance.ReleaseSymbolView(removed);
			stickySymbolViews.Remove(removed);
		}
	}
	
	
	/// <summary>
	/// Each buff is expected to be a MeltingStickySymbolBuff, and meltingStates is indexed by
	/// TurnsRemaining. Animations play at the end of a spin on the first turn and mid-spin on later
	/// turns. The ice sound plays once if any view flashed.
	/// </summary>
	public void MeltingStickySymbols(List<StickySymbolBuff> symbols, float delay, List<Symbol> meltingStates, bool endOfSpin){
		bool played = false;
		foreach(StickySymbolBuff other in symbols){
			MeltingStickySymbolBuff buff = other as MeltingStickySymbolBuff;
			bool playingAnimation = ((endOfSpin && buff.TurnsRemaining == buff.TotalTurns - 1) || (!endOfSpin && buff.TurnsRemaining != buff.TotalTurns - 1));
			SymbolView existing = stickySymbolViews.Find(s => s.CurrentStickyPos == buff.Y);
			
			if(existing != null && existing.Symbol == buff.StuckSymbol){
				// When fully melted, the sticky view is destroyed and the melted state is written
				// onto the reel view and into StickySwaps. That keeps it across view recreation
				// until the next spin clears the sticky swaps.
				if(endOfSpin && buff.TurnsRemaining == 0){
					stickySymbolViews.Remove(existing);
					UnityEngine.Object.Destroy(existing.gameObject);
					SymbolView overlapping = GetSymbolAtRelative(buff.Y);
					StickySwappedIndex index = new StickySwappedIndex();
					index.Source = overlapping.CurrentReelIndex;
					index.SwappedSymbol = meltingStates[buff.TurnsRemaining];
					StickySwaps.Add(index);
					overlapping.Symbol = meltingStates[buff.TurnsRemaining];
					overlapping.SwappedSymbol = meltingStates[buff.TurnsRemaining];
				}
				else if(playingAnimation)
				{
					played = true;
					existing.FlashAction(()=>{
						existing.SwappedSymbol = meltingStates[buff.TurnsRemaining];
					});
				}
			}else{
				// Without a matching sticky view, one is created only at the end of a spin. It is
				// placed as in StickySymbols but flashes straight to the melting state.
				if(endOfSpin){
	
					SymbolView overlappingView = GetSymbolAtRelative(buff.Y);
					SymbolView view = SymbolViewPool.Instance.GetSymbolView(SymbolPrefab.GetComponent<SymbolView>());
					view.ArtSet = ArtSet;
					view.CurrentStickyPos = buff.Y;
				
					view.Symbol = buff.StuckSymbol;
					view.SwappedSymbol = buff.StuckSymbol;
					InitSymbol(view);
					
					stickySymbolViews.Add(view);
					float yPos = - Size.y / VisibleSymbols * buff.Y;
					view.transform.localPosition = new Vector3(0, yPos, -0.22f);
					view.CalculateClipping();
					overlappingView.SymbolImage.SetActive(false);
					overlappingView.ShouldShowText = false;
					played = true;
					
					view.FlashAction(()=>{
							view.SwappedSymbol = meltingStates[buff.TurnsRemaining];
					});
				}
			}
		}
		if(played){
			SlotsAudioManager.Instance.Play(Resources.Load("Audio/IceNoise") as AudioClip, 1.0f);
		}
	}
	
	/// <summary>
	/// Reveals each buff's symbol on the reel view of its row, with a SyncHiddenPrefab instance
	/// just in front of it. It also records a sticky swap so the symbol persists across redraws.
	/// </summary>
	public void ShowSyncHiddenSymbols(List<StickySymbolBuff> symbols, float delay){
		foreach(StickySymbolBuff other in symbols){
			SyncHiddenSymbolBuff buff = other as SyncHiddenSymbolBuff;
			
			SymbolView overlappingView = GetSymbolAtRelative(other.Y);
			Vector3 pos = overlappingView.transform.localPosition;
			pos.z -= 0.2f;
			GameObject syncHidden = Instantiate(SyncHiddenPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			syncHidden.transform.parent = this.transform;
			syncHidden.transform.localPosition = pos;
			overlappingView.Symbol = buff.StuckSymbol;
			overlappingView.SwappedSymbol = buff.StuckSymbol;
			StickySwappedIndex index = new StickySwappedIndex();
			index.Source = overlappingView.CurrentReelIndex;
			index.SwappedSymbol = buff.StuckSymbol;
			StickySwaps.Add(index);
		}
	}
	
	/// <summary>
	/// Number of rows shown at once; layout divides the reel height by it and the view window is
	/// sized from it.
	/// </summary>
	public int VisibleSymbols {
		get;
		set;
	}
	
	/// <summary>
	/// The view is looked up now. After delay, a doober flies to the cell centre (position plus
	/// half width, minus half height), and 1.5 s later the view shows target and flashes.
	/// </summary>
	public void PlaySwapAnimation(int y, Symbol target, string animation, float delay){
		SymbolView symbol = GetSymbolAtRelative(y);
		Sequence seq = new Sequence();
		seq.AppendInterval(delay);
		seq.AppendCallback(()=>{
			SwapAnimationDoober doober = Instantiate(this.SwapAnimationDoober) as SwapAnimationDoober;
			doober.SetTarget(symbol.transform.position + new Vector3(symbol.Size.x/2, -symbol.Size.y/2, 0));
		});
		seq.AppendInterval(1.5f);
		seq.AppendCallback(()=>{
			symbol.SwappedSymbol = target;
			symbol.Flash();
		});
		seq.Play();
	}
	
	private void OnDestroy(){
		
	}
	
	/// <summary>
	/// Moves the reel |i| rows one at a time. Each step is a 0.2 s pause, an optional sound, a 0.6
	/// s move of one row and another 0.2 s pause, so i = -2 takes about 2 s. CompletePosition grows
	/// by i only after the last step.
	/// </summary>
	public void Shift(int i, bool audio){
		int curr = Convert.ToInt32(Math.Round(ReelPosition));
		int dir = 1;
		if(i < 0)
			dir = -1;
		int strength = Math.Abs(i);
		Sequence seq = new Sequence();
		for(int j = 0; j < strength; j++){
			seq.AppendInterval(0.2f);
			if(audio)
				seq.AppendCallback(()=>{
					SlotsAudioManager.Instance.Play(Resources.Load("Audio/FarEast/AdventureSlots_FarEast_ShiftingWilds") as AudioClip);
				});
			seq.Append(HOTween.To(this, 0.6f, new TweenParms().Prop("ReelPosition", dir, true)));
			
			seq.AppendInterval(0.2f);
		}
		
		seq.AppendCallback(()=>{
			CompletePosition += i;
		});
		seq.Play();
	}
}

/// <summary>
/// Ordinary swap: Source is the strip index whose symbol is shown, and Target is the strip index
/// whose view shows it.
/// </summary>
public class SwappedIndex{
	public int Source;
	public int Target;
}

/// <summary>
/// Sticky swap: Source is the strip index of the view that keeps SwappedSymbol.
/// </summary>
public class StickySwappedIndex{
	public int Source;
	public Symbol SwappedSymbol;
}
