using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that keeps the symbol views reels let go of, so scrolling reuses them
/// instead of making new ones. Views are kept per prefab; views destroyed meanwhile (a new scene)
/// are not handed out.
/// </summary>
public class SymbolViewPool
{
	private static SymbolViewPool instance;
	
	/// <summary>The views out of use, by the prefab they were made from.</summary>
	Dictionary<SymbolView, List<SymbolView>> released = new Dictionary<SymbolView, List<SymbolView>>();
	/// <summary>The prefab each view of the pool was made from.</summary>
	Dictionary<SymbolView, SymbolView> prefabs = new Dictionary<SymbolView, SymbolView>();
	
	public static SymbolViewPool Instance{
		get{
			if(instance == null)
				instance = new SymbolViewPool();
			return instance;
		}
	}
	
	/// <summary>
	/// A released view of the prefab, or else a new copy of it; either way active and clean (see
	/// SymbolView.ResetView).
	/// </summary>
	public SymbolView GetSymbolView(SymbolView prefab){
		SymbolView view = null;
		List<SymbolView> free;
		if(released.TryGetValue(prefab, out free)){
			free.RemoveAll(v => v == null);
			if(free.Count > 0){
				view = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
			}
		}
		if(view == null){
			view = (SymbolView)UnityEngine.Object.Instantiate(prefab);
			prefabs[view] = prefab;
		}
		view.gameObject.SetActive(true);
		view.ResetView();
		return view;
	}
	
	/// <summary>
	/// Takes the view out of use: it goes inactive until handed out again. A view the pool did not
	/// make is only made inactive.
	/// </summary>
	public void ReleaseSymbolView(SymbolView view){
		if(view == null)
			return;
		view.gameObject.SetActive(false);
		SymbolView prefab;
		if(!prefabs.TryGetValue(view, out prefab))
			return;
		List<SymbolView> free;
		if(!released.TryGetValue(prefab, out free)){
			free = new List<SymbolView>();
			released[prefab] = free;
		}
		if(!free.Contains(view))
			free.Add(view);
	}
}
