using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class StarControl : MonoBehaviour
{
    public bool NeedPlayTween;
    public bool IsPlaySound_a;
    public bool IsPlaySound_b;
    public bool StartShow = true;
    public int MaxStatCount = 3;

    List<Image> mLis_Star = new List<Image>();
    Animator MainAnimator;
    void Awake()
    {
        MainAnimator = gameObject.GetComponent<Animator>();
        for (int i = 0; i < MaxStatCount; i++)
        {
            Image mImg = WJUtils.FindComponent<Image>(gameObject, "star_0" + i);
            if(mImg != null)
            {
                mLis_Star.Add(mImg);
            }
            else
            {
                Debug.LogError("检查星星数量");
            }
        }
        gameObject.SetActive(StartShow);
    }
    int starcount = 0;
    public void SetStarCount(int count)
    {
        if(MainAnimator != null)
        {
            MainAnimator.SetInteger("star", count);
            MainAnimator.Play("star_00");
        }
        else
        {
            for (int i = 0; i < mLis_Star.Count; i++)
            {
                mLis_Star[i].sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, i < count ? "Star_On" : "Star_Off");
                mLis_Star[i].canvasRenderer.SetAlpha(0f);
                if (NeedPlayTween && i < count)
                {
                    FadeIn(mLis_Star[i], 0f, 1f, 1f, 0.5f + i * 0.2f);
                }
                else
                {
                    mLis_Star[i].canvasRenderer.SetAlpha(1f);
                }
            }
        }
        
    }
    /// <summary>
    /// 第一个星星点亮时的音效回调
    /// </summary>
    public void PlaySound_A()
    {
        if (IsPlaySound_a)
        {
            Common.PlaySoundEffect("SFX:star");
        }
    }

    /// <summary>
    /// 第二个和第三个星星点亮时的音效回调
    /// </summary>
    public void PlaySound_B()
    {
        if (IsPlaySound_b)
        {
            Common.PlaySoundEffect("SFX:star2");
        }
    }
    public void ResetStar()
    {
        MainAnimator.SetInteger("star", 0);
        MainAnimator.Play("star_00");
    }

    public void PopupStarCount(int count)
    {
        if (MainAnimator.GetInteger("star") >= count)
        {
            return;
        }
        if (count == 1)
        {
            MainAnimator.SetInteger("star", count);
            MainAnimator.Play("star_00");
        }
        else if(count > 1)
        {
            MainAnimator.SetInteger("star", count);
        }
    }

    public void FadeIn(Image img, float from, float to, float duration = 1f, float delay = 0f)
    {
        DOTween.Kill(img.gameObject.GetInstanceID());
        DOTween.To(() => from, (float a) => { img.canvasRenderer.SetAlpha(a); }, to, duration).SetId(img.gameObject.GetInstanceID()).SetEase(Ease.Linear).SetDelay(delay);
    }


    void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown("u") && MainAnimator != null)
        {
            starcount++;
            if(starcount == 4) // star_04   bling
            {
                MainAnimator.Play("star_04");
                MainAnimator.SetInteger("star", 0);
                starcount = 0;
            }
            else if(starcount == 1)// start_00
            {
                MainAnimator.SetInteger("star", starcount);
                MainAnimator.Play("star_00");
            }
            else if(starcount > 1 && starcount < 4) // star_01   star_03
            {
                MainAnimator.SetInteger("star", starcount);
            }
        }
#endif
    }
}
