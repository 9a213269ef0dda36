using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public partial class MapTemplate {
	public string key;
	public int MapIndex;		//地图编号
	public int GroudIndex;		//所属地图组编号
	public string MapConfigName;//关卡资源文件名称（Resource/meshMap）
	public float LineOne;		//第一分界线 （thinner：细：单位时间变化量0.015f，1.2f）（bold:粗：单位时间变化量0.03f，0.7f）
	public float LineTwo;		//第二分界线 （thinner：隙：单位时间变化量0.015f，1.2f）（bold:洞：单位时间变化量0.03f，0.7f）
	public float LineThree;     //第三分界线
	public string GardeIconNamePrefix;	//难度挑战图片名
	public string GardeIconZero;		//等级正常图片名
	public string GardeIconOne;			//等级偏难图片名
	public string GardeIconTwo;			//等级困难图片名
	public string GardeIconThree;		//等级超难图片名
	public string GameStartManage;	//具有MapGameStart特性的类名
	public bool IsNull;				//游戏无限制类是否使用空实体
	public string GameOverManage;   //具有UIGameOverManage特性的类名
	public int Sequence;			//地图排序
	public bool IsDefaultUnlock;	//是否默认解锁
	public bool IsGroupEndMap;		//是否是所处的地图组组终结地图


	/// <summary>
	/// 对键进行字典比较
	/// </summary>
	/// <param name="keys">Keys.</param>
	public static List<MapTemplate> Lis(params object[] keys) { 
		Dic();

		// With no keys the prefix stays empty, so every entry in msData is returned.
		string k = string.Empty;
		// Each key is joined with a trailing colon, e.g. keys (3, 2) give the prefix "3:2:"; a
		// null key throws here.
		foreach(var key in keys) { k+= (key.ToString() + ":"); }

		List<MapTemplate> ms = new List<MapTemplate> ();
		foreach (var m in msData) { 
			// Adding ":" to the stored key makes matches end on whole segments: prefix "3:"
			// matches keys "3" and "3:1" but not "31".
			if ((m.Key.ToString() + ":").StartsWith (k)) {
				ms.Add (m.Value);
			}
		}

		// When nothing matches, an empty list is returned, not null.
		return ms;
	}
}
