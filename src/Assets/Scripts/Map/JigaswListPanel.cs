/*
 * Shows every jigsaw template in a recycling scroll list. Start loads the templates, resolves the
 * current key, registers UpdateItemInfo and has the list create its items through InstantiateItem,
 * then scrolls to the current entry. Created items are kept by model index, so the list can rebind
 * them to other data as it scrolls. Picking an item opens the jigsaw controller with that
 * template.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JigaswListPanel : EffectWidget
{
    List<JigaswTemplate> lis_JigaswTemplate = new List<JigaswTemplate>();
    Dictionary<int, JigaswModel> mDic_JigaswModel = new Dictionary<int, JigaswModel>();
    int mMapGardeDataIndex;
    public string NowKey = string.Empty;
    Button HomeButton;
    ScrollRect mScrollRect;
    ListScrollRect mListView;
    RectTransform Content;

    // Use this for initialization
    void Start()
    {
        MT.Track("selectJigsaw", GameArchives.GetNowLevelKey().ToString(), GameArchives.GetJigsawNowLevelKey().ToString());
        lis_JigaswTemplate = JigaswTemplate.Lis();

        HomeButton = WJUtils.FindComponent<Button>(gameObject, "BackHome");
        HomeButton.onClick.AddListener(BackHome);
        mListView = WJUtils.FindComponent<ListScrollRect>(gameObject, "Content");
        mScrollRect = WJUtils.FindComponent<ScrollRect>(gameObject, "Scroll View");
        Content = WJUtils.FindComponent<RectTransform>(gameObject, "Content");
        // A key assigned to NowKey before Start takes priority; an empty key falls back to the
        // saved jigsaw level.
        NowKey = NowKey == string.Empty ? GameArchives.GetJigsawNowLevelKey().ToString() : NowKey;
        // FindIndex yields -1 when no template has this key, and that index is still used for the
        // scroll target.
        mMapGardeDataIndex = lis_JigaswTemplate.FindIndex(temp => temp.key == NowKey);
        mListView.ED_UpdateItem += UpdateItemInfo;
        mListView.ListViewTranCount(lis_JigaswTemplate.Count, InstantiateItem);
        ContentToMaxMap();
    }
    void ContentToMaxMap()
    {
        float dValue = Content.rect.height - mScrollRect.GetComponent<RectTransform>().rect.height;  //算出最大偏移值
        float aimValue = mListView.GetAnchoredPositionByDataIndex(mMapGardeDataIndex).y;
        // The distance to the target item is capped at the maximum offset; for example, with
        // content 3000 high and a view 1000 high, dValue is 2000, so a raw distance of 2500
        // becomes 2000.
        aimValue = Content.anchoredPosition.y - aimValue > dValue ? dValue : Content.anchoredPosition.y - aimValue;
        // The jump starts one view height short of the target, never below 0, so the tween only
        // animates the last stretch; a target of 2000 starts at 1000.
        float endValue = aimValue - mScrollRect.GetComponent<RectTransform>().rect.height < 0 ? 0 : aimValue - mScrollRect.GetComponent<RectTransform>().rect.height;
        Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, endValue);
        DOTween.To(() => Content.anchoredPosition.y, (a) => Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, a), aimValue, 1f).SetEase(Ease.InOutCubic)
            .OnComplete(() =>
            {
                // The visible items are refreshed once the scroll reaches its target.
                mListView.UpdateShow();
            });
    }
    /// <summary>
    /// 更新item显示，当滚动条发生当item显示发生变化时，框架会调用这个方法
    /// </summary>
    /// <param name="modelIndex">该model在M个item中的下标</param>
    /// <param name="dataIndex">该model显示的数据在n个数据中的下标</param>
    void UpdateItemInfo(int modelIndex, int dataIndex)
    {
        // Model indexes with no created item, and data indexes past the end of the list, are
        // ignored.
        if (mDic_JigaswModel.ContainsKey(modelIndex) && lis_JigaswTemplate.Count > dataIndex)
        {
            mDic_JigaswModel[modelIndex].SetJigaswTemplate = lis_JigaswTemplate[dataIndex];
        }
    }

    /// <summary>
    /// 实例化一个item
    /// </summary>
    /// <param name="modelIndex">该model在M个item中的下标</param>
    /// <param name="dataIndex">该model显示的数据在n个数据中的下标</param>
    /// <returns></returns>
    Transform InstantiateItem(int modelIndex, int dataIndex)
    {
        JigaswTemplate temp = null;
        // An out-of-range data index leaves temp null instead of throwing, and the item is still
        // created and registered.
        try { temp = lis_JigaswTemplate[dataIndex]; } catch (Exception) { }
        JigaswModel item = JigaswModel.Create(temp, mListView.gameObject,SelectMap);
        item.name = modelIndex + string.Empty;
        // Add throws if the same model index is instantiated twice.
        mDic_JigaswModel.Add(modelIndex, item);
        return item.transform;
    }
    void SelectMap(JigaswTemplate temp)
    {
        PanelManager.CreateOtherPanel<JigsawController>("JigsawController", GameObject.Find("Canvas"), panel => panel.mJigaswTemplate  = temp, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    void BackHome()
    {
        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), panel => panel.FromType = 4, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

}
