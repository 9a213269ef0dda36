/*
 * Provides a lazily built, process-wide table of UI strings keyed by identifiers such as "@1001",
 * with one set of texts chosen by the configured language. Dic fills the shared static dictionary
 * on its first call and returns that dictionary on every call. Lis and Tem each call Dic first, so
 * callers never have to initialise the table themselves. Tem joins its arguments with colons into
 * one key and returns the matching entry or null. Lis joins them into a colon-terminated prefix
 * and collects every entry whose key plus a colon starts with that prefix. The language is read
 * only once, when the table is first built.
 */
using System.Collections.Generic;

/// <summary>
/// Holds one localized string: its lookup key and its display text. The table's instances are
/// created inside Dic, and every lookup returns that same object. Assigning to text on a returned
/// template therefore changes what later lookups see.
/// </summary>
public class StringsTemplate
{
	/// <summary>
	/// Lookup key, which is also the dictionary key the entry is stored under. None of the table's
	/// keys contain a colon, and this matters for how Lis and Tem build their lookups.
	/// </summary>
	public string          key;
	/// <summary>
	/// Display text, which may carry {0}/{1} placeholders for string.Format, escaped \n line breaks
	/// or rich-text tags such as &lt;color&gt;. Lookups return it unformatted.
	/// </summary>
	public string          text;
	
	/// <summary>
	/// Parameterless constructor used by Dic, which sets key and text by field assignment after
	/// construction.
	/// </summary>
	public StringsTemplate () {}
	
	public static List<StringsTemplate> Lis (params object[] keys)
	{
		// Builds the table on first use. Without this call, msData would be empty until something
		// called Dic, and the loop would find nothing.
		Dic ();
		
		string _key = string.Empty;
		// A null argument throws here from ToString. The trailing colon after the last part stops
		// "@100" from matching "@1001", because "@100:" is not a prefix of "@1001:".
		foreach (object _k in keys) {_key += _k.ToString () + ":";}
	
		// A new list is made on every call, so callers may change it freely, but the templates
		// inside are the shared table entries.
		List<StringsTemplate> _list = new List<StringsTemplate> ();

		// This is a full scan of the table, so the cost grows with the number of entries. The
		// result follows the dictionary's enumeration order, which Dictionary does not promise to
		// be insertion order.
		foreach (KeyValuePair<string, StringsTemplate> _p in msData)
		{
			// Appending the colon to the stored key lets an exact match count as well as deeper
			// colon-separated keys. _p.Key is already a string, so ToString returns it unchanged.
			if ((_p.Key.ToString () + ":").StartsWith (_key))
			{
				_list.Add (_p.Value);
			}
		}
		
		// The list is empty, never null, when nothing matches.
		return _list;
	}
	
