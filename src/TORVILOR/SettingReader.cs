/*
 * Points the generic reader at the settings asset, so SettingReader.ScriptableObject returns the
 * cached game settings.
 */
namespace TORVILOR
{
    /// <summary>
    /// 读取游戏设置 Resources/Settings/SettingAsset
    /// </summary>
    public sealed class SettingReader : IScriptableObjectReader<SettingReader, SettingAsset>
    {
        protected override string AssetPath
        {
            get { return "Settings/SettingAsset"; }
        }
    }
}
