// Stands in for NGUI's UIAtlas: a list of named sprites, or a replacement atlas that stands for it.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (replacement != null) return replacement.GetSprite(name);
		return spriteList.Find(sprite => sprite.name == name);
	}
}
