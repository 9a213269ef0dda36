/*
 * Animates popup windows: a "content" child scales, fades or slides in and out over a dimming
 * "mask" sprite, driven by DOTween. Awake increments a static popup counter, which OnDestroy
 * decrements. It then runs SuperAwake, which finds content and mask, deactivates the object and
 * adds a full-screen click-blocking widget. Show picks a show animation by PopupMode and calls
 * OnBeginShow to play a sound and activate the blocker and object. When the animation ends,
 * OnShowedOver drops the blocker. Hide plays the animation matching the mode stored by the last
 * Show, deactivates the object in OnHidedOver, and can destroy it.
 */
using UnityEngine;
using DG.Tweening;

public class PopupBoxBase : MonoBehaviour
{
    /// <summary>
    /// Target alpha for FadeinMask. FadeoutMask always fades the mask back to 0.
    /// </summary>
    protected float mMaskAlpha = 0.45f;
    protected UISprite mMask;
    protected GameObject mContent;
    protected UIWidget mEventMask;
    protected UIWidget mContentWidget;
    /// <summary>
    /// Set to true in OnShowedOver and back to false in OnHidedOver, so it stays false while either
    /// animation is still running.
    /// </summary>
    protected bool mIsShowed = false;

    /// <summary>
    /// Shared across all subclasses. It counts popups that have run Awake and have not yet been
    /// destroyed.
    /// </summary>
    public static int PopupCount = 0;

    public enum PopupMode
    {
        ScaleOutback,
        ScaleOutbackWithAlpha,
        RotateMoveWithAlpha
    }
    protected PopupMode mPopupMode = PopupMode.ScaleOutback;

    /// <summary>
    /// Shared signature of the six Show_/Hide_ animation methods. Show and Hide use it to pick one
    /// by mode and hand it their completion action.
    /// </summary>
    protected delegate void EventPopupModeCallback(ED_Void callback);
 
    /// <summary>
    /// Awake and Start are not virtual. Subclasses extend SuperAwake and SuperStart instead, so the
    /// counter update always runs.
    /// </summary>
    protected void Awake()
    {
        PopupCount++;

        SuperAwake();
    }

    protected void Start()
    {
        SuperStart();
    }

    protected void OnDestroy()
    {
        PopupCount--;
    }

    //--------------------------------------------------------------------------

    protected virtual void SuperAwake()
    {
        // Content is required: the next line reads its UIWidget, and every animation tweens its
        // transform.
        mContent = WJUtils.FindGameObjectByName(gameObject, "content");
        if (mContent == null)
            Debug.LogError("Need a content in the gameobject!");
        mContentWidget = mContent.GetComponent<UIWidget>();

        GameObject mask_temp = WJUtils.FindGameObjectByName(gameObject, "mask");
        mMask = mask_temp.GetComponent<UISprite>();
        if (mMask == null)
            Debug.LogError("Need a mask in the gameobject!");

        // The popup starts inactive. OnBeginShow reactivates it when a Show begins.
        gameObject.SetActive(false);

        //防止连续点击多次
        mEventMask = NGUITools.AddChild<UIWidget>(gameObject);
        // A 9999-unit collider at depth 999 covers the screen above the popup's widgets, so taps
        // during a transition are swallowed. It starts active and is lowered only by OnShowedOver
        // or OnHidedOver.
        mEventMask.gameObject.AddComponent<BoxCollider>().size = new Vector3(9999, 9999);
        mEventMask.depth = 999;
        mEventMask.name = "PopupMenu Event Mask";
        mEventMask.gameObject.SetActive(true);
    }

    protected virtual void SuperStart()
    { }

    protected virtual void OnShowedOver()
    {
        // Input is unblocked only once the show animation has finished.
        mEventMask.gameObject.SetActive(false);
        mIsShowed = true;
    }

    protected virtual void OnHidedOver()
    {
        //关闭弹出菜单
        gameObject.SetActive(false);

        //关闭不可点击的菜单
        mEventMask.gameObject.SetActive(false);

        mIsShowed = false;
    }

