/*
 * Provides a fixed, in-code table of jigsaw configuration rows, keyed by string id and held in a
 * static dictionary shared by all callers. The rows are loaded lazily: Dic fills the dictionary
 * the first time it is called and afterwards just returns it. Lis and Tem each call Dic first, so
 * callers never need to initialise anything themselves. Lis returns every row whose key begins
 * with the given colon-joined segments, while Tem builds one exact key and returns that single row
 * or null.
 */
using System;
using System.Collections.Generic;

public class JigaswTemplate
{
    /// <summary>
    /// 获取指定条件的配置集合	#非空检查
    /// </summary>
    /// <param name="keys"> 条件索引</param>
    /// <returns>配置集合</returns>
	public static List<JigaswTemplate> Lis(params object[] keys)
	{
		// Makes sure the table is loaded before it is scanned; without this call, a first use
		// through Lis would search an empty dictionary.
		Dic();
		// Each key is turned into text with ToString and followed by a colon, so Lis(101001) and
		// Lis("101001") both build "101001:". A null element throws when ToString is called on it.
		string key = string.Empty;
        foreach (object obj in keys)
        {
            key += obj.ToString() + ":";
        }
		List<JigaswTemplate> list = new List<JigaswTemplate>();
        // Every entry is checked, so the cost grows with table size, and a new list is built on
        // each call.
        foreach (var item in msData)
        {
			// A colon is appended to the stored key too, so only whole segments match: "101001:"
			// starts with "101001:", but "1010:" matches nothing, because it is not a segment
			// boundary in any stored key. With no arguments the built key is empty and every row
			// matches.
			if ((item.Key.ToString() + ":").StartsWith(key))
				list.Add(item.Value);
        }
		// Returns an empty list, never null, when no row matches.
		return list;
	}

