// Stand-in for NGUI's widgets: each holds the values the scripts set (text, sprite, texture, colour,
// slider and input values). Laying out and drawing are the renderer's and not rebuilt.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
}

/// <summary>
/// Lays its children out in rows; the stand-in keeps the list of children it arranges.
/// </summary>
public class UIGrid : MonoBehaviour
{
	private readonly List<Transform> removed = new List<Transform>();

	public void Reposition()
	{
	}

	/// <summary>
	/// The children under the grid, less those taken out with RemoveChild.
	/// </summary>
	public BetterList<Transform> GetChildList()
	{
		BetterList<Transform> list = new BetterList<Transform>();
		foreach (Transform child in transform) {
			if (!removed.Contains(child)) {
				list.Add(child);
			}
		}
		return list;
	}

	public bool RemoveChild(Transform t)
	{
		if (removed.Contains(t)) {
			return false;
		}
		removed.Add(t);
		return true;
	}
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}

	public void UpdatePosition()
	{
	}
}

/// <summary>
/// A sprite sheet: its name and the names of its sprites (loaded from Resources).
/// </summary>
public class UIAtlas : MonoBehaviour
{
	public List<string> spriteList = new List<string>();

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		foreach (string sprite in spriteList) {
			list.Add(sprite);
		}
		return list;
	}
}
