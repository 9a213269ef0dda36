/*
 * Lazily loads one configuration asset from Resources for each reader type and caches it in a
 * static field. When the asset is missing, it falls back to an instance with default values.
 */
namespace TORVILOR
{
    using UnityEngine;

    /// <summary>
    /// 读取 Resources 中的配置资源 (ScriptableObject); 子类给出资源路径.
    /// 资源不存在时用默认值的实例.
    /// </summary>
    public abstract class IScriptableObjectReader<TReader, TAsset>
        where TReader : IScriptableObjectReader<TReader, TAsset>, new()
        where TAsset : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// A static field in a generic class gives each TReader/TAsset pair its own cached asset.
        /// </summary>
        private static TAsset msScriptableObject;

        public static TAsset ScriptableObject
        {
            get
            {
                if (msScriptableObject == null)
                {
                    // A throwaway TReader is created only to read its AssetPath, which is why the
                    // new() constraint is needed.
                    string path = new TReader().AssetPath;
                    msScriptableObject = Resources.Load<TAsset>(path);
                    if (msScriptableObject == null)
                    {
                        Debug.LogWarning("IScriptableObjectReader: no asset at Resources/" + path + ", using the defaults");
                        msScriptableObject = UnityEngine.ScriptableObject.CreateInstance<TAsset>();
                    }
                }
                return msScriptableObject;
            }
        }

        /// <summary>
        /// 资源在 Resources 下的路径 (不带扩展名)
        /// </summary>
        protected abstract string AssetPath { get; }
    }
}
