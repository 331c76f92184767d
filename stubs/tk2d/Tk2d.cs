// Stand-in for the engine's 2D toolkit (tk2d): the UI items, sprites, text meshes and camera the
// game's scripts use. Nothing is drawn; each component holds what the game set, for the host to see.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;

	/// <summary>The host clicks the item, as a player would tap it; a hidden item can't be tapped.</summary>
	public void Click()
	{
		if (gameObject.activeInHierarchy && OnClick != null)
			OnClick();
	}
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}

public class tk2dSpriteAnimation : MonoBehaviour
{
}

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData Collection;
	public string spriteName;
	public Color color = Color.white;

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return new tk2dSpriteDefinition { name = spriteName }; }
	}

	public void SetSprite(string name)
	{
		spriteName = name;
	}

	public void SetSprite(tk2dSpriteCollectionData collection, string name)
	{
		Collection = collection;
		spriteName = name;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text;
	public Color color = Color.white;

	/// <summary>Builds the mesh from text and color in the toolkit; nothing to build here.</summary>
	public void Commit()
	{
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public event Action<int> OnPageLanded;

	/// <summary>The host scrolls the area until it rests on a page, as a player's swipe would.</summary>
	public void LandOnPage(int page)
	{
		if (OnPageLanded != null)
			OnPageLanded(page);
	}
}

public class tk2dCamera : MonoBehaviour
{
	public static tk2dCamera Instance;

	void Awake()
	{
		Instance = this;
	}
}
