/*
 * Top-of-screen notice banner that shows queued texts one at a time. AddText appends a text and
 * calls Show. When idle, Show takes the first text, slides the banner from y=120 to 0 while fading
 * it in over 0.15 s, plays a sound and schedules Hide after 2 s. Hide reverses both tweens, and
 * 0.3 s later Overd clears the busy flag and shows the next text. Create instantiates the prefab
 * under "Canvas" and stores it in the static sTopTipsPanel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 顶部提示栏(单条、队列方式)
/// </summary>
public class TopTipsPanel : MonoBehaviour {
    public static TopTipsPanel sTopTipsPanel;
    class NotifyInfo
    {
        public NotifyInfo(string _text, Sprite _sprite)
        {
            text = _text;
            sprite = _sprite;
        }
        public string text = string.Empty;
        public Sprite sprite;
    }
    CanvasGroup mCanvasGroup;
    RectTransform mRectTrans;
    Text mText;

    List<NotifyInfo> mContens = new List<NotifyInfo>();
    /// <summary>
    /// Set while a tip is on screen so that Show does not start a second one.
    /// </summary>
    bool mPlaying = false;

    Image mIcon;
    public static TopTipsPanel Create()
    {
        
        sTopTipsPanel = Common.InstantiateDump("UI/Prefab/TopTipsPanel", GameObject.Find("Canvas")).AddComponent<TopTipsPanel>();
        return sTopTipsPanel;
    }

	void Awake () {
        mCanvasGroup = GetComponent<CanvasGroup>();
        mRectTrans = (RectTransform)transform;
        mText = WJUtils.FindComponent<Text>(gameObject, "Text");

        // Starts 120 units above its rest position and fully transparent.
        mRectTrans.anchoredPosition = new Vector2(0, 120);
        mCanvasGroup.alpha = 0;
	}

    void Show()
    {
        if(mContens.Count > 0 && mPlaying == false)
        {
            mPlaying = true;
            mText.text = mContens[0].text;
            mContens.RemoveAt(0);

            var top = Vector2.zero;
            DOTween.To(() => mRectTrans.anchoredPosition, (Vector2 v2) =>
            {
                mRectTrans.anchoredPosition = v2;
            },top, 0.15f).SetEase(Ease.Linear);

            DOTween.To(() => mCanvasGroup.alpha, (float a) =>
            {
                mCanvasGroup.alpha = a;
            }, 1, 0.15f).SetEase(Ease.Linear);

            // The 2 s hold is counted from the start of the 0.15 s slide-in.
            Invoke("Hide", 2.0f);
            Common.PlaySoundEffect("Common:notice");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown("s"))
        {
            // Pressing "s" moves the banner to the last sibling so it draws above the others, then
            // replays the show cycle with the current text without taking one from the queue.
            if(mRectTrans.GetSiblingIndex() < transform.parent.childCount - 1 )
            {
                mRectTrans.SetAsLastSibling();
            }
            mPlaying = true;
            DOTween.To(() => mRectTrans.anchoredPosition, (Vector2 v2) =>
            {
                mRectTrans.anchoredPosition = v2;
            }, Vector2.zero, 0.15f).SetEase(Ease.Linear);

            DOTween.To(() => mCanvasGroup.alpha, (float a) =>
            {
                mCanvasGroup.alpha = a;
            }, 1, 0.15f).SetEase(Ease.Linear);

            Invoke("Hide", 2.0f);
            Common.PlaySoundEffect("Common:notice");
        }
    }




    public void Hide()
    {
        DOTween.To(() => mRectTrans.anchoredPosition, (Vector2 v2) =>
        {
            mRectTrans.anchoredPosition = v2;
        }, new Vector2(0, 120), 0.15f).SetEase(Ease.Linear);

        DOTween.To(() => mCanvasGroup.alpha, (float a) =>
        {
            mCanvasGroup.alpha = a;
        }, 0, 0.15f).SetEase(Ease.Linear);

        // The 0.3 s wait outlasts the 0.15 s hide tweens, so the next tip starts only after the
        // banner is fully hidden.
        Invoke("Overd", 0.3f);
    }

    void Overd()
    {
        mPlaying = false;
        Show();
    }




    public void AddText(string txt)
    {
        mContens.Add(new NotifyInfo(txt, null));
        // A tip added while another is playing waits in the list until Overd calls Show.
        Show();
    }
}
