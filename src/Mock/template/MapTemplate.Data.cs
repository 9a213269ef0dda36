/*
 * Part of MapTemplate: a static table of the classic levels that Dic fills once, keyed by level
 * id. Tem joins its keys with ":" and looks up one row, returning null on a miss. Every row's
 * fields are copied one to one by Add in parameter order.
 */
using System;
using System.Collections.Generic;

public partial class MapTemplate
{
    /// <summary>
    /// 获取数据字典	#非空检查
    /// 关卡 1001~1020（20 关，一组 20 个），最后一行 1021 为占位（即将更新）。
    /// 路径文件 Resources/MapConfig/Map_xxxx：闭合路径的拐点，每段长度为 34 的倍数（340/秒画线，3 帧一段）。
    /// 分界线为路径总长的比例，越往后越难。
    /// </summary>
    /// <returns>数据字典</returns>
	public static Dictionary<string, MapTemplate> Dic()
	{
        if (!msIsInit)
        {
            msIsInit = true;
            // The three fractions rise with each row, from 0.6/0.8/0.95 up to 0.75/0.9/0.98. The
            // icon name is the prefix plus a suffix, so "Map_1001_" + "0" gives "Map_1001_0". Only
            // 1001 is unlocked by default.
            Add("1001", 1, 1, "Map_1001", 0.6f, 0.8f, 0.95f, "Map_1001_", "0", "1", "2", "3", "0", false, "0", 1, true, false);   // rect 6x3, 612
            // The trailing length matches the 34-unit rule: a 5-square has a perimeter of 20
            // units, and 20 × 34 = 680; likewise, rect 6x3 gives 2 × (6 + 3) = 18 and 18 × 34 =
            // 612.
            Add("1002", 2, 1, "Map_1002", 0.61f, 0.81f, 0.95f, "Map_1002_", "0", "1", "2", "3", "0", false, "0", 2, false, false);   // square 5, 680
            Add("1003", 3, 1, "Map_1003", 0.62f, 0.81f, 0.95f, "Map_1003_", "0", "1", "2", "3", "0", false, "0", 3, false, false);   // rect 7x4, 748
            Add("1004", 4, 1, "Map_1004", 0.62f, 0.82f, 0.95f, "Map_1004_", "0", "1", "2", "3", "0", false, "0", 4, false, false);   // L 5x6, 748
            Add("1005", 5, 1, "Map_1005", 0.63f, 0.82f, 0.96f, "Map_1005_", "0", "1", "2", "3", "0", false, "0", 5, false, false);   // triangle 3-4-5 x2, 816
            Add("1006", 6, 1, "Map_1006", 0.64f, 0.83f, 0.96f, "Map_1006_", "0", "1", "2", "3", "0", false, "0", 6, false, false);   // square 6, 816
            Add("1007", 7, 1, "Map_1007", 0.65f, 0.83f, 0.96f, "Map_1007_", "0", "1", "2", "3", "0", false, "0", 7, false, false);   // stairs 3, 816
            Add("1008", 8, 1, "Map_1008", 0.66f, 0.84f, 0.96f, "Map_1008_", "0", "1", "2", "3", "0", false, "0", 8, false, false);   // rect 8x5, 884
            Add("1009", 9, 1, "Map_1009", 0.66f, 0.84f, 0.96f, "Map_1009_", "0", "1", "2", "3", "0", false, "0", 9, false, false);   // plus 2/2, 816
            Add("1010", 10, 1, "Map_1010", 0.67f, 0.85f, 0.96f, "Map_1010_", "0", "1", "2", "3", "0", false, "0", 10, false, false);   // rect 10x4, 952
            Add("1011", 11, 1, "Map_1011", 0.68f, 0.85f, 0.97f, "Map_1011_", "0", "1", "2", "3", "0", false, "0", 11, false, false);   // L 7x8, 1020
            Add("1012", 12, 1, "Map_1012", 0.69f, 0.86f, 0.97f, "Map_1012_", "0", "1", "2", "3", "0", false, "0", 12, false, false);   // triangle 5-12-13, 1020
            Add("1013", 13, 1, "Map_1013", 0.69f, 0.86f, 0.97f, "Map_1013_", "0", "1", "2", "3", "0", false, "0", 13, false, false);   // U 6x6, 1088
            Add("1014", 14, 1, "Map_1014", 0.7f, 0.87f, 0.97f, "Map_1014_", "0", "1", "2", "3", "0", false, "0", 14, false, false);   // stairs 4, 1088
            Add("1015", 15, 1, "Map_1015", 0.71f, 0.87f, 0.97f, "Map_1015_", "0", "1", "2", "3", "0", false, "0", 15, false, false);   // triangle 3-4-5 x3, 1224
            Add("1016", 16, 1, "Map_1016", 0.72f, 0.88f, 0.97f, "Map_1016_", "0", "1", "2", "3", "0", false, "0", 16, false, false);   // square 9, 1224
            Add("1017", 17, 1, "Map_1017", 0.73f, 0.88f, 0.97f, "Map_1017_", "0", "1", "2", "3", "0", false, "0", 17, false, false);   // plus 3/4, 1360
            Add("1018", 18, 1, "Map_1018", 0.73f, 0.89f, 0.98f, "Map_1018_", "0", "1", "2", "3", "0", false, "0", 18, false, false);   // zigzag 3, 1496
            Add("1019", 19, 1, "Map_1019", 0.74f, 0.89f, 0.98f, "Map_1019_", "0", "1", "2", "3", "0", false, "0", 19, false, false);   // rect 12x10, 1496
            // The only row flagged as its group's last map.
            Add("1020", 20, 1, "Map_1020", 0.75f, 0.9f, 0.98f, "Map_1020_", "0", "1", "2", "3", "0", false, "0", 20, false, true);   // U 8x10, 1564
            // A placeholder row: IsNull is true and every name, threshold and icon field is empty
            // or zero.
            Add("1021", 21, 1, string.Empty, 0f, 0f, 0f, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, true, string.Empty, 21, false, false);   // 即将更新
        }
	    return msData;
	}

