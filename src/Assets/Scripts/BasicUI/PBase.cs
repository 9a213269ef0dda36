/*
 * Base MonoBehaviour for NGUI panels that blocks input until loading ends and keeps banner ads
 * showing. On Awake it turns off multi-touch on each UICamera it finds and builds a full-screen
 * event mask under "UI Root". On Start it plays the background music and polls every 0.1 s until
 * LoadingScene.IsLoading is false; it then hides the mask and calls OnFinishLoading once. Outside
 * audit packages it also re-shows the banner every 2 s whenever it is hidden. Subclasses override
 * the Super* hooks and should call base, or this setup and teardown is skipped.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 底层面板, 所有面板都应该继承此类
/// </summary>
public class PBase : MonoBehaviour
{
    /// <summary>
    /// Lives under "UI Root" rather than under this panel, so SuperDestroy has to destroy it
    /// explicitly.
    /// </summary>
    protected UIPanel mEventMask;
    /// <summary>
    /// Position passed to Common.ShowAds on every banner retry; subclasses may change it before the
    /// first retry at 2 s.
    /// </summary>
    protected Common.AdsPosition mAdPos = Common.AdsPosition.Bottom;

    void Awake()
    {
        SuperAwake();
    }

    void Start()
    {
        SuperStart();
        Common.PlayBackground("BGM:bg");
    }

    void OnDestroy()
    {
        SuperDestroy();
    }

    protected virtual void SuperAwake()
    {
        CloseTheMultiTouch();
        AutoInitEventMask();
    }

    protected virtual void SuperStart()
    {
        if(GameArchives.IsAuditPackage() == false)
            InvokeRepeating("OnBannerShow", 2f, 2f);
        // Runs until OnIsLoadingCheck cancels it.
        InvokeRepeating("OnIsLoadingCheck", 0.1f, 0.1f);
    }

    protected virtual void OnFinishLoading()
    {

    }

    protected virtual void SuperDestroy()
    {
        // KillAll stops every DOTween tween in the scene, not only this panel's.
        DOTween.KillAll(false);
        WJSound2D.StopAllEffect();
        if(mEventMask)
        {
            Destroy(mEventMask.gameObject);
        }
    }

    protected void AutoInitEventMask()
    {
        // Calling this again replaces the old mask, so only one mask exists per panel.
        if(mEventMask != null)
        {
            Destroy(mEventMask.gameObject);
        }
        mEventMask = NGUITools.AddChild<UIPanel>(GameObject.Find("UI Root"));
        mEventMask.name = "Event Mask";
        // The high depth and the 9999×9999 collider below make the mask catch taps before the
        // controls beneath it.
        mEventMask.depth = 999;
        mEventMask.gameObject.SetActive(true);
        UIWidget widget = NGUITools.AddChild<UIWidget>(mEventMask.gameObject);
        widget.gameObject.AddComponent<BoxCollider>().size = new Vector3(9999, 9999);
    }

    void LateUpdate()
    {
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            // While loading, Escape is ignored; otherwise it is forwarded to the platform action
            // with code 16.
            if(LoadingScene.IsLoading == false)
                WJUtils.CallAction_Void(16, string.Empty);
        }
    }

    protected void OnBannerShow()
    {
        if(WJUtils.IsAdsVisible() == false)
            ShowAds();
    }

    protected void OnIsLoadingCheck()
    {
        // The first tick that sees loading finished hides the mask, stops the polling and calls
        // OnFinishLoading, so the hook runs once per Start.
        if(LoadingScene.IsLoading == false)
        {
            if(mEventMask)
            {
                mEventMask.gameObject.SetActive(false);
            }
            CancelInvoke("OnIsLoadingCheck");
            OnFinishLoading();
        }
    }

    protected void SetSceneTouchEnable(bool enable)
    {
        // enable=true hides the mask. mEventMask must already exist, which SuperAwake ensures.
        mEventMask.gameObject.SetActive(!enable);
    }

    protected void ShowAds()
    {
        Common.ShowAds(mAdPos);
    }

    protected void HideAds()
    {
        WJUtils.HideAds();
    }

    /// <summary>
    /// 开启多点触摸(默认为false)
    /// </summary>
    protected void OpenTheMultiTouch()
    {
        UICamera[] cameraArray = FindObjectsOfType<UICamera>();
        for (int i = 0; i < cameraArray.Length; i++)
        {
            cameraArray[i].allowMultiTouch = true;
        }
    }

    /// <summary>
    /// 关闭多点触摸
    /// </summary>
    protected void CloseTheMultiTouch()
    {
        UICamera[] cameraArray = FindObjectsOfType<UICamera>();
        for (int i = 0; i < cameraArray.Length; i++)
        {
            cameraArray[i].allowMultiTouch = false;
        }
    }
}
