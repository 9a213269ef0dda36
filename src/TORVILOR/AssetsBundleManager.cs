/*
 * Lazily created, hidden singleton that loads AssetBundles from disk for three categories (Model,
 * Scene, UI) and caches each one by name. It also caches the atlas objects instantiated from UI
 * bundles. The public static methods forward to private instance methods. The update methods first
 * unload every cached bundle and atlas, then hand the work to an AssetsBundleUpdater component
 * added in Awake. Awake also creates a bundle dictionary for each category, which LoadBundle
 * depends on.
 */
namespace TORVILOR
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.IO;
    using System;

    public sealed class AssetsBundleManager : MonoBehaviour
    {

        /// <summary>
        /// Quantity marks the count of categories; Awake creates a dictionary for each value below
        /// it. A new category must go before Quantity and needs a path case in LoadBundle.
        /// </summary>
        public enum AssetBundleType
        {
            Model = 0,
            Scene,
            UI,
            Quantity,
        }

        private AssetsBundleUpdater mAssetsBundleUpdater = default(AssetsBundleUpdater);
        /// <summary>
        /// The outer key is the category and the inner key is the bundle name. Each loaded bundle
        /// stays cached until UnloadBundles.
        /// </summary>
        private Dictionary<AssetBundleType, Dictionary<string, AssetBundle>> mAssetBundles = new Dictionary<AssetBundleType, Dictionary<string, AssetBundle>>();
        /// <summary>
        /// Atlas objects kept across scene loads, keyed by atlas name, and destroyed in
        /// UnloadBundles.
        /// </summary>
        private Dictionary<string, UIAtlas> mAtlasDic = new Dictionary<string, UIAtlas>();

        private static AssetsBundleManager sInstance = null;

        private AssetsBundleManager() { }

        private static AssetsBundleManager Instance
        {
            get
            {
                if (sInstance == null)
                {
                    // AddComponent runs Awake right away on the new active object, so the updater
                    // and dictionaries exist before the getter returns.
                    sInstance = new GameObject().AddComponent<AssetsBundleManager>();
                }

                return sInstance;
            }
        }
        #region APIs

        /// <summary>
        /// 清理缓存
        /// </summary>
        public static void ClearCache()
        {
            // Unloads everything, then deletes the bundle root directory recursively;
            // Directory.Delete throws if that directory does not exist.
            Instance._ClearCache();
        }

        /// <summary>
        /// 卸载所有的包含AssetBundle
        /// </summary>
        public static void UnloadAllBundles()
        {
            Instance.UnloadBundles();
        }

        /// <summary>
        /// 从本地更新AssetBundle
        /// </summary>
        public static void UpdateBundleFromStreamingAssets(EventAssetsBundleDownload processCallback, EventAssetsBundlePredownload predownloadCallback, EventAssetsBundleUpdateFinish onFinishCallback)
        {
            Instance._UpdateBundleFromStreamingAssets(processCallback,predownloadCallback, onFinishCallback);
        }

        /// <summary>
        /// 从指定地址更新AssetBundle
        /// </summary>
        /// <param name="ipAddress">URL地址</param>
        public static void UpdateBundleFromWebService(EventAssetsBundleDownload processCallback, EventAssetsBundlePredownload predownloadCallback, EventAssetsBundleUpdateFinish onFinishCallback, EventAssetsBundleDownloadProgress onDownloadProgressCallback, string ipAddress = "127.0.0.1")
        {
            // The address argument is moved to third position for the instance method; if omitted,
            // the default address is used.
            Instance._UpdateBundleFromWebService(processCallback, predownloadCallback, ipAddress, onFinishCallback, onDownloadProgressCallback);
        }

        /// <summary>
        /// 强制从本地更新AssetBundle
        /// </summary>
        public static void ForceReplaceBundleFromStreamingAssets()
        {
            Instance._ForceReplaceBundleFromStreamingAssets();
        }

        /// <summary>
        /// 加载场景
        /// </summary>
        /// <param name="sceneBundleName">场景名</param>
        public static bool LoadScene(string sceneBundleName)
        {
            return Instance._LoadScene(sceneBundleName);
        }

        /// <summary>
        /// 加载模型
        /// </summary>
        /// <param name="modelBundleName">模型包名称</param>
        /// <param name="objectName">模型名称</param>
        public static GameObject LoadModel(string modelBundleName, string objectName)
        {
            return Instance._LoadModel(modelBundleName, objectName);
        }


        /// <summary>
        /// 加载UI图集
        /// </summary>
        /// <param name="atlasName">图集名称</param>
        public static UIAtlas LoadUIAtlas(string atlasName)
        {
            return Instance._LoadUIAtlas(atlasName);
        }
        
        #endregion

        #region Internal Function

        private void _ClearCache()
        {
            UnloadBundles();
            Directory.Delete(AssetsBundlePathSetting.AssetsBundleRootPath, true);
        }

        private void _UpdateBundleFromStreamingAssets(EventAssetsBundleDownload processCallback, EventAssetsBundlePredownload predownloadCallback, EventAssetsBundleUpdateFinish onFinishCallback)
        {
            // Both caches are emptied before the updater runs, so later loads read the files again
            // instead of returning old entries.
            UnloadBundles();
            mAssetsBundleUpdater.UpdateBundleFromStreamingAssets(processCallback, predownloadCallback, onFinishCallback);
        }

        private void _UpdateBundleFromWebService(EventAssetsBundleDownload processCallback, EventAssetsBundlePredownload predownloadCallback, string ipAddress, EventAssetsBundleUpdateFinish onFinishCallback, EventAssetsBundleDownloadProgress onDownloadProgressCallback)
        {
            UnloadBundles();
            mAssetsBundleUpdater.UpdateBundleFromWebService(ipAddress, processCallback, predownloadCallback,onFinishCallback, onDownloadProgressCallback);
        }

        private void _ForceReplaceBundleFromStreamingAssets()
        {
            UnloadBundles();
            mAssetsBundleUpdater.ForceReplaceBundleFromStreamingAssets();
        }

        private bool  _LoadScene(string bundleName)
        {
            // Only loads and caches the scene bundle and reports whether that worked; opening the
            // scene is left to the caller.
            return LoadBundle(AssetBundleType.Scene, bundleName) != null;
        }

        private GameObject  _LoadModel(string bundleName, string  objectName)
        {
            AssetBundle mBundle = LoadBundle(AssetBundleType.Model, bundleName);
            if (mBundle)
            {
                // Each call instantiates a new copy of the named GameObject, while the bundle
                // itself stays cached.
                UnityEngine.Object mObject = mBundle.LoadAsset(objectName, typeof(GameObject));
                if (mObject != null)
                {
                    return (GameObject)Instantiate(mObject);
                }
            }
            return null;
        }

        private UIAtlas _LoadUIAtlas(string atlasName)
        {
            if (mAtlasDic.ContainsKey(atlasName))
            {
                // Every caller gets the same cached UIAtlas instance.
                return mAtlasDic[atlasName];
            }

            AssetBundle mBundle = LoadBundle(AssetBundleType.UI, atlasName);
            if (mBundle)
            {
                // The atlas prefab must have the same name as its bundle; for example, "Common"
                // reads UIPath + "/Common.assetbundle" and loads its "Common" GameObject.
                UnityEngine.Object mObject = mBundle.LoadAsset(atlasName, typeof(GameObject));

                if (mObject != null)
                {
                    GameObject atlasObj = (GameObject)Instantiate(mObject);
                    if (atlasObj)
                    {
                        // Keeps the atlas alive across scene changes until UnloadBundles destroys
                        // it.
                        DontDestroyOnLoad(atlasObj);
                        mAtlasDic.Add(atlasName, atlasObj.GetComponent<UIAtlas>());
                        return mAtlasDic[atlasName];
                    }
                }
            }

            return null;
        }
        
        private void UnloadBundles()
        {
            foreach (var dic in mAssetBundles)
            {
                foreach (var bundle in dic.Value)
                {
                    // Unload(true) also unloads assets already loaded from the bundle, so objects
                    // still using them can lose their meshes or textures.
                    bundle.Value.Unload(true);
                }
                // The inner dictionaries are emptied but kept, so LoadBundle still finds an entry
                // for every category.
                dic.Value.Clear();
            }
            foreach (var item in mAtlasDic)
            {
                Destroy(item.Value.gameObject);
            }
            mAtlasDic.Clear();
        }

        private AssetBundle LoadBundle(AssetBundleType type, string bundleName)
        {
            // The indexer would throw for a type missing from the dictionary; Awake adds every
            // type below Quantity.
            Dictionary<string, AssetBundle> dicBundles = mAssetBundles[type];

            if (dicBundles.ContainsKey(bundleName))
            {
                return dicBundles[bundleName];
            }

            string bundlePath = string.Empty;
            // For example, Model "tree" resolves to ModelPath + "/tree.assetbundle". Quantity has
            // no case here, so its path stays empty and the File.Exists check returns false.
            switch (type)
            {
                case AssetBundleType.Scene:
                    bundlePath = AssetsBundlePathSetting.ScenePath + "/" + bundleName + ".assetbundle";
                    break;
                case AssetBundleType.UI:
                    bundlePath = AssetsBundlePathSetting.UIPath + "/" + bundleName + ".assetbundle";
                    break;
                case AssetBundleType.Model:
                    bundlePath = AssetsBundlePathSetting.ModelPath + "/" + bundleName + ".assetbundle";
                    break;
            }

            // A missing file or a failed load returns null without caching anything, so the next
            // call tries again.
            if (File.Exists(bundlePath))
            {
                AssetBundle mBundle = AssetBundle.LoadFromFile(bundlePath);
                if (mBundle)
                {
                    dicBundles.Add(bundleName, mBundle);
                    return mBundle;
                }
            }

            return null;
        }

        private void Awake()
        {
            gameObject.name = "_Assets_Bundle_Manager";
            // Hidden from the Hierarchy and, through DontDestroyOnLoad, kept across scene loads so
            // that the caches survive.
            gameObject.hideFlags = HideFlags.HideInHierarchy;

            mAssetsBundleUpdater = gameObject.AddComponent<AssetsBundleUpdater>();

            DontDestroyOnLoad(gameObject);

            for (int i = 0; i < (int)AssetBundleType.Quantity; i++)
            {
                mAssetBundles.Add((AssetBundleType)i, new Dictionary<string, AssetBundle>());
            }
        }

        private void OnDestroy()
        {

            // Clearing the static field lets Instance build a fresh manager, with empty caches, if
            // this one is destroyed.
            sInstance = null;
        }

        #endregion
    }
}
