/*
 * Tracks sound state without audio. Effects go into a set of playing names. Background music keeps
 * a requested name and a playing name, and mute clears the playing name. Each change is logged.
 * All static calls share one instance, created lazily on a hidden, inactive object. OnDestroy
 * clears the static reference so the next call makes a new instance. Effects are skipped while
 * Common.IsHaveSoundEffect is off.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 2D 声音: 音效与背景音乐. 声音名为 "组:名" 如 "SFX:win", "BGM:bg".
/// 没有音频资源, 播放的内容记在日志里: "[Sound] play SFX:win", "[Sound] stop SFX:extend",
/// "[Sound] background BGM:bg" (背景音乐换曲时一次, 静音时不播), "[Sound] stop all".
/// 播放状态挂在场景里一个隐藏且未激活的物体上 (不进界面树), 场景清空时随之清空.
/// </summary>
public class WJSound2D : MonoBehaviour
{
	const string PREFS_MUTE_BACKGROUND = "WJSound2D_MuteBackground";

	static WJSound2D sInstance;

	// 正在播放的音效
	HashSet<string> mPlayingEffects = new HashSet<string>();
	// 请求的背景音乐
	string mBackground = string.Empty;
	// 实际在播的背景音乐 (静音时为空)
	string mPlayingBackground = string.Empty;

	static WJSound2D Instance
	{
		get
		{
			if (sInstance == null)
			{
				GameObject go = new GameObject("_WJSound2D");
				go.hideFlags = HideFlags.HideInHierarchy;
				go.SetActive(false);
				sInstance = go.AddComponent<WJSound2D>();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// 背景音乐静音 (存于 PlayerPrefs, 默认不静音)
	/// </summary>
	public static bool MuteBackground
	{
		get
		{
			return PlayerPrefs.GetInt(PREFS_MUTE_BACKGROUND, 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(PREFS_MUTE_BACKGROUND, value ? 1 : 0);
			PlayerPrefs.Save();
			// Only an existing instance is refreshed; with none, the new value is read at the next
			// PlayBackground.
			if (sInstance != null)
				sInstance.RefreshBackground();
		}
	}

	public static void PlayEffect(string sound)
	{
		if (!Common.IsHaveSoundEffect || string.IsNullOrEmpty(sound))
			return;
		Instance.mPlayingEffects.Add(sound);
		Debug.Log("[Sound] play " + sound);
	}

	public static void StopEffect(string sound)
	{
		// Stopping a sound that is not in the playing set logs nothing.
		if (sInstance == null || !sInstance.mPlayingEffects.Remove(sound))
			return;
		Debug.Log("[Sound] stop " + sound);
	}

	public static void StopAllEffect()
	{
		if (sInstance != null)
			sInstance.mPlayingEffects.Clear();
		Debug.Log("[Sound] stop all");
	}

	public static void PlayBackground(string sound)
	{
		if (string.IsNullOrEmpty(sound))
			return;
		Instance.mBackground = sound;
		Instance.RefreshBackground();
	}

	void RefreshBackground()
	{
		if (MuteBackground)
		{
			mPlayingBackground = string.Empty;
			return;
		}
		// Example: requesting BGM:bg twice logs once. Muting clears the playing name, so the next
		// refresh after unmuting logs it again.
		if (mPlayingBackground == mBackground || mBackground == string.Empty)
			return;
		mPlayingBackground = mBackground;
		Debug.Log("[Sound] background " + mPlayingBackground);
	}

	void OnDestroy()
	{
		if (sInstance == this)
			sInstance = null;
	}
}
