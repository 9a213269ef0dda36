/*
 * Fills the persistent bundle folder from the copies shipped in StreamingAssets or from a web
 * server's manifest, and reports through the AssetsBundleEvents delegates. Each update method
 * builds its full list of names, announces the count, then writes each file through WriteBundle.
 * Any exception ends the loop, is logged and becomes finish(false); files already written stay in
 * place.
 */
namespace TORVILOR
{
    using UnityEngine;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Http;
    using System;

    /// <summary>
    /// 把 AssetBundle 文件拷贝/下载到 AssetsBundlePathSetting.AssetsBundleRootPath.
    /// 本地来源: Application.streamingAssetsPath/AssetsBundle, 目录结构与目标相同 (Scene/, UI/, Model/).
    /// 网络来源: 地址 (不带 "http://" 时补上) 下的清单 "&lt;地址&gt;/bundles.txt", 每行一个文件的相对路径
    /// (如 "UI/common.assetbundle", 空行与 '#' 开头的行忽略), 文件从 "&lt;地址&gt;/&lt;相对路径&gt;" 下载.
    /// 回调顺序: 先 predownload(文件数), 然后每个文件 download(相对路径, 第几个, 总数) (网络时再加 progress),
    /// 最后 finish(是否成功). 网络请求同步进行, 等服务器应答超时 3 秒 (不限文件传输时间); 服务器不应答时以 finish(false) 结束.
    /// </summary>
    public sealed class AssetsBundleUpdater : MonoBehaviour
    {
        public const string ManifestName = "bundles.txt";

        private const int TimeoutSeconds = 3;

        /// <summary>
        /// Created on the first Download and shared by every later request, so its Timeout is set
        /// only once.
        /// </summary>
        private static HttpClient msHttpClient;

        private static string StreamingAssetsBundlePath
        {
            get { return Application.streamingAssetsPath + "/" + AssetsBundlePathSetting.FolderName; }
        }