    /// <summary>
    /// 添加一条配置
    /// </summary>
    private static void Add(string key, int mapIndex, int groudIndex, string mapConfigName, float lineOne, float lineTwo, float lineThree,
        string gardeIconNamePrefix, string gardeIconZero, string gardeIconOne, string gardeIconTwo, string gardeIconThree,
        string gameStartManage, bool isNull, string gameOverManage, int sequence, bool isDefaultUnlock, bool isGroupEndMap)
    {
        MapTemplate template = new MapTemplate();
        template.key = key;
        template.MapIndex = mapIndex;
        template.GroudIndex = groudIndex;
        template.MapConfigName = mapConfigName;
        template.LineOne = lineOne;
        template.LineTwo = lineTwo;
        template.LineThree = lineThree;
        template.GardeIconNamePrefix = gardeIconNamePrefix;
        template.GardeIconZero = gardeIconZero;
        template.GardeIconOne = gardeIconOne;
        template.GardeIconTwo = gardeIconTwo;
        template.GardeIconThree = gardeIconThree;
        template.GameStartManage = gameStartManage;
        template.IsNull = isNull;
        template.GameOverManage = gameOverManage;
        template.Sequence = sequence;
        template.IsDefaultUnlock = isDefaultUnlock;
        template.IsGroupEndMap = isGroupEndMap;
        // Dictionary.Add throws on a duplicate key.
        msData.Add(template.key, template);
    }

    /// <summary>
    /// 获取指定条件的某个配置	#非空检查
    /// </summary>
    /// <param name="keys"> 条件索引</param>
    /// <returns> 单例配置 </returns>
	public static MapTemplate Tem(params object[] keys)
	{
        Dic();
        // Keys go through ToString, so Tem(1001) finds the same row as Tem("1001").
        System.Text.StringBuilder builder = new System.Text.StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                builder.Append(":").Append(keys[i].ToString());
            }
        }
		MapTemplate template;
		// Null for an unknown id; a lookup with two keys joins them with ":", which no id in this
		// table contains.
		if (msData.TryGetValue(builder.ToString(), out template)) return template;
	    return null;
	}

     /// <summary> 数据集合	  #非空 #id:MapTemplate</summary>
    protected static Dictionary<string, MapTemplate> msData = new Dictionary<string, MapTemplate>();

    /// <summary> 初始化标识判断 </summary>
    protected static bool msIsInit = false;
}