	/// <summary>
	/// Builds the table once and returns the shared dictionary itself, not a copy, so anything a
	/// caller adds or removes through the result changes what Lis and Tem see. The language is read
	/// from the setting asset only on the first call. Later changes to that setting have no effect,
	/// because msIsInit stays true and the table is never rebuilt.
	/// </summary>
	public static Dictionary<string, StringsTemplate> Dic ()
	{
		if (!msIsInit)
		{
			// The flag is set before filling, and nothing in this class clears it, so the fill
			// below runs at most once while the class stays loaded.
			msIsInit = true;
			
			// Reused for each entry, but each block makes a fresh instance before setting its
			// fields. That matters because the dictionary stores the reference; reusing one
			// instance would leave every key pointing at the last text.
			StringsTemplate _template;
		
			// The Language setting is turned into lower-case text and compared with "chinese". Any
			// other value falls into default, which carries the English texts. A new language
			// needs its own case defining the same set of keys.
			switch (TORVILOR.IScriptableObjectReader<TORVILOR.SettingReader, TORVILOR.SettingAsset>.ScriptableObject.Language.ToString ().ToLower ())
			{
			// Both branches define the same 84 keys: @1001 to @1079 plus @Jigasw_1 to @Jigasw_5. A
			// key added to only one branch makes Tem return null for it under the other language.
			case "chinese":
			
				// Each entry follows the same four steps: new instance, key, text, Add.
				// Dictionary.Add throws ArgumentException if the key is already present, so each
				// key may appear only once within a branch. Different keys may share a text, as
				// @1022 and @1024 do.
				_template     = new StringsTemplate ();
				_template.key = "@1001";
				_template.text = "点击开始";
				// Adding under _template.key keeps the dictionary key and the entry's key field
				// equal for every entry the table holds.
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1002";
				_template.text = "关卡选择";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1003";
				// {0} is a string.Format placeholder left for the caller; formatting this text
				// with 7 puts 7 where {0} stands.
				_template.text = "关卡 {0}";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1004";
				_template.text = "按住开始";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1005";
				_template.text = "你认真的吗！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1006";
				_template.text = "还差得远呢！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1007";
				_template.text = "再长一点！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1008";
				_template.text = "勉强过关！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1009";
				_template.text = "差强人意！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1010";
				_template.text = "差一口气！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1011";
				_template.text = "加把劲！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1012";
				_template.text = "努把力！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1013";
				_template.text = "一鼓作气！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1014";
				_template.text = "超棒！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1015";
				_template.text = "酷极了！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1016";
				_template.text = "完美！";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1017";
				// The \n is an escaped newline, so this text renders on two lines.
				_template.text = "即将\n更新";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1018";
				// The # here is literal and means nothing to string.Format. Braces do matter: a
				// literal { or } in a text passed to Format must be doubled, or Format throws.
				_template.text = "我正在玩#DrawIn！一起来吧！";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1019";
				_template.text = "太长了！";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1020";
				_template.text = "按住！";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1021";
				_template.text = "松手！";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1022";
				_template.text = "新手教程";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1023";
				_template.text = "结束";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1024";
				_template.text = "新手教程";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1025";
				_template.text = "排行榜";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1026";
				_template.text = "选择关卡";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1027";
				_template.text = "经典模式";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1028";
				_template.text = "拼图模式";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1029";
				_template.text = "敬请期待！";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1030";
				_template.text = "下一关";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1031";
				_template.text = "重新开始";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1032";
				_template.text = "分数";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1033";
				_template.text = "最高分 {0}";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1034";
				_template.text = "{0}";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1035";
				// Texts with <color> tags rely on the displaying component interpreting rich text.
				// The tags add characters, so the string's Length is not its visible length.
				_template.text = "收集{0}颗星星可解锁<color=#429492FF>无尽模式</color>";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1036";
				_template.text = "新";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1037";
				_template.text = "模式选择";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1038";
				_template.text = "音乐";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1039";
				_template.text = "音效";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1040";
				_template.text = "{0}/{1}";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1041";
				_template.text = "点击跳过";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1042";
				_template.text = "点击重新开始";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1043";
				_template.text = "<color=#F2FF1CC8>新纪录！</color>";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1044";
				// Some entries hold identifier-like values instead of sentences, and under this
				// case they carry a _CN suffix: Defeated_CN here against Defeated under default. A
				// caller that uses such a text as a name gets a different one per language.
				_template.text = "Defeated_CN";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1045";
				_template.text = "Title_CN";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1046";
				_template.text = "perfect_CN";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1047";
				_template.text = "Progress01_CN";
				msData.Add (_template.key, _template);
				
				_template     = new StringsTemplate ();
				_template.key = "@1048";
				_template.text = "连击 x 2";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1049";
				_template.text = "你还需要<color=#429492FF>{0}</color>颗星来解锁<color=#429492FF>无尽模式</color>。";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1050";
				_template.text = "通过游玩经典模式收集更多的星星。";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1051";
				_template.text = "确定";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1052";
				_template.text = "广告还未准备就绪";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1053";
				_template.text = "去除广告";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1054";
				_template.text = "新纪录！";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1055";
				_template.text = "无尽模式解锁！";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1056";
				_template.text = "已购买";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1057";
				_template.text = "Btn_Noads_CN";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1058";
				_template.text = "通过上一关后解锁";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1059";
				_template.text = "logo_CN";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1060";
				_template.text = "恭喜你！\n通过了本章所有关卡!";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1061";
				_template.text = "你获得了3个提示！";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1062";
				_template.text = "3";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1063";
				_template.text = "初出茅庐";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1064";
				_template.text = "新手上路";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1065";
				_template.text = "熟能生巧";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1066";
				_template.text = "轻车熟路";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1067";
				_template.text = "敬请期待";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1068";
				// This text has two placeholders, {0} and {1}, so a caller must pass at least two
				// format arguments or string.Format throws FormatException.
				_template.text = "关卡  {0}-{1}";
				msData.Add (_template.key, _template);

				_template     = new StringsTemplate ();
				_template.key = "@1069";
				_template.text = "<color=#1D9F7BFF>再通过{0}关可领取</color><color=#FB990CFF>奖励</color><color=#1D9F7BFF>!</color>";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				// Keys need not be numeric. These five share the prefix @Jigasw_, but Lis matches
				// whole colon-separated parts, so Lis("@Jigasw") does not return them; each must
				// be fetched by its full key.
				_template.key = "@Jigasw_1";
				_template.text = "第 1 步";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@Jigasw_2";
				_template.text = "第 2 步";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@Jigasw_3";
				_template.text = "第 3 步";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@Jigasw_4";
				_template.text = "第 4 步";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@Jigasw_5";
				_template.text = "第 5 步";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				// Numbered keys resume after the @Jigasw_ entries. The order of Add calls has no
				// effect on Tem and can at most affect the order in which Lis meets entries.
				_template.key = "@1070";
				_template.text = "游戏结束";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1071";
				_template.text = "关卡 ";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1072";
				_template.text = "世界杯";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1073";
				_template.text = "哎呀！闯关失败了，你能过#DrawIn！这一关吗？";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1074";
				_template.text = "拼图模式已解锁！";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1075";
				_template.text = "你还需要<color=#429492FF>{0}</color>颗星来解锁<color=#429492FF>拼图模式</color>。";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1076";
				_template.text = "通过游玩经典模式收集更多的星星。";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1077";
				_template.text = "你还需要通过<color=#429492FF>{0}</color>关来解锁<color=#429492FF>拼图模式</color>。";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1078";
				_template.text = "去玩玩经典模式的关卡吧。";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1079";
				_template.text = "Hint_fail_cn";
				msData.Add (_template.key, _template);

				// Without this break, C# would reject the case, since falling through into default
				// after statements is not allowed.
				break;
			// Any language value other than "chinese" lands here, so this branch is also what an
			// unexpected or unrecognised setting gets.
			default:
			
				_template = new StringsTemplate ();
				_template.key = "@1001";
				_template.text = "Tap to start";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1002";
				_template.text = "Level List";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1003";
				_template.text = "Level {0}";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1004";
				_template.text = "Hold To Start";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1005";
				_template.text = "Kidding Me!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1006";
				_template.text = "Too Bad!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1007";
				_template.text = "Pay Attention!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1008";
				_template.text = "Just So So!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1009";
				_template.text = "No Good!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1010";
				_template.text = "Can Be Better!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1011";
				_template.text = "Green Hand!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1012";
				_template.text = "Try Harder!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1013";
				_template.text = "Almost There!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1014";
				_template.text = "Brilliant!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1015";
				_template.text = "Awesome!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1016";
				_template.text = "Perfect!";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1017";
				_template.text = "COMING\nSOON";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1018";
				_template.text = "I am playing #DrawIn! Let's play together!";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1019";
				_template.text = "Too Long!";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1020";
				_template.text = "Hold!";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1021";
				_template.text = "Release!";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1022";
				_template.text = "Tutorial";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1023";
				_template.text = "Finish";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1024";
				_template.text = "Tutorial";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1025";
				_template.text = "Leaderboard";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1026";
				_template.text = "Select Level";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1027";
				_template.text = "CLASSIC";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1028";
				_template.text = "JIGSAW";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1029";
				_template.text = "COMING SOON";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1030";
				_template.text = "Next";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1031";
				_template.text = "Retry";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1032";
				_template.text = "SCORE";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1033";
				_template.text = "BEST {0}";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1034";
				_template.text = "{0}";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1035";
				_template.text = "Collect {0} Stars To Unlock <color=#429492FF>Endless Mode</color>";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1036";
				_template.text = "NEW";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1037";
				_template.text = "";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1038";
				_template.text = "Music";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1039";
				_template.text = "Sound";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1040";
				_template.text = "{0}/{1}";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1041";
				_template.text = "Touch to skip";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1042";
				_template.text = "Tap to restart";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1043";
				_template.text = "<color=#F2FF1CC8>NEW RECORD!</color>";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1044";
				// This is the plain counterpart of the _CN value under the chinese case. Code that
				// builds names from these texts will see the suffix appear or vanish with the
				// language setting.
				_template.text = "Defeated";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1045";
				_template.text = "Title";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1046";
				_template.text = "perfect";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1047";
				_template.text = "Progress01";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1048";
				_template.text = "COMBO x 2";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1049";
				_template.text = "You need <color=#429492FF>{0}</color>more stars to unlock <color=#429492FF>Endless mode</color>.";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1050";
				_template.text = "Get more stars from the Classic mode.";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1051";
				_template.text = "OK";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1052";
				_template.text = "Ads Not Ready";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1053";
				_template.text = "No Ads";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1054";
				_template.text = "New Record!";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1055";
				_template.text = "Endless Mode Unlocked!";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1056";
				_template.text = "Purchased";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1057";
				_template.text = "Btn_Noads";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1058";
				_template.text = "Pass The Previous Level To Unlock";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1059";
				_template.text = "logo";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1060";
				_template.text = "Congrats! \nYou’ve cleared this stage.";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1061";
				_template.text = "You got 3 hints!";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1062";
				_template.text = "3";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1063";
				_template.text = "Basic";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1064";
				_template.text = "Amateur";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1065";
				_template.text = "Regular";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1066";
				_template.text = "Advanced";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1067";
				_template.text = "Coming Soon";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1068";
				_template.text = "LEVEL  {0}-{1}";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1069";
				_template.text = "<color=#1D9F7BFF>Pass {0} more levels to get a </color><color=#FB990CFF>Gift</color><color=#1D9F7BFF>!</color>";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@Jigasw_1";
				_template.text = "Step 1";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@Jigasw_2";
				_template.text = "Step 2";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@Jigasw_3";
				_template.text = "Step 3";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@Jigasw_4";
				_template.text = "Step 4";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@Jigasw_5";
				_template.text = "Step 5";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1070";
				_template.text = "Game Over";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1071";
				_template.text = "Level ";
				msData.Add (_template.key, _template);
				
				_template = new StringsTemplate ();
				_template.key = "@1072";
				_template.text = "World Cup";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1073";
				_template.text = "No! I failed this level, can you do it in #DrawIn?";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1074";
				_template.text = "Jigsaw Mode Unlocked!";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1075";
				// This text carries a <quad> tag that its counterpart under the chinese case
				// lacks. The branches may differ in markup, so code that measures or parses these
				// texts cannot assume both languages look alike.
				_template.text = "You need <quad name=Star_On size=35 width=1 /><color=#429492FF>{0}</color> more stars to unlock <color=#429492FF>Jigsaw mode</color>.";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1076";
				_template.text = "Get more stars from the Classic mode.";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1077";
				_template.text = "You need pass <color=#429492FF>{0}</color> more levels to unlock <color=#429492FF>Jigsaw mode</color>.";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1078";
				_template.text = "Play more classic levels.";
				msData.Add (_template.key, _template);

				_template = new StringsTemplate ();
				_template.key = "@1079";
				_template.text = "Hint_fail";
				msData.Add (_template.key, _template);

				// This ends the default fill; at this point either branch has added the same 84
				// keys.
				break;
			}
		}

		// The dictionary is returned on every call, whether or not this call built it, and the
		// caller gets the live dictionary.
		return msData;
	}

