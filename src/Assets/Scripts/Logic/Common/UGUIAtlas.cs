/*
 * Builds a blank sprite with a centre pivot from a new 2x2 texture, named as requested, for any
 * atlas type.
 */
using UnityEngine;

/// <summary>
/// UGUI 图集: 美术资源不在这里, 返回带名字的空白精灵
/// </summary>
public static class UGUIAtlas
{
	public enum AtlasType
	{
		Game,
	}

	public static Sprite GetSprite(AtlasType type, string name)
	{
		Texture2D texture = new Texture2D(2, 2) { name = name };
		Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
		sprite.name = name;
		return sprite;
	}
}
