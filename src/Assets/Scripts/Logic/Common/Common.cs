using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏通用接口: 文字, 界面实例化, 声音, 广告, 内购状态与价格
/// </summary>
public static class Common
{
	public enum AdsPosition
	{
		Bottom,
	}

	const string PREFS_SOUND_EFFECT = "Common_IsHaveSoundEffect";

	static AdsPosition msLastAdsPosition = AdsPosition.Bottom;

	#region 文字

	/// <summary>
	/// 字符串表中的文字; 表中没有时返回 key 本身
	/// </summary>
	public static string GetString(string key)
	{
		StringsTemplate temp = StringsTemplate.Tem(key);
		return temp == null ? key : temp.text;
	}

	/// <summary>
	/// 把 go 下名为 childName 的 Text 设为 string.Format(GetString(key), args)
	/// </summary>
	public static void SetString(GameObject go, string childName, string key, params object[] args)
	{
		Text text = WJUtils.FindComponent<Text>(go, childName);
		if (text == null)
		{
			Debug.LogWarning("Common.SetString: no Text '" + childName + "' under " + (go == null ? "null" : go.name));
			return;
		}
		string format = GetString(key);
		text.text = (args == null || args.Length == 0) ? format : string.Format(format, args);
	}

	#endregion

	/// <summary>
	/// 从 Resources 加载界面并实例化到 parent 下 (localScale 为 1, localPosition 为 0, 名字不带 "(Clone)")
	/// </summary>
	public static GameObject InstantiateDump(string path, GameObject parent)
	{
		return WJUtils.InstantiatePrefab(path, parent);
	}

	#region 声音

	/// <summary>
	/// 音效开关 (存于 PlayerPrefs, 默认开)
	/// </summary>
	public static bool IsHaveSoundEffect
	{
		get
		{
			return PlayerPrefs.GetInt(PREFS_SOUND_EFFECT, 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(PREFS_SOUND_EFFECT, value ? 1 : 0);
			PlayerPrefs.Save();
			if (!value)
				WJSound2D.StopAllEffect();
		}
	}

	/// <summary>
	/// 播放音效, 名字为 "组:名" 如 "SFX:win"
	/// </summary>
	public static void PlaySoundEffect(string sound)
	{
		WJSound2D.PlayEffect(sound);
	}

	public static void StopSoundEffect(string sound)
	{
		WJSound2D.StopEffect(sound);
	}

	/// <summary>
	/// 播放背景音乐, 名字为 "组:名" 如 "BGM:bg"
	/// </summary>
	public static void PlayBackground(string sound)
	{
		WJSound2D.PlayBackground(sound);
	}

	#endregion

	#region 广告

	public static void ShowAds(AdsPosition pos)
	{
		msLastAdsPosition = pos;
		if (IsAdsRemoved())
			return;
		Services.Ads.ShowBanner(pos.ToString());
	}

	public static void ShowAdsLastPos()
	{
		ShowAds(msLastAdsPosition);
	}

	#endregion

	#region 内购状态

	/// <summary>
	/// 去广告: 记录过去广告, 或已购买 NoAds / GetAll
	/// </summary>
	public static bool IsAdsRemoved()
	{
		return WJUtils.IsAdsRemovedSaved() || IsOwned("NoAds") || IsOwned("GetAll");
	}

	/// <summary>
	/// 全部内购都已拥有 (买了 GetAll, 或者其余每一项都买了): 商店没有可买的了
	/// </summary>
	public static bool IsInAppPurchased()
	{
		if (IsOwned("GetAll"))
			return true;
		return IsOwned("NoAds") && IsOwned("Game") && IsOwned("Item") && IsOwned("Dress") && IsOwned("Pony");
	}

	public static bool IsGamePurchased()
	{
		return IsOwned("Game") || IsOwned("GetAll");
	}

	public static bool IsItemPurchased()
	{
		return IsOwned("Item") || IsOwned("GetAll");
	}

	public static bool IsDressPurchased()
	{
		return IsOwned("Dress") || IsOwned("GetAll");
	}

	public static bool IsPonyPurchased()
	{
		return IsOwned("Pony") || IsOwned("GetAll");
	}

	static bool IsOwned(string storeKey)
	{
		return Services.Billing.IsOwned(StoreTemplate.Tem(storeKey).IapId);
	}

	#endregion

	#region 价格

	/// <summary>
	/// 商品价格文字: 商店数据没有时用 StoreTemplate 的 productPrice
	/// </summary>
	public static string GetProductPriceByIapId(string iapId)
	{
		string price = Services.Billing.GetPrice(iapId);
		if (!string.IsNullOrEmpty(price))
			return price;
		foreach (StoreTemplate temp in StoreTemplate.Lis())
		{
			if (temp.IapId == iapId)
				return temp.productPrice;
		}
		return string.Empty;
	}

	/// <summary>
	/// 价格中的数字部分, 如 "$0.99" 为 "0.99"
	/// </summary>
	public static string GetProductNumericPriceByIapId(string iapId)
	{
		string price = GetProductPriceByIapId(iapId);
		StringBuilder builder = new StringBuilder();
		foreach (char c in price)
		{
			if (char.IsDigit(c) || c == '.')
				builder.Append(c);
		}
		return builder.ToString().Trim('.');
	}

	/// <summary>
	/// 价格的货币代码: 价格都以 "$" 标出 (StoreTemplate), 为 "USD"; 认不出时为空
	/// </summary>
	public static string GetProductCurrencyCodeByIapId(string iapId)
	{
		return GetProductPriceByIapId(iapId).Contains("$") ? "USD" : string.Empty;
	}

	#endregion

	/// <summary>
	/// 截屏: 这里没有渲染, 返回一张该大小的空白图
	/// </summary>
	public static Texture2D Snapshoot(int width, int height, int x, int y)
	{
		Texture2D texture = new Texture2D(width, height);
		texture.name = "Snapshoot";
		return texture;
	}
}
