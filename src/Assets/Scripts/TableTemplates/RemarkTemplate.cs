using System;
using System.Collections.Generic;

public class RemarkTemplate
{
    /// <summary>
    /// 获取指定条件的配置集合	#非空检查
    /// </summary>
    /// <param name="keys"> 条件索引</param>
    /// <returns>配置集合</returns>
	public static List<RemarkTemplate> Lis(params object[] keys)
	{
		Dic();
		string key = string.Empty;
        foreach (object obj in keys)
        {
            key += obj.ToString() + ":";
        }
		List<RemarkTemplate> list = new List<RemarkTemplate>();
        foreach (var item in msData)
        {
			if ((item.Key.ToString() + ":").StartsWith(key))
				list.Add(item.Value);
        }
		return list;
	}

    /// <summary>
    /// 获取数据字典	#非空检查
    /// </summary>
    /// <returns>数据字典</returns>
	public static Dictionary<string, RemarkTemplate> Dic()
	{
        if (!msIsInit)
        {
            msIsInit = true;
            // 0：你认真的吗 / 还差得远呢 / 再长一点；1：勉强过关 / 差强人意 / 差一口气；
            // 2：加把劲 / 努把力 / 一鼓作气；3：超棒 / 酷极了；4：完美
            Add("1005", 0, "@1005");
            Add("1006", 0, "@1006");
            Add("1007", 0, "@1007");
            Add("1008", 1, "@1008");
            Add("1009", 1, "@1009");
            Add("1010", 1, "@1010");
            Add("1011", 2, "@1011");
            Add("1012", 2, "@1012");
            Add("1013", 2, "@1013");
            Add("1014", 3, "@1014");
            Add("1015", 3, "@1015");
            Add("1016", 4, "@1016");
        }
	    return msData;
	}

    /// <summary>
    /// 添加一条配置
    /// </summary>
    private static void Add(string key, int star, string stringTempKey)
    {
        RemarkTemplate template = new RemarkTemplate();
        template.key = key;
        template.Star = star;
        template.StringTempKey = stringTempKey;
        msData.Add(template.key, template);
    }

     /// <summary> 数据集合	  #非空 #id:RemarkTemplate</summary>
    protected static Dictionary<string,RemarkTemplate> msData = new Dictionary<string, RemarkTemplate>();
    
    /// <summary> 初始化标识判断 </summary>
    protected static bool msIsInit = false;

    /// <summary> 主键索引  #非空 </summary>
	public  string key;

    /// <summary> 评价对应的评分（0 失败，1~3 星，4 皇冠）  #非空 </summary>
	public  int Star;

    /// <summary> 评价文字（StringsTemplate 的键）  #非空 </summary>
	public  string StringTempKey;

}
