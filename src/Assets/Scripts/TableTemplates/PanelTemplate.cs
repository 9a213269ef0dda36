/*
 * Builds a static registry of panel settings keyed by panel name, filled once on the first Dic
 * call. Tem ensures the registry is filled, joins its keys with ":" and looks the result up; it
 * returns null on a miss. Each main screen is given its own tier from 0 to 9. The in-level pop-ups
 * share tier 100 and may stride tiers and be opened more than once.
 */
using System;
using System.Collections.Generic;

public class PanelTemplate
{
    /// <summary>
    /// 获取数据字典	#非空检查
    /// </summary>
    /// <returns>数据字典</returns>
	public static Dictionary<string, PanelTemplate> Dic()
	{
        // The flag is set before any row is added, so the rows are added at most once.
        if (!msIsInit)
        {
            msIsInit = true;
            // PanelManager 只在“层级不同且不可跨层”或“同名窗口已打开且不可重复打开”时关闭所有旧窗口，
            // 同层级的不同窗口会叠在一起。所以每个主画面各占一个层级：切换到另一个主画面时关闭其它窗口；
            // 同名主画面（下一关的 MapBuilder、新一局的 MapEndless）不可重复打开，打开新的会关闭旧的。
            // 关卡上的弹出框（设置、引导、续关）可跨层打开，下面的关卡保留；可重复打开，再开一次也不会关掉关卡。
            Add("GameHome", "UI/Prefab/GameHome", 0, false, false);
            // Tiers 1 to 9 give every main screen a tier distinct from all the others.
            Add("MapClassPanel", "UI/Prefab/MapClassPanel", 1, false, false);
            Add("MapListPanel", "UI/Prefab/MapListPanel", 2, false, false);
            Add("MapBuilder", "UI/Prefab/MapBuilder", 3, false, false);
            Add("JigaswListPanel", "UI/Prefab/JigaswListPanel", 4, false, false);
            Add("JigsawController", "UI/Prefab/JigsawController", 5, false, false);
            Add("JigsawResult", "UI/Prefab/JigsawResult", 6, false, false);
            Add("MapEndless", "UI/Prefab/MapEndless", 7, false, false);
            Add("GameResultE", "UI/Prefab/GameResultE", 8, false, false);
            Add("GeneralClassifyPanel", "UI/Prefab/GeneralClassifyPanel", 9, false, false);
            // The four pop-ups share tier 100 and set both flags to true.
            Add("SettingPanel", "UI/Prefab/SettingPanel", 100, true, true);
            Add("GuidePanel", "UI/Prefab/GuidePanel", 100, true, true);
            Add("GameContinue", "UI/Prefab/GameContinue", 100, true, true);
            Add("JigsawContinue", "UI/Prefab/JigsawContinue", 100, true, true);
        }
	    return msData;
	}

    /// <summary>
    /// 添加一条配置
    /// </summary>
    private static void Add(string panelName, string prefabPath, int tier, bool canStrideTier, bool canRepeatOpen)
    {
        PanelTemplate template = new PanelTemplate();
        template.PanelName = panelName;
        template.PrefabPath = prefabPath;
        template.Tier = tier;
        template.CanStrideTier = canStrideTier;
        template.CanRepeatOpen = canRepeatOpen;
        // Dictionary.Add throws on a duplicate panel name.
        msData.Add(template.PanelName, template);
    }

    /// <summary>
    /// 获取指定条件的某个配置	#非空检查
    /// </summary>
    /// <param name="keys"> 条件索引</param>
    /// <returns> 单例配置 </returns>
	public static PanelTemplate Tem(params object[] keys)
	{
        Dic();
        // keys needs at least one element; keys[0] with an empty array throws.
        System.Text.StringBuilder builder = new System.Text.StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                // Tem("MapBuilder") looks up "MapBuilder", while Tem("MapBuilder", 1) looks up
                // "MapBuilder:1", which no row has, so it returns null.
                builder.Append(":").Append(keys[i].ToString());
            }
        }
		PanelTemplate template;
		if (msData.TryGetValue(builder.ToString(), out template)) return template;
	    return null;
	}

     /// <summary> 数据集合	  #非空 #id:PanelTemplate</summary>
    protected static Dictionary<string,PanelTemplate> msData = new Dictionary<string, PanelTemplate>();
    
    /// <summary> 初始化标识判断 </summary>
    protected static bool msIsInit = false;

    /// <summary> 窗口名称（主键）  #非空 </summary>
	public  string PanelName;

    /// <summary> 预制体路径（Resources 下）  #非空 </summary>
	public  string PrefabPath;

    /// <summary> 层级：与当前活动层级不同且不可跨层时，打开它会关闭所有已打开的窗口 </summary>
	public  int Tier;

    /// <summary> 可跨层打开：打开时不关闭下面的窗口（弹出框） </summary>
	public  bool CanStrideTier;

    /// <summary> 可重复打开：为 false 时同名窗口已打开则先关闭所有窗口 </summary>
	public  bool CanRepeatOpen;

}
