/*
 * Lists every non-empty map template as a MapGarde cell inside a ListScrollRect, with a title row
 * for each block of 20, and on start scrolls to the level whose key is NowKey. InstantiateItem
 * builds cells and stores them by model index, and UpdateItemInfo rebinds a cell to a data index
 * through SetMapTemplate. On the first open, tracked by a PlayerPrefs flag, ContentToMaxMap shows
 * a finger tutorial on cell 0 instead of scrolling. Picking a level opens MapBuilder, and the home
 * button returns to MapClassPanel.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Application = UnityEngine.Application;


public class MapListPanel : EffectWidget
{
    public ClassifyTemplate mClassifyTemplate;      //地图分类模板表

    private RectTransform mGardeModel;              //关卡模型
    private GameObject mGroupTitle;

    /// <summary>
    /// Keyed by model index, so a cell keeps its key while its data index changes.
    /// </summary>
    private Dictionary<int, MapGarde> mDic_MapGarde = new Dictionary<int, MapGarde>();      //模型对应的关卡
    private List<MapTemplate> lis_MapTemplate = new List<MapTemplate>();                //关卡数据集合

    public string NowKey = String.Empty;
    RectTransform Content;

    Animator fingerTween;
    Button HomeButton;
    ScrollRect mScrollRect;
    ListScrollRect mListView;
    /// <summary>
    /// Block size shared by the list view and the title math in InstantiateGroup.
    /// </summary>
    int mGroupItemCount = 20;
    /// <summary>
    /// Position of NowKey in the filtered list; -1 when no template has that key.
    /// </summary>
    int mMapGardeDataIndex;

    /// <summary>
    /// 第二句
    /// </summary>
    protected override void SuperOnStart()
    {
        base.SuperOnStart();//第一主函数

        InitUI();
        ContentToMaxMap();
    }

    /// <summary>
    /// 初始化关卡UI
    /// </summary>
    private void InitUI()
    {
        // The failure counter restarts each time the level list opens.
        GameArchives.TipsContinuousFailureCount = 0;

        mGardeModel = gameObject.FindComponent<RectTransform>("GardeModel");
        fingerTween = gameObject.FindComponent<Animator>("fingerTween");
        HomeButton = gameObject.FindComponent<Button>("BackHome");
        mListView = gameObject.FindComponent<ListScrollRect>("Content");
        mScrollRect = gameObject.FindComponent<ScrollRect>("Scroll View");
        Content = gameObject.FindComponent<RectTransform>("Content");

        InitEvent();

        // An empty NowKey falls back to the current level key.
        NowKey = NowKey == string.Empty ? GameArchives.GetNowLevelKey().ToString() : NowKey;
        mGroupTitle = WJUtils.FindGameObjectByNameInAllChildren(gameObject, "GroupTitle");
        gameObject.FindComponent<Text>("lb_classifyname").gameObject.SetActive(false);

        lis_MapTemplate = MapTemplate.Lis();
        // Empty templates are removed here, so data indices and groups count only real levels.
        lis_MapTemplate.RemoveAll(temp => temp.IsNull);

        // Searched after filtering, so the index matches the list that the view shows.
        mMapGardeDataIndex = lis_MapTemplate.FindIndex(temp => temp.key == NowKey);

        mListView.ED_UpdateItem += UpdateItemInfo;
        mListView.ListViewTranCount(lis_MapTemplate.Count, InstantiateItem, mGroupItemCount, InstantiateGroup);
    }

    /// <summary>
    /// 初始化UI事件
    /// </summary>
    void InitEvent()
    {
        HomeButton.onClick.AddListener(BackHome);
    }

    private Transform InstantiateItem(int modelIndex,int dataIndex)
    {
        MapTemplate temp = null;
        // If dataIndex is past the list, the index error is caught and temp stays null, so
        // MapGarde draws the cell blank until it is rebound.
        try
        {
            temp = lis_MapTemplate[dataIndex];
        }
        catch (Exception)
        {

        }
        // The clone is activated before MapGarde.Create, so its Awake runs while the component is
        // being added.
        RectTransform go = Instantiate(mGardeModel, mListView.transform);
        go.gameObject.SetActive(true);
        MapGarde item = MapGarde.Create(temp, go, SelectMap);
        item.name = modelIndex + string.Empty;
        // Dictionary.Add throws on a repeated model index, so each model index can be built once.
        mDic_MapGarde.Add(modelIndex, item);
        return item.transform;
    }

    private Transform InstantiateGroup(int dataIndex)
    {
        GameObject group = Instantiate(mGroupTitle);
        // The title takes the MapIndex of the block's first and last entries. For example, group 1
        // reads list items 20 and 39.
        Common.SetString(group, "lb_title", "@1068" ,
            lis_MapTemplate[dataIndex * mGroupItemCount].MapIndex,
            lis_MapTemplate[((dataIndex + 1) * mGroupItemCount) - 1].MapIndex);
        return group.transform;
    }

    private void UpdateItemInfo(int modelIndex,int dataIndex)
    {
        // An unknown model index, or a data index past the list end, leaves the cell untouched.
        if (mDic_MapGarde.ContainsKey(modelIndex))
        {
            if (lis_MapTemplate.Count > dataIndex)
            {
                mDic_MapGarde[modelIndex].SetMapTemplate = lis_MapTemplate[dataIndex];
            }
        }
    }

    private void ContentToMaxMap()
    {
        // First-open tutorial. Scrolling is switched off, the finger is placed on cell 0's pos
        // anchor, cell 0 is moved under NewPlayerTer, and the flag is saved. The method then
        // returns without scrolling, and later opens skip this branch.
        if (PlayerPrefs.GetInt("fingerTween", 0) == 0)
        {
            mScrollRect.enabled = false;
            mListView.enabled = false;
            fingerTween.gameObject.SetActive(true);
            gameObject.FindComponent<GraphicRaycaster>("Canvas").ignoreReversedGraphics = true;
            gameObject.FindComponent<Canvas>("Canvas").gameObject.SetActive(true);
            fingerTween.transform.parent = mDic_MapGarde[0].mPos.transform;
            fingerTween.transform.localPosition = Vector2.zero;
            fingerTween.Play("fingerclick");
            mDic_MapGarde[0].transform.parent = gameObject.FindComponent<RectTransform>("NewPlayerTer").transform;
            PlayerPrefs.SetInt("fingerTween", 1);
            PlayerPrefs.Save();
            return;
        }
        
        // Largest content offset: content height minus viewport height.
        float maxyAllowed = (Content.rect.height - mScrollRect.GetComponent<RectTransform>().rect.height); //页面最大位置
        float levelOff = mListView.GetAnchoredPositionByDataIndex(mMapGardeDataIndex).y; //最新关卡位置

        // The target is the content y minus the cell's y, capped at maxyAllowed. For example, with
        // content 3000 high and a viewport of 1000, the cap is 2000. At content y 0, a cell at y
        // -1500 gives 1500, and one at -2600 is capped to 2000.
        levelOff = (Content.anchoredPosition.y - levelOff) > maxyAllowed ? maxyAllowed : (Content.anchoredPosition.y - levelOff); //判断需要移动的距离
        // The content first jumps one viewport short of the target, floored at 0, so a target of
        // 1500 starts at 500 and 700 starts at 0.
        float result = levelOff - mScrollRect.GetComponent<RectTransform>().rect.height < 0 ? 0:levelOff - mScrollRect.GetComponent<RectTransform>().rect.height ;
        Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, result);
        
        // Tweens the remaining distance over 1 s with InOutCubic, then refreshes the list view at
        // the final position.
        DOTween.To(() => Content.anchoredPosition.y, (a) => { Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, a); }, levelOff, 1)
            .SetEase(Ease.InOutCubic).OnComplete(() =>

            {
                mListView.UpdateShow();
            });
    }
    
    void UpdateS()
    {
        mListView.UpdateShow();
    }
    /// <summary>
    /// 返回主菜单
    /// </summary>
    void BackHome()
    {
        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"),
            delegate(MapClassPanel panel)
            {
                // FromType 2 tells MapClassPanel it was reached from the level list.
                panel.FromType = 2;
            },PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    void SelectMap(MapTemplate temp)
    {
        // The offline block applies only on domestic ad channels and to keys numerically above
        // 1010. The key is parsed only when the first two conditions hold.
        if (GameArchives.IsDomesticAdChannel() && Application.internetReachability == NetworkReachability.NotReachable && Convert.ToInt32(temp.key) > 1010)
        {
            PopupTipsPanel.PopupTips("请连接网络以开放关卡");
            return;
        }
        PanelManager.Create<MapBuilder>("MapBuilder", GameObject.Find("Canvas"),
            delegate(MapBuilder render)
            {
                // The callback runs inside PanelManager.Create before the panel opens, and it also
                // records the chosen template in GameArchives.
                render.mClassifyTemplate = mClassifyTemplate;
                render.mMapTemplate = temp;
                GameArchives.NowMapTemplate = temp;
                MT.Track("levelStart", 1);
            },PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }
}
