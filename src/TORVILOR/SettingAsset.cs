namespace TORVILOR
{
    using UnityEngine;

    /// <summary>
    /// 游戏设置: 语言 ("Chinese" 用中文表, 其他用英文表) 与渠道开关
    /// </summary>
    public class SettingAsset : ScriptableObject
    {
        /// <summary>
        /// When no asset exists, the fallback instance from CreateInstance carries these initial
        /// values.
        /// </summary>
        public string Language = "English";

        public bool IsAuditPackage = false;             //审核包
        public bool IsAndroidPackage = false;           //安卓包
        public bool IsDomesticAdChannel = false;        //国内广告渠道
        public bool IsABTestingForB = false;            //AB测试B组
    }
}
