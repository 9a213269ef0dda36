using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公司通用工具类: 查找子节点, 加载预制体, 广告, 激励视频, 内购, 原生调用
/// </summary>
public static class WJUtils
{
	public delegate void EventGetFreeRewardVideoClose(string getFreeLockKey, int rewarded);
	public delegate void EventIapCallback(int callbackTag, string callbackValue);

	// 内购恢复成功时回调的值 (Store 以 "R" 判断)
	const string RESTORE_SUCCESS = "R";

	const string PREFS_ADS_REMOVED = "WJUtils_AdsRemoved";

	// 激励视频关闭时, 每个 key 最近一次是否得到奖励
	static Dictionary<string, bool> msGetFreeUnlocked = new Dictionary<string, bool>();

	public static event EventGetFreeRewardVideoClose OnGetFreeRewardVideoClose;

	#region 查找

	/// <summary>
	/// 名为 name 的子孙节点 (FindGameObjectByName) 上的 T; 没有则返回 null
	/// </summary>
	public static T FindComponent<T>(this GameObject go, string name) where T : Component
	{
		GameObject found = FindGameObjectByName(go, name);
		return found == null ? null : found.GetComponent<T>();
	}

	/// <summary>
	/// 在 go 的所有子孙节点(包括未激活的, 不含自身)中深度优先查找名为 name 的节点; 没有则返回 null
	/// </summary>
	public static GameObject FindGameObjectByName(GameObject go, string name)
	{
		if (go == null)
			return null;
		Transform tran = FindChildIn(go.transform, name);
		return tran == null ? null : tran.gameObject;
	}

	/// <summary>
	/// 同 FindGameObjectByName: 查找全部子孙节点(包括未激活的)
	/// </summary>
	public static GameObject FindGameObjectByNameInAllChildren(GameObject go, string name)
	{
		return FindGameObjectByName(go, name);
	}

	static Transform FindChildIn(Transform tran, string name)
	{
		for (int i = 0; i < tran.childCount; i++)
		{
			Transform child = tran.GetChild(i);
			if (child.name == name)
				return child;
			Transform found = FindChildIn(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	#endregion

	/// <summary>
	/// 从 Resources 加载预制体并实例化到 parent 下 (localScale 为 1, localPosition 为 0, 名字不带 "(Clone)")
	/// </summary>
	public static GameObject InstantiatePrefab(string path, GameObject parent)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null)
		{
			Debug.LogError("WJUtils.InstantiatePrefab: no prefab at Resources/" + path);
			return null;
		}
		GameObject go = parent == null
			? UnityEngine.Object.Instantiate(prefab)
			: UnityEngine.Object.Instantiate(prefab, parent.transform, false);
		go.name = prefab.name;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>
	/// 两个向量在水平面(XZ)上的夹角, 带符号, 单位度: 由 a 转向 b, 顺时针(俯视)为正
	/// </summary>
	public static float CalcIncludedAngle(Vector3 a, Vector3 b)
	{
		double cross = a.z * b.x - a.x * b.z;
		double dot = a.x * b.x + a.z * b.z;
		return (float)(Math.Atan2(cross, dot) * 180.0 / Math.PI);
	}

	/// <summary>
	/// 调用原生功能 (16: 返回键)
	/// </summary>
	public static void CallAction_Void(int action, string arg)
	{
		Services.Native.CallAction(action, arg);
	}

	#region 广告

	public static bool IsAdsVisible()
	{
		return Services.Ads.BannerVisible;
	}

	public static void HideAds()
	{
		Services.Ads.HideBanner();
	}

	/// <summary>
	/// 记录去广告 (存于 PlayerPrefs)
	/// </summary>
	public static void SetAdsRemoved(bool removed)
	{
		PlayerPrefs.SetInt(PREFS_ADS_REMOVED, removed ? 1 : 0);
		PlayerPrefs.Save();
		Services.Ads.Removed = removed;
	}

	/// <summary>
	/// 是否记录过去广告 (Common.IsAdsRemoved 用)
	/// </summary>
	internal static bool IsAdsRemovedSaved()
	{
		return PlayerPrefs.GetInt(PREFS_ADS_REMOVED, 0) == 1;
	}

	#endregion

	#region 激励视频

	public static bool IsGetFreeRewardVideoReady()
	{
		return Services.Ads.RewardVideoReady;
	}

	/// <summary>
	/// 播放激励视频; 关闭时发出 OnGetFreeRewardVideoClose(key, 1 得到奖励 / 0 没有).
	/// unlockOnReward 为 true 时, 得到奖励即解锁该 key (IsGetFreeUnlocked)
	/// </summary>
	public static void PlayGetFreeRewardVideo(string getFreeLockKey, bool unlockOnReward)
	{
		Services.Ads.PlayRewardVideo(getFreeLockKey, (key, rewarded) =>
		{
			msGetFreeUnlocked[key] = unlockOnReward && rewarded;
			if (OnGetFreeRewardVideoClose != null)
				OnGetFreeRewardVideoClose(key, rewarded ? 1 : 0);
		});
	}

	/// <summary>
	/// 该 key 最近一次激励视频是否看完并得到奖励
	/// </summary>
	public static bool IsGetFreeUnlocked(string getFreeLockKey)
	{
		bool unlocked;
		return msGetFreeUnlocked.TryGetValue(getFreeLockKey, out unlocked) && unlocked;
	}

	#endregion

	#region 内购

	/// <summary>
	/// 购买 iapId; 只在购买成功时回调 callback(tag, iapId)
	/// </summary>
	public static void InAppPurchase(int tag, string iapId, EventIapCallback callback)
	{
		Services.Billing.Purchase(iapId, purchasedId =>
		{
			if (callback != null)
				callback(tag, purchasedId);
		});
	}

	/// <summary>
	/// 恢复购买; 每恢复一个商品回调一次 callback(tag, "R"), 没有可恢复的则不回调
	/// </summary>
	public static void InAppRestore(int tag, EventIapCallback callback)
	{
		Services.Billing.Restore(restoredId =>
		{
			if (callback != null)
				callback(tag, RESTORE_SUCCESS);
		});
	}

	#endregion
}
