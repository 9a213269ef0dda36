using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 游戏存档 (PlayerPrefs)
/// 经典关卡: 等级 -1 未解锁, 0 已解锁未通过, 1~3 星, 4 皇冠; 默认解锁或按 Sequence 的上一关已通过(等级>=1)即解锁
/// 拼图: -1 未解锁, 否则为已完成的块数; 默认解锁或按 JigaswIndex 的上一张已全部完成即解锁
/// 无尽: 最高分
/// </summary>
public static class GameArchives
{
	const string PREFS_GARDE = "GameArchives_Garde_";
	const string PREFS_JIGSAW_GARDE = "GameArchives_JigsawGarde_";
	const string PREFS_ENDLESS_HIGH_SCORE = "GameArchives_EndlessHigScore";
	const string PREFS_IS_OPEN_JIGSAW = "GameArchives_IsOpenJigsaw";

	/// <summary> 当前所玩的经典关卡 </summary>
	public static MapTemplate NowMapTemplate;

	/// <summary> 连续失败次数 (提示线用) </summary>
	public static int TipsContinuousFailureCount;

	/// <summary> 去广告内购的来源 (打点用) </summary>
	public static int IAPNoAdsFrom;

	/// <summary> 开启拼图模式需要通过的经典关卡数 (不超过经典关卡数) </summary>
	public static int UnLockEndlessLevelCount
	{
		get
		{
			return Math.Min(10, GetMapTemplates().Count);
		}
	}

	/// <summary>
	/// 初始化: 清空内存中的状态 (存档本身在 PlayerPrefs 中)
	/// </summary>
	public static void Init()
	{
		NowMapTemplate = null;
		TipsContinuousFailureCount = 0;
		IAPNoAdsFrom = 0;
	}

	#region 渠道

	static TORVILOR.SettingAsset Setting
	{
		get
		{
			return TORVILOR.IScriptableObjectReader<TORVILOR.SettingReader, TORVILOR.SettingAsset>.ScriptableObject;
		}
	}

	/// <summary> 审核包 </summary>
	public static bool IsAuditPackage()
	{
		return Setting.IsAuditPackage;
	}

	/// <summary> 安卓包 </summary>
	public static bool IsAndroidPackage()
	{
		return Setting.IsAndroidPackage;
	}

	/// <summary> 国内广告渠道 </summary>
	public static bool IsDomesticAdChannel()
	{
		return Setting.IsDomesticAdChannel;
	}

	/// <summary> AB 测试的 B 组 </summary>
	public static bool IsABTestingForB
	{
		get
		{
			return Setting.IsABTestingForB;
		}
	}

	#endregion

	#region 经典关卡

	/// <summary>
	/// 可玩的经典关卡 (去掉占位的 IsNull), 按 Sequence 排序
	/// </summary>
	static List<MapTemplate> GetMapTemplates()
	{
		return MapTemplate.Lis().Where(temp => !temp.IsNull).OrderBy(temp => temp.Sequence).ToList();
	}

	static int GetSavedGarde(string key)
	{
		return PlayerPrefs.GetInt(PREFS_GARDE + key, 0);
	}

	/// <summary>
	/// 关卡等级: -1 未解锁, 0 已解锁未通过, 1~3 星, 4 皇冠
	/// </summary>
	public static int GetGarde(string key, int sequence)
	{
		List<MapTemplate> lis = GetMapTemplates();
		MapTemplate temp = lis.Find(t => t.key == key);
		if (temp == null)
			return -1;
		int garde = GetSavedGarde(key);
		if (garde > 0 || temp.IsDefaultUnlock)
			return garde;
		MapTemplate previous = lis.LastOrDefault(t => t.Sequence < sequence);
		if (previous != null && GetSavedGarde(previous.key) > 0)
			return garde;
		return -1;
	}

	/// <summary>
	/// 记录关卡等级, 只保留最好的
	/// </summary>
	public static void SetGarde(string key, int garde)
	{
		if (garde > GetSavedGarde(key))
		{
			PlayerPrefs.SetInt(PREFS_GARDE + key, garde);
			PlayerPrefs.Save();
		}
	}

	/// <summary> 已通过的关卡数 </summary>
	public static int GetPassLevelCount()
	{
		return GetMapTemplates().Count(temp => GetSavedGarde(temp.key) > 0);
	}

