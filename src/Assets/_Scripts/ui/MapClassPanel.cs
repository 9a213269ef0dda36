/*
 * Shows the mode-selection screen. General mode opens the level list. Endless mode opens the
 * jigsaw list once enough levels are passed or the build is an audit package; otherwise it shows a
 * popup with the number of levels still needed. SuperOnStart looks up the widgets, fixes the
 * endless lock state and the "new" badges, then wires the buttons, and each button leaves through
 * PanelManager.Create with a 0.3 s MoveIn. The badges read PlayerPrefs flags that the matching
 * click handlers set to 1, so a badge is gone the next time the panel is built.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapClassPanel : EffectWidget
{
    private Button Btn_Back;
    private Button Btn_General;
    private Button Btn_Endless;
    private Button Btn_Comesoon;                                                //待续按钮
    private Button Btn_Close;                                                            //关闭按钮
    private Animator tipsAnimator;                                                      //动画
    private Text lb_Needstar;                                                           //需要的星星文字
    private GameObject mTipsPopup;                                                      //弹出
    /// <summary>
    /// Computed once in InitEndLessUI and not refreshed while this panel exists.
    /// </summary>
    private bool IsUnLock;                                                              //是否解锁
    /// <summary>
    /// Copied from GameArchives at start and reused by OnClickEndless to work out how many levels
    /// remain.
    /// </summary>
    private int NeedLevelCount;
    public int FromType = -1;                                                       //来自何处-1未知2基础进入1常规

    /// <summary>
    /// 第一句
    /// </summary>

    protected override void SuperOnAwake()
    {
        base.SuperOnAwake();
    }

    /// <summary>
    /// 第二句
    /// </summary>
    protected override void SuperOnStart()
    {
        base.SuperOnStart();//第一主函数

        // Order matters: InitEndLessUI uses mTipsPopup found by InitUI, and InitEvent needs every
        // button to be found first.
        InitUI();
        InitEndLessUI();
        InitEvent();
    }

    /// <summary>
    /// 加载游戏图片资源
    /// </summary>
    private void InitUI()
    {
        Btn_Back = WJUtils.FindComponent<Button>(gameObject, "btn_back");
        Btn_General = WJUtils.FindComponent<Button>(gameObject, "btn_general");
        Btn_Endless = WJUtils.FindComponent<Button>(gameObject, "btn_endless");
        Btn_Comesoon = WJUtils.FindComponent<Button>(gameObject, "btn_comesoon");
        mTipsPopup = WJUtils.FindGameObjectByName(gameObject, "TipsPopup");
        tipsAnimator = WJUtils.FindComponent<Animator>(mTipsPopup, "tipsAnimator");
        lb_Needstar = WJUtils.FindComponent<Text>(mTipsPopup, "needstar");
        Btn_Close = WJUtils.FindComponent<Button>(mTipsPopup, "btn_close");
        RectTransform generalTransform = WJUtils.FindComponent<RectTransform>(gameObject, "general");
        // The general-mode badge stays visible until OnClickGeneral stores 1 under the
        // AddMap_1.0.5 key.
        WJUtils.FindGameObjectByName(generalTransform.gameObject, "new")
            .SetActive(!(PlayerPrefs.GetInt("AddMap_1.0.5", 0) == 1));
        
        // The popup's back button and its close button, wired in InitEvent, both run TipsBack.
        mTipsPopup.FindComponent<Button>("btn_back").onClick.AddListener(TipsBack);
        // Fills levelSlider through format key @1040 with the passed-level count and the
        // map-template count minus one.
        Common.SetString(gameObject, "levelSlider", "@1040", GameArchives.GetPassLevelCount(),
            MapTemplate.Lis().Count - 1);

        // Stays hidden until a locked endless click opens it.
        mTipsPopup.SetActive(false);

        // The same audit flag also unlocks endless mode in InitEndLessUI.
        if (GameArchives.IsAuditPackage())
        {
            Btn_Comesoon.gameObject.SetActive(false);
        }
    }

    private void InitEndLessUI()
    {
        NeedLevelCount = GameArchives.UnLockEndlessLevelCount;
        // Either condition unlocks. For example, if 30 levels are needed, 30 passed unlocks and 29
        // does not, unless the audit flag is set.
        IsUnLock = GameArchives.GetPassLevelCount() >= NeedLevelCount || GameArchives.IsAuditPackage();
        Common.SetString(mTipsPopup.gameObject, "lockTips", "@1078");
        RectTransform endless = WJUtils.FindComponent<RectTransform>(gameObject, "endless");
        Text lbScore = WJUtils.FindComponent<Text>(endless.gameObject, "lb_score");
        // The mask covers the endless button only while it is locked.
        WJUtils.FindComponent<RectTransform>(endless.gameObject, "ModeMask").gameObject.SetActive(!IsUnLock);
        if (IsUnLock)
        {
            lbScore.text = string.Format(Common.GetString("@1040"), GameArchives.GetJigsawPassLevelCount(), JigaswTemplate.Lis().Count - 1);
            // The badge hides only when IsOpenJigsaw is 1 and the AddJigaswMap_1.0.6 flag is 1,
            // and OnClickEndless sets both on its unlocked path.
            WJUtils.FindGameObjectByName(endless.gameObject, "new").SetActive( GameArchives.IsOpenJigsaw != 1 || !(PlayerPrefs.GetInt("AddJigaswMap_1.0.6", 0) == 1));

        }
        else
        {
            // A locked mode shows no badge and a blank score.
            WJUtils.FindGameObjectByName(endless.gameObject, "new").SetActive(false);
            lbScore.text = string.Empty;
        }
    }

    /// <summary>
    /// 加载游戏事件
    /// </summary>
    private void InitEvent()
    {
        Btn_Back.onClick.AddListener(OnClickBack);
        Btn_General.onClick.AddListener(OnClickGeneral);
        Btn_Endless.onClick.AddListener(OnClickEndless);
        Btn_Comesoon.onClick.AddListener(OnClickComesoon);
        Btn_Close.onClick.AddListener(TipsBack);
    }

    /// <summary>
    /// 玩家点击返回按钮
    /// </summary>
    private void OnClickBack()
    {
        PanelManager.Create<GameHome>("GameHome", GameObject.Find("Canvas"), null,PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }

    /// <summary>
    /// 玩家点击常规按钮
    /// </summary>
    private void OnClickGeneral()
    {
        if (PlayerPrefs.GetInt("AddMap_1.0.5", 0) != 1)
        {
            PlayerPrefs.SetInt("AddMap_1.0.5", 1);
        }

        // The callback hands MapListPanel the current level key. If NowKey were left empty,
        // MapListPanel would fall back to the same key.
        PanelManager.Create<MapListPanel>("MapListPanel", GameObject.Find("Canvas"), delegate (MapListPanel panel)
        {
            panel.NowKey = GameArchives.GetNowLevelKey().ToString();
        },PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);

        // The third MT.Track argument is 1 here; OnClickEndless passes 4 when unlocked and 5 when
        // locked.
        MT.Track("selectMode", FromType,1,GameArchives.GetAllStarCount());
    }


    /// <summary>
    /// 玩家点击无尽按钮
    /// </summary>
    private void OnClickEndless()
    {
        if (IsUnLock)
        {
            if (PlayerPrefs.GetInt("AddJigaswMap_1.0.6", 0) != 1)
            {
                PlayerPrefs.SetInt("AddJigaswMap_1.0.6", 1);
            }

            MT.Track("selectMode", FromType, 4,GameArchives.GetAllStarCount());
            GameArchives.IsOpenJigsaw = 1;
            PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"),null, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
        }
        else
        {
            MT.Track("selectMode", FromType, 5,GameArchives.GetAllStarCount());
            // Formats @1077 with the levels still missing. With NeedLevelCount 30 and 22 passed,
            // it receives 8.
            lb_Needstar.text = string.Format(Common.GetString("@1077"), NeedLevelCount - GameArchives.GetPassLevelCount());
            mTipsPopup.SetActive(true);
            tipsAnimator.Play("mapclasstipspopup");
        }
    }

    /// <summary>
    /// Pressing the U key marks the needed-star label's vertices dirty, so UGUI rebuilds that text
    /// mesh.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown("u"))
        {
            lb_Needstar.SetVerticesDirty();
        }
    }

    /// <summary>
    /// Only hides the popup; its label keeps the last text until the next locked click rewrites it.
    /// </summary>
    private void TipsBack()
    {
        mTipsPopup.SetActive(false);
    }

    /// <summary>
    /// 玩家点击待续按钮
    /// </summary>
    private void OnClickComesoon()
    {
        PopupTipsPanel.PopupTips(Common.GetString("@1029"));
    }
}
