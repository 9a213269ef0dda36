/*
 * Shows one text tip at a time. PopupTips builds the shared instance under Canvas/TipsParent when
 * none exists, then SetText resets the animator and plays popuptips 2 s later. When the
 * DestroyTips animation event fires, the instance is destroyed and the static reference cleared,
 * so the next tip builds a fresh one.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopupTipsPanel : MonoBehaviour
{
    private Animator mAnimator;
    private static PopupTipsPanel mPopupTipsPanel;

    /// <summary>
    /// 弹出提示框
    /// </summary>
    /// <param name="txt">The text.</param>
    public static void PopupTips(string txt)
    {
        if (mPopupTipsPanel == null)
        {
            mPopupTipsPanel = Common.InstantiateDump("UI/Prefab/PopupTipsPanel",GameObject.Find("Canvas/TipsParent")).AddComponent<PopupTipsPanel>();
        }
        mPopupTipsPanel.SetText(txt);
    }

    private void Start()
    {
        UGUIAnimationEvent e = gameObject.AddComponent<UGUIAnimationEvent>();
        e.SetCallBackEvent("DestroyTips", DestroyTips);
    }

    public void SetText(string txt)
    {
        mAnimator = mPopupTipsPanel.GetComponent<Animator>();
        mAnimator.Play("NoState");
        // A new tip arriving within those 2 s cancels the pending call, so only the latest text
        // plays, 2 s after it was set.
        if (IsInvoking("OpenAnimator"))
        {
            CancelInvoke("OpenAnimator");
        }
        Invoke("OpenAnimator", 2);
        gameObject.FindComponent<Text>("Text").text = txt;
    }

    private void OpenAnimator()
    {
        mAnimator.Play("popuptips");
    }

    public void DestroyTips()
    {
        mPopupTipsPanel = null;
        Destroy(gameObject);
    }
}
