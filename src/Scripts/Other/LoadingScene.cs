/*
 * Reports through IsLoading whether a LoadingScene exists: Awake stores the newest instance, and
 * OnDestroy clears it only if that instance is still the stored one.
 */
using UnityEngine;

/// <summary>
/// 加载场景的界面: 只在加载场景时存在于场景中. 这里的游戏不切换场景, 所以平时没有它.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    private static LoadingScene sLoadingScene;

    /// <summary>
    /// 是否正在加载场景
    /// </summary>
    public static bool IsLoading
    {
        get { return sLoadingScene != null; }
    }

    void Awake()
    {
        sLoadingScene = this;
    }

    void OnDestroy()
    {
        if (sLoadingScene == this)
        {
            sLoadingScene = null;
        }
    }
}
