/*
 * Offers to continue a jigsaw map. On start it draws the modules already completed onto their tier
 * containers, then runs a 10-second countdown on the Progress image. Event_Continue is raised at
 * most once and then nulled: false when the countdown ends, the mask is tapped or the reward video
 * does not unlock; true when it unlocks. mJigaswTemplate, mJigaswModelueTemplate and mAllGarde
 * must be set before start, since InitUI reads them at once.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 继续当前拼图地图
/// </summary>
public class JigsawContinue : EffectWidget
{
    /// <summary>
    /// 当前星级
    /// </summary>
    public int mAllGarde;
    /// <summary>
    /// 显示的拼图模块
    /// </summary>
    public JigaswModelueTemplate mJigaswModelueTemplate;

    public ED_Void_B Event_Continue;

    public JigaswTemplate mJigaswTemplate;

    bool isCloseThis;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitUI();
    }
    Image mProgress;
    void InitUI()
    {
        WJUtils.FindComponent<Button>(gameObject, "Btn_Continue").onClick.AddListener(OnClickContinue);
        RawImage MapModel = WJUtils.FindComponent<RawImage>(gameObject, "MapIcon");
        RectTransform MapIconParent = WJUtils.FindComponent<RectTransform>(gameObject, "MapIconParent");
        RectTransform BtnContinueNow = WJUtils.FindComponent<RectTransform>(gameObject, "Btn_Continue");
        string[] lis_modelKey = mJigaswTemplate.ModuleMapKey.Split(',');
        // The question mark shows only when no module is completed.
        WJUtils.FindComponent<Image>(gameObject, "sp_question").gameObject.SetActive(mAllGarde == 0);
        for (int i = 0; i < lis_modelKey.Length; i++)
        {
            // Only modules whose index is below mAllGarde are drawn; with mAllGarde 3, the first
            // three keys.
            if (mAllGarde > i)
            {
                JigaswModelueTemplate tem = JigaswModelueTemplate.Tem(lis_modelKey[i]);
                // The parent is the child of MapIconParent whose name is the module's tier number.
                RawImage icon = Instantiate(MapModel, WJUtils.FindComponent<RectTransform>(MapIconParent.gameObject, tem.Tier.ToString()).transform);
                icon.gameObject.SetActive(true);
                icon.name = tem.key;
                icon.texture = Common_Locality.GetJigaswTexture(tem.WinTexture);
                RectTransform rect = icon.GetComponent<RectTransform>();
                string[] mapRectStr = tem.MapRect.Split(',');
                rect.anchoredPosition = new Vector2(float.Parse(mapRectStr[0], CultureInfo.InvariantCulture), float.Parse(mapRectStr[1], CultureInfo.InvariantCulture));
                // The third MapRect field is used for both width and height, so the icon is
                // square.
                rect.sizeDelta = new Vector2(float.Parse(mapRectStr[2], CultureInfo.InvariantCulture), float.Parse(mapRectStr[2], CultureInfo.InvariantCulture));
            }
        }
        Common.SetString(gameObject, "plan", "@Jigasw_" + mJigaswModelueTemplate.MapIndex);
        WJUtils.FindComponent<Image>(gameObject, "bg_continue").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, Common.GetString("@1047"));

        mProgress = WJUtils.FindComponent<Image>(gameObject, "Progress");
        ContinueMT(5, 8);
        // The tween carries mProgress as its id so OnClickContinue can stop it by that id.
        DOTween.To(() => mProgress.fillAmount, f => mProgress.fillAmount = f, 0, 10).SetEase(Ease.Linear).SetId(mProgress).OnComplete(()=> {
            ContinueMT(7, 8);
            if (Event_Continue != null)
            {
                Event_Continue(false);
                Event_Continue = null;
            }
        });
        // Tapping the mask declines the offer, the same as letting the countdown run out.
        WJUtils.FindComponent<UGUIEvent>(gameObject, "mask").onPointerClick += (x) =>
        {
            ContinueMT(8, 8);
            if (Event_Continue != null)
            {
                Event_Continue(false);
                Event_Continue = null;
            }
        };
    }
    private void OnClickContinue()
    {
        // The countdown is stopped first so its completion cannot raise false while the video
        // plays.
        DOTween.Kill(mProgress);
        WJUtils.OnGetFreeRewardVideoClose += OnGetFreeRewardVideoClose;
        // Key and map index are joined with ";", the same form used in tracking; the close handler
        // checks the key passed back.
        WJUtils.PlayGetFreeRewardVideo("getJigsawLife_" + mJigaswTemplate.key + ";" + mJigaswModelueTemplate.MapIndex, true);
        ContinueMT(6, 8);
    }
    private void OnGetFreeRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        // The handler unsubscribes at once so it runs only once per video.
        WJUtils.OnGetFreeRewardVideoClose -= OnGetFreeRewardVideoClose;
        if (WJUtils.IsGetFreeUnlocked(getFreeLockKey))
        {
            // KillAll stops every running tween, not just the countdown.
            DOTween.KillAll();
            if (Event_Continue != null)
            {
                Event_Continue(true);
                Event_Continue = null;
            }
        }
        else
        {
            if (Event_Continue != null)
            {
                Event_Continue(false);
                Event_Continue = null;
            }
            MT.TrackJigaswADS(3, 8, mJigaswTemplate.key + ";" + mJigaswModelueTemplate.MapIndex, MT.ADS_FAILED.UserCancel);
        }
    }

    void ContinueMT(int action,int source)
    {
        // Each event carries the template key and map index joined with ";".
        MT.TrackJigaswADS(action, source, mJigaswTemplate.key + ";" + mJigaswModelueTemplate.MapIndex, MT.ADS_FAILED.None);
    }
}