    /// <summary>
    /// 获取数据字典	#非空检查
    /// </summary>
    /// <returns>数据字典</returns>
	public static Dictionary<string, JigaswTemplate> Dic()
	{
        // Lazy one-time load; every later call skips the rows and returns the same dictionary.
        if (!msIsInit)
        {
            // The flag is raised before any row is added, so if an Add throws partway through,
            // later calls will not retry and will see only the rows added up to that point.
            msIsInit = true;
            // Only this first row has IsDefaultUnlock set. In rows 101001 to 101060,
            // ModuleMapCount equals the number of comma-separated ids in ModuleMapKey; for
            // example, 101017 lists four ids with a count of 4.
            Add("101001", 1, "01", 3, "j_01", "111001,111002,111003", "0", "0", true, false);
            Add("101002", 2, "02", 3, "j_01", "111004,111005,111006", "0", "0", false, false);
            Add("101003", 3, "03", 3, "j_01", "111007,111008,111009", "0", "0", false, false);
            Add("101004", 4, "04", 3, "j_01", "111010,111011,111012", "0", "0", false, false);
            Add("101005", 5, "05", 3, "j_01", "111013,111014,111015", "0", "0", false, false);
            Add("101006", 6, "06", 3, "j_01", "111016,111017,111018", "0", "0", false, false);
            Add("101007", 7, "07", 3, "j_01", "111019,111020,111021", "0", "0", false, false);
            Add("101008", 8, "08", 3, "j_01", "111022,111023,111024", "0", "0", false, false);
            Add("101009", 9, "09", 3, "j_01", "111025,111026,111027", "0", "0", false, false);
            Add("101010", 10, "10", 3, "j_01", "111028,111029,111030", "0", "0", false, false);
            Add("101011", 11, "11", 3, "j_01", "111031,111032,111033", "0", "0", false, false);
            Add("101012", 12, "12", 3, "j_01", "111034,111035,111036", "0", "0", false, false);
            Add("101013", 13, "13", 3, "j_01", "111037,111038,111039", "0", "0", false, false);
            Add("101014", 14, "14", 3, "j_01", "111040,111041,111042", "0", "0", false, false);
            Add("101015", 15, "15", 3, "j_01", "111043,111044,111045", "0", "0", false, false);
            Add("101016", 16, "16", 3, "j_01", "111046,111047,111048", "0", "0", false, false);
            Add("101017", 17, "17", 4, "j_01", "111049,111050,111051,111052", "0", "0", false, false);
            Add("101018", 18, "18", 4, "j_01", "111053,111054,111055,111056", "0", "0", false, false);
            Add("101019", 19, "19", 4, "j_01", "111057,111058,111059,111060", "0", "0", false, false);
            Add("101020", 20, "20", 5, "j_01", "111061,111062,111063,111064,111065", "0", "0", false, false);
            Add("101021", 21, "21", 3, "j_01", "111066,111067,111068", "0", "0", false, false);
            Add("101022", 22, "22", 3, "j_01", "111069,111070,111071", "0", "0", false, false);
            Add("101023", 23, "23", 3, "j_01", "111072,111073,111074", "0", "0", false, false);
            Add("101024", 24, "24", 3, "j_01", "111075,111076,111077", "0", "0", false, false);
            Add("101025", 25, "25", 3, "j_01", "111078,111079,111080", "0", "0", false, false);
            Add("101026", 26, "26", 3, "j_01", "111081,111082,111083", "0", "0", false, false);
            Add("101027", 27, "27", 3, "j_01", "111084,111085,111086", "0", "0", false, false);
            Add("101028", 28, "28", 3, "j_01", "111087,111088,111089", "0", "0", false, false);
            Add("101029", 29, "29", 3, "j_01", "111090,111091,111092", "0", "0", false, false);
            Add("101030", 30, "30", 3, "j_01", "111093,111094,111095", "0", "0", false, false);
            Add("101031", 31, "31", 3, "j_01", "111096,111097,111098", "0", "0", false, false);
            Add("101032", 32, "32", 3, "j_01", "111099,111100,111101", "0", "0", false, false);
            Add("101033", 33, "33", 3, "j_01", "111102,111103,111104", "0", "0", false, false);
            Add("101034", 34, "34", 3, "j_01", "111105,111106,111107", "0", "0", false, false);
            Add("101035", 35, "35", 3, "j_01", "111108,111109,111110", "0", "0", false, false);
            Add("101036", 36, "36", 3, "j_01", "111111,111112,111113", "0", "0", false, false);
            Add("101037", 37, "37", 4, "j_01", "111114,111115,111116,111117", "0", "0", false, false);
            Add("101038", 38, "38", 5, "j_01", "111118,111119,111120,111121,111122", "0", "0", false, false);
            Add("101039", 39, "39", 5, "j_01", "111123,111124,111125,111126,111127", "0", "0", false, false);
            Add("101040", 40, "40", 5, "j_01", "111128,111129,111130,111131,111132", "0", "0", false, false);
            Add("101041", 41, "41", 3, "j_01", "111133,111134,111135", "0", "0", false, false);
            Add("101042", 42, "42", 3, "j_01", "111136,111137,111138", "0", "0", false, false);
            Add("101043", 43, "43", 3, "j_01", "111139,111140,111141", "0", "0", false, false);
            Add("101044", 44, "44", 3, "j_01", "111142,111143,111144", "0", "0", false, false);
            Add("101045", 45, "45", 3, "j_01", "111145,111146,111147", "0", "0", false, false);
            Add("101046", 46, "46", 3, "j_01", "111148,111149,111150", "0", "0", false, false);
            Add("101047", 47, "47", 3, "j_01", "111151,111152,111153", "0", "0", false, false);
            Add("101048", 48, "48", 3, "j_01", "111154,111155,111156", "0", "0", false, false);
            Add("101049", 49, "49", 4, "j_01", "111157,111158,111159,111160", "0", "0", false, false);
            Add("101050", 50, "50", 4, "j_01", "111161,111162,111163,111164", "0", "0", false, false);
            Add("101051", 51, "51", 3, "j_01", "111165,111166,111167", "0", "0", false, false);
            Add("101052", 52, "52", 3, "j_01", "111168,111169,111170", "0", "0", false, false);
            Add("101053", 53, "53", 3, "j_01", "111171,111172,111173", "0", "0", false, false);
            Add("101054", 54, "54", 3, "j_01", "111174,111175,111176", "0", "0", false, false);
            Add("101055", 55, "55", 3, "j_01", "111177,111178,111179", "0", "0", false, false);
            Add("101056", 56, "56", 3, "j_01", "111180,111181,111182", "0", "0", false, false);
            Add("101057", 57, "57", 3, "j_01", "111183,111184,111185", "0", "0", false, false);
            Add("101058", 58, "58", 4, "j_01", "111186,111187,111188,111189", "0", "0", false, false);
            Add("101059", 59, "59", 4, "j_01", "111190,111191,111192,111193", "0", "0", false, false);
            Add("101060", 60, "60", 5, "j_01", "111194,111195,111196,111197,111198", "0", "0", false, false);
            // The last row has IsNull set and empty strings for the id list and both card fields,
            // yet its ModuleMapCount is still 3, so code that splits ModuleMapKey should not rely
            // on the count for this row.
            Add("101061", 61, "61", 3, "j_01", string.Empty, string.Empty, string.Empty, false, true);
        }
	    // Returns the shared dictionary itself, not a copy, so any change a caller makes to it is
	    // seen by every later Lis, Tem and Dic call.
	    return msData;
	}

