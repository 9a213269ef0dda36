/*
 * Holds a fixed, static table of store products that Dic fills once, keyed by product name. Tem
 * joins its keys with ":" and looks up one entry. Lis returns every entry whose key, with ":"
 * appended, starts with the joined prefix.
 */
using System;
using System.Collections.Generic;

public class StoreTemplate
{
    /// <summary>
    /// 获取指定条件的配置集合	#非空检查
    /// </summary>
    /// <param name="keys"> 条件索引</param>
    /// <returns>配置集合</returns>
	public static List<StoreTemplate> Lis(params object[] keys)
	{
		Dic();
		string key = string.Empty;
        foreach (object obj in keys)
        {
            // Every key is followed by ":", so Lis("NoAds") builds the prefix "NoAds:".
            key += obj.ToString() + ":";
        }
		List<StoreTemplate> list = new List<StoreTemplate>();
        foreach (var item in msData)
        {
			// Appending ":" to each key limits the match to whole segments, so the prefix "Item:"
			// matches "Item" but would not match a key such as "Items"; with no keys the prefix is
			// empty and every entry matches.
			if ((item.Key.ToString() + ":").StartsWith(key))
				list.Add(item.Value);
        }
		return list;
	}

    /// <summary>
    /// 获取数据字典	#非空检查
    /// </summary>
    /// <returns>数据字典</returns>
	public static Dictionary<string, StoreTemplate> Dic()
	{
        if (!msIsInit)
        {
            msIsInit = true;
            // Column order is key, in-app product id, default price text and icon name.
            Add("NoAds", "com.drawin.noads", "$1.99", "store_noads");
            Add("GetAll", "com.drawin.getall", "$4.99", "store_getall");
            Add("Game", "com.drawin.game", "$1.99", "store_game");
            Add("Item", "com.drawin.item", "$0.99", "store_item");
            Add("Dress", "com.drawin.dress", "$0.99", "store_dress");
            Add("Pony", "com.drawin.pony", "$0.99", "store_pony");
        }
	    return msData;
	}

    /// <summary>
    /// 添加一条配置
    /// </summary>
    private static void Add(string key, string iapId, string productPrice, string icon)
    {
        StoreTemplate template = new StoreTemplate();
        template.key = key;
        template.IapId = iapId;
        template.productPrice = productPrice;
        template.Icon = icon;
        // Dictionary.Add throws on a duplicate key.
        msData.Add(template.key, template);
    }

    /// <summary>
    /// 获取指定条件的某个配置	#非空检查
    /// </summary>
    /// <param name="keys"> 条件索引</param>
    /// <returns> 单例配置 </returns>
	public static StoreTemplate Tem(params object[] keys)
	{
        Dic();
        // Tem with an empty keys array throws at keys[0].
        System.Text.StringBuilder builder = new System.Text.StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                builder.Append(":").Append(keys[i].ToString());
            }
        }
		StoreTemplate template;
		// Null when no entry has the joined key.
		if (msData.TryGetValue(builder.ToString(), out template)) return template;
	    return null;
	}

     /// <summary> 数据集合	  #非空 #id:StoreTemplate</summary>
    protected static Dictionary<string,StoreTemplate> msData = new Dictionary<string, StoreTemplate>();
    
    /// <summary> 初始化标识判断 </summary>
    protected static bool msIsInit = false;

    /// <summary> 主键索引（商品名）  #非空 </summary>
	public  string key;

    /// <summary> 内购商品id  #非空 </summary>
	public  string IapId;

    /// <summary> 商品默认价格（商店没有返回价格时显示）  #非空 </summary>
	public  string productPrice;

    /// <summary> 商品图标名  #非空 </summary>
	public  string Icon;

}
