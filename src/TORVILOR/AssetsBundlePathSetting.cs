/*
 * Builds the device folders for AssetBundle files, all under the persistent data folder; each
 * property rebuilds its string from the root on every read.
 */
namespace TORVILOR
{
    using UnityEngine;

    /// <summary>
    /// AssetBundle 的存放路径: Application.persistentDataPath/AssetsBundle 下分 Scene, UI, Model 三个目录
    /// </summary>
    public static class AssetsBundlePathSetting
    {
        /// <summary>
        /// Also names the source folder under StreamingAssets that AssetsBundleUpdater copies from.
        /// </summary>
        public const string FolderName = "AssetsBundle";

        public static string AssetsBundleRootPath
        {
            get { return Application.persistentDataPath + "/" + FolderName; }
        }

        public static string ScenePath
        {
            get { return AssetsBundleRootPath + "/Scene"; }
        }

        public static string UIPath
        {
            get { return AssetsBundleRootPath + "/UI"; }
        }

        public static string ModelPath
        {
            get { return AssetsBundleRootPath + "/Model"; }
        }
    }
}
