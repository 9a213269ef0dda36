/*
 * Opens and closes UI panels built from PanelTemplate prefabs, and keeps a static list of the open
 * ones with the tier of the current group. Create instantiates the prefab, adds the widget and
 * runs the caller's setup callback. OpenNewPanelAndCloseOldPanel then decides whether older panels
 * close, plays the in-tween, records the panel and turns off raycasts for all but the newest.
 * ClosePanel removes one entry and gives raycasts back to the newest panel of the current tier.
 * CreateOtherPanel keeps one extra panel outside the list, and LoadScene empties the list before a
 * scene switch.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 功能窗口管理器
/// </summary>
public class PanelManager : MonoBehaviour
{
    //层级约束(正在关闭的是一级，要被打开的二级。可被关闭的话是三级)打开失败无需关闭功能窗口
    //层级（-1可关闭任意窗口，0主画面，1基础功能画面，2特殊功能画面）

    //记录活动功能窗口层级
    private static int sNowPanelTier = -1;

    //列队记录打开的功能窗口
    static List<PanelInfo> sOpenPanels = new List<PanelInfo>();

    #region 管理器初始化

    static PanelManager sInstance = null;
    public static EffectWidget OtherPanel
    {
        get;
        set;
    }

    /// <summary>
    /// Builds the hidden, scene-surviving manager object once; later calls do nothing.
    /// </summary>
    public static void Initialize()
    {
        if (sInstance == null)
        {
            sInstance = new GameObject("_PanelManager_").AddComponent<PanelManager>();
            sInstance.gameObject.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(sInstance.gameObject);
        }
    }

    /// <summary>
    /// An unknown name returns null before anything is built. The new panel starts its in-tween
    /// before the old OtherPanel moves out over 0.3 s, so the two overlap. This panel is kept out
    /// of the open list and ignores tiers, and a CloseType other than MoveIn or FadeIn starts no
    /// tween.
    /// </summary>
    public static T CreateOtherPanel<T>(string panelName, GameObject parent, ED_1Param<T> callback = null, CloseType type = CloseType.MoveIn, float duration = 0.3F, Ease ease = Ease.InOutSine, ED_1Param<T> tweencallback = null, float delay = 0)
        where T : EffectWidget
    {
        PanelTemplate temp = PanelTemplate.Tem(panelName);
        if (temp == null)
        {
            return null;
        }
        GameObject go = Common.InstantiateDump(temp.PrefabPath, parent);
        T item = go.AddComponent<T>();
        if (callback != null)
        {
            callback(item);
        }

        switch (type)
        {
            case CloseType.MoveIn:
                item.MoveIn<T>(duration, ease, tweencallback, delay);
                break;
            case CloseType.FadeIn:
                item.FadeIn<T>(duration, ease, tweencallback, delay);
                break;
        }

        if (OtherPanel != null)
        {
            OtherPanel.MoveOutAndDestroy(.3f, Ease.InOutSine);
            OtherPanel = null;
        }
        OtherPanel = item;

        return item;
    }

    #endregion

    #region 管理器相应接口

    /// <summary>
    /// 创造窗口
    /// </summary>
    /// <param name="panelName">窗口名称</param>
    /// <param name="parent">窗口父类</param>
    /// <param name="callback">回调</param>
    /// <param name="type">类型</param>
    /// <param name="duration">tween耗时</param>
    /// <param name="ease">缓动曲线</param>
    /// <param name="tweencallback">tween结束回调</param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T Create<T>(string panelName, GameObject parent, ED_1Param<T> callback = null, CloseType type = CloseType.MoveIn, float duration = 0.3F, Ease ease = Ease.InOutSine, ED_1Param<T> tweencallback = null, float delay = 0)
        where T : EffectWidget
    {
        // An unknown panel name returns null without instantiating anything.
        PanelTemplate temp = PanelTemplate.Tem(panelName);
        if (temp == null)
        {
            return null;
        }
        GameObject go = Common.InstantiateDump(temp.PrefabPath, parent);
        T item = go.AddComponent<T>();
        // The callback runs before the panel is opened and recorded, so the fields it sets are in
        // place for the widget's own start.
        if (callback != null)
        {
            callback(item);
        }

        //打开功能窗口函数
        OpenNewPanelAndCloseOldPanel(item, temp, type, duration, ease, tweencallback, delay);
        return item;
    }


    /// <summary>
    /// 功能窗口处理函数
    /// </summary>
    /// <param name="newPanel">功能窗口</param>
    static void OpenNewPanelAndCloseOldPanel<T>(EffectWidget newPanel, PanelTemplate temp, CloseType type, float duration, Ease ease, ED_1Param<T> callback, float delay = 0)
     where T : EffectWidget
    {
        //如果该功能窗口等级不等于当前活动功能师徒层次 并且还不可跨层打开 1. 关闭所有功能窗口
        if (temp.Tier != sNowPanelTier && !temp.CanStrideTier)
        {
            // Example: opening a non-striding tier-2 panel while tier-1 panels are listed closes
            // them all.
            CloseAllOldPanel();
        }
        //如果该功能窗口已经打开，并且还不可以重复打开 2. 关闭所有功能窗口
        else if (sOpenPanels.Exists((PanelInfo pi) =>
        {
            return pi.tPanelTemplate.PanelName == temp.PanelName;
        })
        && !temp.CanRepeatOpen)
        {
            CloseAllOldPanel();
        }

        switch (type)
        {
            case CloseType.MoveIn:
                newPanel.MoveIn<T>(duration, ease, callback, delay);
                break;
            case CloseType.FadeIn:
                newPanel.FadeIn<T>(duration, ease, callback, delay);
                break;
        }
        //记录
        PanelInfo panelInfo = new PanelInfo(newPanel, temp);
        // The tier is taken only from a panel that opens into an empty list. A tier-striding panel
        // opened over others leaves sNowPanelTier unchanged.
        if (sOpenPanels.Count <= 0)
        {
            sNowPanelTier = temp.Tier;
        }
        sOpenPanels.Add(panelInfo);

        // Runs after the add, so the new panel is the last entry and keeps its raycasts.
        OpenPanelBlocksRaycasts();
    }

    /// <summary>
    /// 关闭所有功能窗口
    /// </summary>
    public static void CloseAllOldPanel()
    {
        // Each panel tweens out over 0.3 s while the list is emptied at once. sNowPanelTier keeps
        // its value until the next panel opens into the empty list.
        for (int i = 0; i < sOpenPanels.Count; i++)
        {
            sOpenPanels[i].cEffectWidget.MoveOutAndDestroy(0.3f, Ease.InOutSine);
        }
        sOpenPanels.Clear();
    }

    /// <summary>
    /// 关闭功能窗口
    /// </summary>
    /// <param name="panel">对象</param>
    /// <param name="type">关闭类型</param>
    /// <param name="duration">tween间隔</param>
    /// <param name="ease">缓动曲线</param>
    /// <param name="callback">回调</param>
    public static void ClosePanel(EffectWidget panel, CloseType type = CloseType.MoveOutAndDestroy, float duration = 0.3F, Ease ease = Ease.InOutSine, ED_Void callback = null)
    {
        // Matches by reference and handles the first match only; a panel not in the list is
        // ignored.
        for (int i = 0; i < sOpenPanels.Count; i++)
        {
            if (sOpenPanels[i].cEffectWidget == panel)
            {
                switch (type)
                {
                    // None destroys at once. MoveIn or FadeIn match no case, so the panel is only
                    // removed from the list.
                    case CloseType.None:
                        Destroy(sOpenPanels[i].cEffectWidget.gameObject);
                        break;
                    case CloseType.MoveOutAndDestroy:
                        sOpenPanels[i].cEffectWidget.MoveOutAndDestroy(duration, ease, callback);
                        break;
                    case CloseType.FadeOutAndDestroy:
                        sOpenPanels[i].cEffectWidget.FadeOutAndDestroy(duration, ease, callback);
                        break;
                }
                sOpenPanels.RemoveAt(i);
                ClosePanelBlocksRaycasts();
                // Stops right after RemoveAt, since the list indices have shifted.
                break;
            }
        }
    }

    public static void ClosePanelBlocksRaycasts()
    {
        // Scans newest first and re-enables raycasts on the first entry of the current tier;
        // entries of other tiers are skipped.
        for (int i = sOpenPanels.Count - 1; i >= 0; i--)
        {
            if (sOpenPanels[i].tPanelTemplate.Tier == sNowPanelTier)
            {
                sOpenPanels[i].cEffectWidget.SetBlocksRaycasts(true);
                break;
            }
        }
    }

    public static void OpenPanelBlocksRaycasts()
    {
        for (int i = 0; i < sOpenPanels.Count; i++)
        {
            // Every entry except the last loses raycasts. With three open, indices 0 and 1 are
            // blocked and index 2 keeps its setting.
            if (i <= (sOpenPanels.Count - 2))
            {
                sOpenPanels[i].cEffectWidget.SetBlocksRaycasts(false);
            }
        }
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    /// <param name="sceneName">场景名称</param>
    public static void LoadScene(string sceneName)
    {
        // Empties the list without destroying the entries; OtherPanel and sNowPanelTier keep their
        // values across the load.
        sOpenPanels.Clear();
        SceneManager.LoadScene(sceneName);
    }
    #endregion

    #region 格式

    /// <summary>
    /// 功能窗口结构图
    /// </summary>
    class PanelInfo
    {
        //设计信息(prefab,层级，动画类型(可反入栈))
        public PanelTemplate tPanelTemplate;
        public EffectWidget cEffectWidget;

        public PanelInfo(EffectWidget newPanel, PanelTemplate temp)
        {
            this.tPanelTemplate = temp;
            this.cEffectWidget = newPanel;
        }
    }

    /// <summary>
    /// MoveIn and FadeIn are used when opening, and None, MoveOutAndDestroy and FadeOutAndDestroy
    /// by ClosePanel.
    /// </summary>
    public enum CloseType
    {
        None,
        MoveIn,
        FadeIn,
        MoveOutAndDestroy,
        FadeOutAndDestroy,
    }
    #endregion
}