	/// <summary> 第一个未通过的关卡; 全部通过时为最后一关 </summary>
	public static int GetNowLevelKey()
	{
		List<MapTemplate> lis = GetMapTemplates();
		MapTemplate now = lis.Find(temp => GetSavedGarde(temp.key) <= 0);
		return Convert.ToInt32((now ?? lis[lis.Count - 1]).key);
	}

	/// <summary> 星星总数 (皇冠关算 3 星) </summary>
	public static int GetAllStarCount()
	{
		return GetMapTemplates().Sum(temp => Math.Min(GetSavedGarde(temp.key), 3));
	}

	/// <summary> 皇冠总数 </summary>
	public static int GetAllCrownCount()
	{
		return GetMapTemplates().Count(temp => GetSavedGarde(temp.key) >= 4);
	}

	#endregion

	#region 拼图

	/// <summary> 点过拼图模式入口 (1) </summary>
	public static int IsOpenJigsaw
	{
		get
		{
			return PlayerPrefs.GetInt(PREFS_IS_OPEN_JIGSAW, 0);
		}
		set
		{
			PlayerPrefs.SetInt(PREFS_IS_OPEN_JIGSAW, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 可玩的拼图 (去掉占位的 IsNull), 按 JigaswIndex 排序
	/// </summary>
	static List<JigaswTemplate> GetJigaswTemplates()
	{
		return JigaswTemplate.Lis().Where(temp => !temp.IsNull).OrderBy(temp => temp.JigaswIndex).ToList();
	}

	static int GetSavedJigsawGarde(string key)
	{
		return PlayerPrefs.GetInt(PREFS_JIGSAW_GARDE + key, 0);
	}

	static bool IsJigsawComplete(JigaswTemplate temp)
	{
		return GetSavedJigsawGarde(temp.key) >= temp.ModuleMapCount;
	}

	/// <summary>
	/// 拼图进度: -1 未解锁, 否则为已完成的块数
	/// </summary>
	public static int GetJigsawGarde(string key)
	{
		List<JigaswTemplate> lis = GetJigaswTemplates();
		int index = lis.FindIndex(t => t.key == key);
		if (index < 0)
			return -1;
		int garde = GetSavedJigsawGarde(key);
		if (garde > 0 || lis[index].IsDefaultUnlock)
			return garde;
		if (index > 0 && IsJigsawComplete(lis[index - 1]))
			return garde;
		return -1;
	}

	/// <summary>
	/// 记录拼图完成的块数, 只保留最好的
	/// </summary>
	public static void SetJigsawGarde(string key, int pieces)
	{
		if (pieces > GetSavedJigsawGarde(key))
		{
			PlayerPrefs.SetInt(PREFS_JIGSAW_GARDE + key, pieces);
			PlayerPrefs.Save();
		}
	}

	/// <summary> 第一张未完成的拼图; 全部完成时为最后一张 </summary>
	public static int GetJigsawNowLevelKey()
	{
		List<JigaswTemplate> lis = GetJigaswTemplates();
		JigaswTemplate now = lis.Find(temp => !IsJigsawComplete(temp));
		return Convert.ToInt32((now ?? lis[lis.Count - 1]).key);
	}

	/// <summary> 已完成的拼图数 </summary>
	public static int GetJigsawPassLevelCount()
	{
		return GetJigaswTemplates().Count(IsJigsawComplete);
	}

	/// <summary> 下一张可玩的拼图; 已是最后一张时为 null </summary>
	public static JigaswTemplate GetNextJigaswTemp(JigaswTemplate temp)
	{
		if (temp == null)
			return null;
		List<JigaswTemplate> lis = GetJigaswTemplates();
		int index = lis.FindIndex(t => t.key == temp.key);
		if (index < 0 || index + 1 >= lis.Count)
			return null;
		return lis[index + 1];
	}

	#endregion

	#region 无尽

	/// <summary> 无尽模式最高分 </summary>
	public static int EndlessHigScore
	{
		get
		{
			return PlayerPrefs.GetInt(PREFS_ENDLESS_HIGH_SCORE, 0);
		}
		set
		{
			PlayerPrefs.SetInt(PREFS_ENDLESS_HIGH_SCORE, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 无尽模式第 level 关 (从 0 起) 的地图: 依次循环可玩的经典关卡
	/// </summary>
	public static MapTemplate GetMapEndlessTemp(int level)
	{
		List<MapTemplate> lis = GetMapTemplates();
		return lis[level % lis.Count];
	}

	#endregion
}