	public static StringsTemplate Tem (params object [] keys)
	{
		Dic ();

		// keys[0] is read without a length check, so calling Tem with no arguments throws
		// IndexOutOfRangeException, and a null first argument throws on ToString.
		System.Text.StringBuilder _b = new System.Text.StringBuilder (keys [0].ToString ());

		// Each part after the first is prefixed with ":". This is the same join Lis uses without
		// its trailing colon, so a key Lis finds by exact match, Tem finds too.
		if (keys.Length > 1)
		{
			for (int _i = 1; _i < keys.Length; _i++)
			{
				_b.Append (":").Append (keys [_i].ToString ());
			}
		}

		StringsTemplate _template;

		// TryGetValue avoids the KeyNotFoundException the indexer would throw on a miss, which
		// instead falls through to return null.
		if (msData.TryGetValue (_b.ToString (), out _template))
		{
			return _template;
		}

		return null;
	}

	/// <summary>
	/// The one table shared by all callers and, being protected and static, by any subclass. It is
	/// created empty when the type loads and filled by Dic.
	/// </summary>
	protected static Dictionary<string, StringsTemplate>    msData   = new Dictionary<string, StringsTemplate> ();
	/// <summary>
	/// Guards the one-time fill in Dic and stays true from the start of that fill onward.
	/// </summary>
	protected static bool                                   msIsInit = false;
}
