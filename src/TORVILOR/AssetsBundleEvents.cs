namespace TORVILOR
{
    /// <summary>
    /// 更新开始前: 需要拷贝/下载的文件数
    /// </summary>
    public delegate void EventAssetsBundlePredownload(int count);

    /// <summary>
    /// 每个文件拷贝/下载完成: 文件相对路径 (如 "UI/common.assetbundle"), 第几个 (从 1 起), 总数
    /// </summary>
    public delegate void EventAssetsBundleDownload(string bundleName, int index, int count);

    /// <summary>
    /// 网络下载的总进度 0~1
    /// </summary>
    public delegate void EventAssetsBundleDownloadProgress(float progress);

    /// <summary>
    /// 更新结束: 是否成功
    /// </summary>
    public delegate void EventAssetsBundleUpdateFinish(bool success);
}
