/*
 * Builds a fixed table of six category records, keyed "1001" to "1006", and looks them up either
 * by exact key or by key prefix. Dic fills the shared static dictionary on its first call, and
 * msIsInit keeps it from being filled again. Lis and Tem both call Dic first, so callers can use
 * either one without setting anything up beforehand.
 */
using System.Collections.Generic;
using System.Text;

/*
 ClassifyName =分类名称
 IconName=Icon名称
 IsNew=是否是新的
 IsNull=是否是null
 R Color
 G Color
 B Color
 A Color
 */
public class ClassifyTemplate
{
	
	public string key = null;
	public string GroupNum = null;
	public string Sequence = null;
	public string ClassifyName = null;
	public string IconName = null;
	public bool IsNew = false;
	public bool IsNull = false;
	public float R = 0.0f;
	public float G = 0.0f;
	public float B = 0.0f;
	public float A = 0.0f;


	
	
	
	public ClassifyTemplate()
	{

		
	}
	/// <summary>
	/// Shared by every caller and filled only once, inside Dic. Dic returns this same dictionary,
	/// so anything a caller changes in it is also what Lis and Tem see afterwards.
	/// </summary>
	protected static Dictionary<string, ClassifyTemplate> msData = new Dictionary<string, ClassifyTemplate> ();
	/// <summary>
	/// Set before the first Add, so later calls to Dic skip the filling block.
	/// </summary>
	protected static bool msIsInit = false;
	public static List<ClassifyTemplate> Lis (params object[] keys)
	{
		Dic ();
		// Each key gets a ':' after it. For example, ("1001") becomes "1001:", and passing no keys
		// gives an empty prefix, which matches all six entries.
		string sKey = string.Empty;
		foreach (object obj in keys) {
			sKey += obj.ToString () + ":";
		}
		List<ClassifyTemplate> lls_result = new List<ClassifyTemplate> ();

		foreach (KeyValuePair<string, ClassifyTemplate> kp in msData) {
			// Adding ':' to the stored key means a prefix matches only whole segments. "1001:"
			// matches key "1001", but it would not match a key like "10010", because "10010:" does
			// not start with "1001:".
			if ((kp.Key.ToString () + ":").StartsWith (sKey))

				lls_result.Add (kp.Value);
		}
		
		return lls_result;
	}
	
	public static Dictionary<string, ClassifyTemplate> Dic ()
	{
		if (!msIsInit) {
			msIsInit = true;
			ClassifyTemplate instance =null;
			instance= new ClassifyTemplate ();
			instance.key = "1001";
			instance.GroupNum = "01";
			instance.Sequence = "0,1,2,3";
			instance.ClassifyName = "@1063";
			instance.IconName = "ModeSelect_basic";
			instance.IsNew = false;
			instance.IsNull = false;
			instance.R = 0.078f;
			instance.G = 0.643f;
			instance.B = 0.98f;
			instance.A = 1.0f;
			msData.Add (instance.key, instance);
			
			instance = new ClassifyTemplate ();
			instance.key = "1002";
			instance.GroupNum = "02";
			instance.Sequence = "4,5,6,7";
			instance.ClassifyName = "@1064";
			instance.IconName = "ModeSelect_amateur";
			instance.IsNew = false;
			instance.IsNull = false;
			instance.R = 0.145f;
			instance.G = 0.713f;
			instance.B = 0.545f;
			instance.A = 1.0f;
			msData.Add (instance.key, instance);
			
			instance = new ClassifyTemplate ();
			instance.key = "1003";
			instance.GroupNum = "03";
			instance.Sequence = "8,9,10,11";
			instance.ClassifyName = "@1065";
			instance.IconName = "ModeSelect_regular";
			instance.IsNew = false;
			instance.IsNull = false;
			instance.R = 0.957f;
			instance.G = 0.596f;
			instance.B = 0.302f;
			instance.A = 1.0f;
			msData.Add (instance.key, instance);
			
			instance = new ClassifyTemplate ();
			instance.key = "1004";
			instance.GroupNum = "04";
			instance.Sequence = "12,13,14,15";
			instance.ClassifyName = "@1066";
			instance.IconName = "ModeSelect_advanced";
			instance.IsNew = false;
			instance.IsNull = false;
			instance.R = 0.992f;
			instance.G = 0.341f;
			instance.B = 0.427f;
			instance.A = 1.0f;
			msData.Add (instance.key, instance);
			
			instance = new ClassifyTemplate ();
			instance.key = "1005";
			instance.GroupNum = "05";
			instance.Sequence = "16,17,18,19";
			instance.ClassifyName = "@1072";
			instance.IconName = "ModeSelect_football";
			instance.IsNew = true;
			instance.IsNull = false;
			instance.R = 1.0f;
			instance.G = 0.42f;
			instance.B = 0.33f;
			instance.A = 1.0f;
			msData.Add (instance.key, instance);
			
			instance = new ClassifyTemplate ();
			instance.key = "1006";
			// This is the only entry with empty GroupNum and Sequence and with IsNull true.
			instance.GroupNum = "";
			instance.Sequence = "";
			instance.ClassifyName = "@1067";
			instance.IconName = "ModeSelect_coming";
			instance.IsNew = false;
			instance.IsNull = true;
			instance.R = 0.494f;
			instance.G = 0.329f;
			instance.B = 1.0f;
			instance.A = 1.0f;
			msData.Add (instance.key, instance);
			
	
		}
		
		return msData;
	}
	public static ClassifyTemplate Tem (params object[] keys)
	{
		Dic ();
		// Needs at least one key. The keys are joined with ':' and no trailing separator, so
		// ("1001") looks up "1001" exactly.
		StringBuilder sb = new StringBuilder (keys [0].ToString ());
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; i++) {
				sb.Append (":").Append (keys [i].ToString ());
			}
		}
		ClassifyTemplate template = null;
		// Any key that is absent, including a prefix that only partly matches, returns null here
		// instead of throwing.
		if (msData.TryGetValue (sb.ToString (), out template)) {
			return template;
		}
		return null;
	}

}
