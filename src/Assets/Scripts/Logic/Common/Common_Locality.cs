/*
 * Returns a blank 2x2 texture carrying the requested name, for both ordinary and jigsaw images.
 */
using UnityEngine;

/// <summary>
/// 本地图片资源: 美术资源不在这里, 返回带名字的空白图
/// </summary>
public static class Common_Locality
{
	public static Texture2D GetTexture(string name)
	{
		return new Texture2D(2, 2) { name = name };
	}

	public static Texture2D GetJigaswTexture(string name)
	{
		return new Texture2D(2, 2) { name = name };
	}
}
