using UnityEngine;
using System;

/// <summary>
/// One avatar of an atlas in My account; the chosen one is marked.
/// </summary>
public class AvatarScrollEntry : MonoBehaviour {

	public event Action<string, UIAtlas> onClick = delegate(string sprite, UIAtlas atlas) {
	};

	public UISprite spriteAvatar;
	public GameObject selectedGO;

	public UIAtlas AtlasAvatar {
		get { return spriteAvatar.atlas; }
		set { spriteAvatar.atlas = value; }
	}

	public string SpriteAvatar {
		get { return spriteAvatar.spriteName; }
		set { spriteAvatar.spriteName = value; }
	}

	public void AvatarSelected(string spriteName) {
		selectedGO.SetActive(spriteName == SpriteAvatar);
	}

	public void OnClick() {
		onClick(SpriteAvatar, AtlasAvatar);
	}
}