        /// <summary>
        /// 从 StreamingAssets 拷贝目标中没有或内容不同的文件
        /// </summary>
        public void UpdateBundleFromStreamingAssets(EventAssetsBundleDownload processCallback, EventAssetsBundlePredownload predownloadCallback, EventAssetsBundleUpdateFinish onFinishCallback)
        {
            // Stays true unless the try block throws, including a throw from a progress callback;
            // finish runs once either way.
            bool success = true;
            try
            {
                List<string> names = new List<string>();
                // Only files whose target is missing or differs byte for byte are queued, so an
                // unchanged folder gives predownload(0) and then finish(true) with no copies.
                foreach (string name in ListStreamingBundles())
                {
                    if (!IsSameFile(Path.Combine(StreamingAssetsBundlePath, name), Path.Combine(AssetsBundlePathSetting.AssetsBundleRootPath, name)))
                        names.Add(name);
                }

                if (predownloadCallback != null)
                    predownloadCallback(names.Count);

                for (int i = 0; i < names.Count; i++)
                {
                    // Names are copied in ordinal-sorted order, and the index starts at 1, so with
                    // 4 changed files the callbacks see 1/4 through 4/4.
                    CopyBundle(names[i]);
                    if (processCallback != null)
                        processCallback(names[i], i + 1, names.Count);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("AssetsBundleUpdater: update from StreamingAssets failed: " + e.Message);
                success = false;
            }

            if (onFinishCallback != null)
                onFinishCallback(success);
        }

        /// <summary>
        /// 从网络地址下载清单中的全部文件
        /// </summary>
        public void UpdateBundleFromWebService(string address, EventAssetsBundleDownload processCallback, EventAssetsBundlePredownload predownloadCallback, EventAssetsBundleUpdateFinish onFinishCallback, EventAssetsBundleDownloadProgress onDownloadProgressCallback)
        {
            bool success = true;
            try
            {
                // An address that already has a scheme is kept, and any other gets http. Trailing
                // slashes are cut so that joining with "/" never gives a double slash.
                string baseUrl = address.Contains("://") ? address : "http://" + address;
                baseUrl = baseUrl.TrimEnd('/');

                List<string> names = new List<string>();
                // Splitting on '\n' and trimming each line also drops a trailing '\r', so
                // manifests with Windows line ends give the same names.
                foreach (string line in ReadText(Download(baseUrl + "/" + ManifestName)).Split('\n'))
                {
                    string name = line.Trim();
                    if (name.Length > 0 && !name.StartsWith("#"))
                        names.Add(name);
                }

                if (predownloadCallback != null)
                    predownloadCallback(names.Count);

                // Unlike the StreamingAssets path, every listed file is downloaded and rewritten
                // without any comparison against what is already on disk.
                for (int i = 0; i < names.Count; i++)
                {
                    byte[] bytes = Download(baseUrl + "/" + names[i]);
                    WriteBundle(names[i], bytes);
                    if (processCallback != null)
                        processCallback(names[i], i + 1, names.Count);
                    // Progress counts finished files, not bytes: with 4 files it reports 0.25,
                    // 0.5, 0.75 and 1. An empty manifest reports no progress at all.
                    if (onDownloadProgressCallback != null)
                        onDownloadProgressCallback((float)(i + 1) / names.Count);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("AssetsBundleUpdater: update from " + address + " failed: " + e.Message);
                success = false;
            }

            if (onFinishCallback != null)
                onFinishCallback(success);
        }

        /// <summary>
        /// 清空目标目录, 再从 StreamingAssets 拷贝全部文件
        /// </summary>
        public void ForceReplaceBundleFromStreamingAssets()
        {
            try
            {
                // Deleting first removes bundles that are no longer shipped. Unlike the update
                // methods, this rethrows a failure after logging it, and no callback runs.
                if (Directory.Exists(AssetsBundlePathSetting.AssetsBundleRootPath))
                    Directory.Delete(AssetsBundlePathSetting.AssetsBundleRootPath, true);
                foreach (string name in ListStreamingBundles())
                    CopyBundle(name);
            }
            catch (Exception e)
            {
                Debug.LogError("AssetsBundleUpdater: force replace failed: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// StreamingAssets/AssetsBundle 下全部文件的相对路径 ('/' 分隔)
        /// </summary>
        private static List<string> ListStreamingBundles()
        {
            List<string> names = new List<string>();
            string root = StreamingAssetsBundlePath;
            if (!Directory.Exists(root))
                return names;
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                names.Add(Path.GetRelativePath(root, file).Replace('\\', '/'));
            names.Sort(StringComparer.Ordinal);
            return names;
        }

        private static bool IsSameFile(string source, string target)
        {
            if (!File.Exists(target))
                return false;
            // Files of different sizes are rejected before either is read; equal sizes fall back
            // to a full byte comparison.
            if (new FileInfo(source).Length != new FileInfo(target).Length)
                return false;
            return ((ReadOnlySpan<byte>)File.ReadAllBytes(source)).SequenceEqual(File.ReadAllBytes(target));
        }

        private static void CopyBundle(string name)
        {
            WriteBundle(name, File.ReadAllBytes(Path.Combine(StreamingAssetsBundlePath, name)));
        }

        private static void WriteBundle(string name, byte[] bytes)
        {
            // Both paths are made absolute so that '..' segments are resolved before the prefix
            // check. A name that would land outside the bundle root throws IOException, which ends
            // the update.
            string root = Path.GetFullPath(AssetsBundlePathSetting.AssetsBundleRootPath);
            string target = Path.GetFullPath(Path.Combine(root, name));
            if (!target.StartsWith(root + Path.DirectorySeparatorChar))
                throw new IOException("bundle path outside the bundle folder: " + name);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // Bytes go to a side file first and then replace the target in one overwriting move,
            // so a failed write leaves the old bundle rather than a truncated one.
            string temp = target + ".download";
            File.WriteAllBytes(temp, bytes);
            File.Move(temp, target, true);
        }

        private static byte[] Download(string url)
        {
            if (msHttpClient == null)
            {
                msHttpClient = new HttpClient();
                msHttpClient.Timeout = TimeSpan.FromSeconds(TimeoutSeconds);
            }
            // The calling thread blocks until the request completes. A non-success status becomes
            // an exception that carries the URL and status code.
            using (HttpResponseMessage response = msHttpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
            {
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException(url + ": " + (int)response.StatusCode + " " + response.ReasonPhrase);
                return response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
            }
        }

        private static string ReadText(byte[] bytes)
        {
            // Strips a leading byte-order mark so the first manifest name does not start with an
            // invisible character.
            return System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        }
    }
}