    protected virtual void OnBeginShow()
    {
        Common.PlaySoundEffect("Common:popup");

        // The blocker is raised before the object becomes visible, so no click reaches the popup
        // mid-animation.
        mEventMask.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    protected virtual void OnBeginHide()
    {
        Common.PlaySoundEffect("Common:close");

        // The blocker stays up for the whole hide. OnHidedOver clears it together with the object.
        mEventMask.gameObject.SetActive(true);
    }

    protected void FadeinMask(float duration)
    {
        // Running mask tweens are killed without completing, so a new fade does not fight an old
        // one. SetId(mMask) tags the new tween so the next call can find it.
        DOTween.Kill(mMask, false);
        // Fade-in always restarts from 0. Fade-out instead starts from the current alpha, so an
        // interrupted fade-in fades out from wherever it reached.
        mMask.alpha = 0;
        DOTween.To(() => mMask.alpha, a => mMask.alpha = a, mMaskAlpha, duration).SetEase(Ease.InOutSine).SetId(mMask);
    }

    protected void FadeoutMask(float duration)
    {
        DOTween.Kill(mMask, false);
        DOTween.To(() => mMask.alpha, a => mMask.alpha = a, 0, duration).SetEase(Ease.Linear).SetId(mMask);
    }

    //--------------------------------------------------------------------------

    protected void Show_ScaleOutback(ED_Void callback)
    {
        //首先设置缩放
        mContent.transform.localScale = Vector3.one * 0.3f;

        //缩放动画
        DOTween.Kill(mContent.transform, false);
        // The scale runs from 0.3 to 1 over 0.6 s with an OutBack overshoot. Its completion is the
        // show-done signal, so the caller is notified while the 1 s mask fade is still running.
        mContent.transform.DOScale(1f, 0.6f).SetEase(Ease.OutBack).OnComplete(()=>{
            //显示动画完成
            if (callback != null)
                callback();
        });

        //更新遮罩背景
        FadeinMask(1f);
    }

    protected void Hide_ScaleOutback(ED_Void callback)
    {
        DOTween.Kill(mContent.transform, false);
        // No start scale is set; it shrinks from wherever it is to 0.3 over 0.6 s. The mask is
        // already clear after 0.3 s.
        mContent.transform.DOScale(0.3f, 0.6f).SetEase(Ease.InBack).OnComplete(()=>{
            //隐藏动画结束
            if (callback != null)
                callback();
        });

        //更新遮罩背景
        FadeoutMask(0.3f);
    }
    
    /// <summary>
    /// The content starts at alpha 0 and scale 0.85. The 0.35 s scale tween drives the callback,
    /// while alpha and mask both take 0.3 s.
    /// </summary>
    protected void Show_ScaleOutbackWithAlpha(ED_Void callback)
    {
        if (mContentWidget == null)
            Debug.LogError("Need ContentWidget!!!!");

        //透明度0;
        mContentWidget.alpha = 0;

        //首先设置缩放
        mContent.transform.localScale = Vector3.one * 0.85f;

        //缩放动画
        DOTween.Kill(mContent.transform, false);
        mContent.transform.DOScale(1f, 0.35f).SetEase(Ease.OutBack).OnComplete(()=>{
            //显示动画完成
            if (callback != null)
                callback();
        });

        //透明度动画
        DOTween.Kill(mContentWidget, false);
        // Tagged with the widget so the Kill(mContentWidget) in the hide method can cancel a
        // fade-in that is still running.
        DOTween.To(() => mContentWidget.alpha, a => mContentWidget.alpha = a, 1, 0.3f).SetEase(Ease.Linear).SetId(mContentWidget);

        //更新遮罩背景
        FadeinMask(0.3f);
    }

    protected void Hide_ScaleOutbackWithAlpha(ED_Void callback)
    {
        if (mContentWidget == null)
            Debug.LogError("Need ContentWidget!!!!");

        //缩放动画
        DOTween.Kill(mContent.transform, false);
        mContent.transform.DOScale(0.85f, 0.35f).SetEase(Ease.InBack).OnComplete(()=>{
            //隐藏动画结束
            if (callback != null)
                callback();
        });

        //透明度动画
        DOTween.Kill(mContentWidget, false);
        DOTween.To(() => mContentWidget.alpha, a => mContentWidget.alpha = a, 0, 0.3f)
            .SetEase(Ease.Linear).SetId(mContentWidget);

        //更新遮罩背景
        FadeoutMask(0.3f);
    }

    protected void Show_RotateMoveWithAlpha(ED_Void callback)
    {
        if (mContentWidget == null)
            Debug.LogError("Need ContentWidget!!!!");

        //透明度
        mContentWidget.alpha = 0;

        //旋转
        mContent.transform.localRotation = Quaternion.Euler(0,0,-5);

        //下移位置
        float delay = 0.3f;
        // The content is shifted down 220 and tilted -5°, then moved up by 220 relatively. For
        // example, resting at y=0 it starts at -220 and ends at 0.
        mContent.transform.localPosition -= Vector3.up * 220;

        //执行移动动画
        DOTween.Kill(mContent.transform, false);
        // SetRelative makes the 220 an offset from the shifted start, so the move undoes the shift
        // instead of going to y=220.
        mContent.transform.DOLocalMove(Vector3.up * 220, 0.6f).SetRelative().SetEase(Ease.InOutSine);
        // The rotation waits 0.3 s and runs 0.3 s, so it ends together with the 0.6 s move. Its
        // completion is the done signal.
        mContent.transform.DOLocalRotate(Vector3.zero, 0.3f, RotateMode.Fast).SetDelay(delay).SetEase(Ease.InOutSine).OnComplete(()=>{
            if (callback != null)
                callback();
        });

        //透明度动画
        DOTween.Kill(mContentWidget, false);
        DOTween.To(() => mContentWidget.alpha, a => mContentWidget.alpha = a, 1, 0.5f).SetEase(Ease.Linear).SetId(mContentWidget);

        //更新遮罩背景
        FadeinMask(1f);
    }

    protected void Hide_RotateMoveWithAlpha(ED_Void callback)
    {
        if (mContentWidget == null)
            Debug.LogError("Need ContentWidget!!!!");

        //执行移动动画
        DOTween.Kill(mContent.transform, false);
        // The content moves down 220 relatively. On completion it jumps back up 220, so its
        // resting position is intact for the next Show, which subtracts 220 again.
        mContent.transform.DOLocalMove(-Vector3.up * 220, 0.6f).SetRelative().SetEase(Ease.InOutSine).OnComplete(() => mContent.transform.localPosition += Vector3.up * 220);
        // The delayed rotation ends at 0.6 s, like the move, and it fires the callback.
        mContent.transform.DOLocalRotate( new Vector3(0,0,-5), 0.3f, RotateMode.Fast).SetDelay(0.3f).SetEase(Ease.InOutSine).OnComplete(()=>{
            if (callback != null)
                callback();
        });

        //透明度动画
        DOTween.Kill(mContentWidget, false);
        DOTween.To(() => mContentWidget.alpha, a => mContentWidget.alpha = a, 0, 0.5f)
            .SetEase(Ease.Linear).SetId(mContentWidget);

        //更新遮罩背景
        FadeoutMask(0.3f);
    }

    //------------------------------------------------------------
    //激活显示和取消激活
    public void Show(float delay,ED_Void onshowed,PopupMode mode = PopupMode.ScaleOutback)
    {
        // A tween of nothing used as a timer: it waits `delay` seconds, then runs the immediate
        // Show.
        DOTween.To(() => 0, v => { }, 0, delay).OnComplete(()=>{
            Show(onshowed, mode);
        });
    }

    public void Show(ED_Void onshowed,PopupMode mode = PopupMode.ScaleOutback)
    {
        EventPopupModeCallback callback = null;
        // Stored so that a later Hide plays the matching exit animation.
        mPopupMode = mode;

        switch (mPopupMode)
        {
            case PopupMode.ScaleOutback:
                {
                    callback = Show_ScaleOutback;
                }
                break;


            case PopupMode.ScaleOutbackWithAlpha:
                {
                    callback = Show_ScaleOutbackWithAlpha;
                }
                break;

            case PopupMode.RotateMoveWithAlpha:
                {
                    callback = Show_RotateMoveWithAlpha;
                }
                break;
        }

        OnBeginShow();
        // On completion OnShowedOver runs first, clearing the blocker and setting mIsShowed, and
        // only then the caller's onshowed.
        callback(()=> {
            OnShowedOver();
            if (onshowed != null)
                onshowed();
        });
    }

    //关闭
    public void Hide(ED_Void onhide, bool autoDestroy = false)
    {
        EventPopupModeCallback callback = null;

        // No mode parameter is taken; the mode comes from the last Show, or ScaleOutback if Show
        // was never called.
        switch (mPopupMode)
        {
            case PopupMode.ScaleOutback:
                {
                    callback = Hide_ScaleOutback;
                }
                break;

            case PopupMode.ScaleOutbackWithAlpha:
                {
                    callback = Hide_ScaleOutbackWithAlpha;
                }
                break;

            case PopupMode.RotateMoveWithAlpha:
                {
                    callback = Hide_RotateMoveWithAlpha;
                }
                break;
        }

        OnBeginHide();
        // On completion the object is deactivated, then onhide runs, then the destroy, so onhide
        // still sees the object alive.
        callback(() =>
        {
            OnHidedOver();

            if (onhide != null)
                onhide();

            if (autoDestroy)
            {
                Destroy(gameObject);
            }
        });
    }
}