    /// <summary>
    /// 添加一条配置
    /// </summary>
    private static void Add(string key, int jigaswIndex, string jigaswName, int moduleMapCount, string iconName,
        string moduleMapKey, string gameStartManage, string gameOverManage, bool isDefaultUnlock, bool isNull)
    {
        // Builds one row from the arguments and stores it under its key; it is called only from
        // the load in Dic.
        JigaswTemplate template = new JigaswTemplate();
        template.key = key;
        template.JigaswIndex = jigaswIndex;
        template.JigaswName = jigaswName;
        template.ModuleMapCount = moduleMapCount;
        template.IconName = iconName;
        template.ModuleMapKey = moduleMapKey;
        template.GameStartManage = gameStartManage;
        template.GameOverManage = gameOverManage;
        template.IsDefaultUnlock = isDefaultUnlock;
        template.IsNull = isNull;
        // Dictionary.Add throws on a duplicate key, so each row id must be unique or the load
        // stops at the repeated row.
        msData.Add(template.key, template);
    }

    /// <summary>
    /// 获取指定条件的某个配置	#非空检查
    /// </summary>
    /// <param name="keys"> 条件索引</param>
    /// <returns> 单例配置 </returns>
	public static JigaswTemplate Tem(params object[] keys)
	{
        // Loads the table first for the same reason as in Lis.
        Dic();
        // At least one key is required; calling Tem with no arguments indexes past the end of the
        // empty array and throws.
        System.Text.StringBuilder builder = new System.Text.StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                // Segments are joined with a colon and no trailing colon, so Tem(101001) looks up
                // "101001" and Tem("a", "b") looks up "a:b". This key shape differs from the
                // prefix that Lis builds.
                builder.Append(":").Append(keys[i].ToString());
            }
        }
		JigaswTemplate template;
		// Exact match only: a partial or unknown key returns null rather than throwing.
		if (msData.TryGetValue(builder.ToString(), out template)) return template;
	    return null;
	}

     /// <summary> 数据集合	  #非空 #id:JigaswTemplate</summary>
    protected static Dictionary<string,JigaswTemplate> msData = new Dictionary<string, JigaswTemplate>();
    
    /// <summary> 初始化标识判断 </summary>
    protected static bool msIsInit = false;

    /// <summary> 主键索引  #非空</summary>
	public  string key;

    /// <summary> 拼图id  #非空</summary>
	public  int JigaswIndex;

    /// <summary> 拼图命名  #非空</summary>
	public  string JigaswName;

    /// <summary> 单元格数量  #非空</summary>
	public  int ModuleMapCount;

    /// <summary> 预览图片名字  #非空</summary>
	public  string IconName;

    /// <summary> 地图块id  用逗号分隔 #非空</summary>
	public  string ModuleMapKey;

    /// <summary> 游戏开始卡牌  用逗号分隔 </summary>
	public  string GameStartManage;

    /// <summary> 游戏结束卡牌  用逗号分隔 </summary>
	public  string GameOverManage;

    /// <summary> 默认解锁  #非空</summary>
	public  bool IsDefaultUnlock;

    /// <summary> 占位符 #非空</summary>
	public  bool IsNull;

}
