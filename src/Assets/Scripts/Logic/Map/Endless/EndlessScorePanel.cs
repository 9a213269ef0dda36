/*
 * Keeps one endless run's score in static state and shows it on the attached UI. AddEndlessScore
 * turns each level's grade into points and counts a streak of grades 3 and up. Once the streak
 * reaches two, AddEndlessDoubleScore adds the same points again, shows the combo for
 * DoubleHitDelay seconds and then calls back. OverEndlessGame and StartEndlessGame cancel a
 * pending combo. Ending a run, or starting a fresh one, resets the run, and ending also saves a
 * new high score. The component polls the static score and combo flag every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 无尽模式分数：一局的分数、通过的关数、是否已弹出过继续（静态，MapEndless / GameContinue / GameResultE 调用）。
/// 挂在 MapEndless 界面上时显示当前分数（lb_score）和连击翻倍（combo）。
/// </summary>
public class EndlessScorePanel : MonoBehaviour
{
    /// <summary>
    /// 每个评分得到的分数：0.失败 1.一星 2.二星 3.三星 4.完美
    /// </summary>
    static readonly int[] sGardeScore = { 0, 1, 2, 3, 5 };

    /// <summary>
    /// 连续几关达到三星（或完美）之后开始翻倍
    /// </summary>
    const int DoubleHitCount = 2;

    /// <summary>
    /// 翻倍后多久回调（显示 COMBO x 2 的时间）
    /// </summary>
    const float DoubleHitDelay = 0.7f;

    /// <summary>
    /// 本局分数
    /// </summary>
    public static int EndlessScore { get; set; }

    /// <summary>
    /// 本局通过的关数
    /// </summary>
    public static int UltimatelyPassLevel { get; set; }

    /// <summary>
    /// 本局是否已经弹出过继续游戏
    /// </summary>
    public static bool IsPopupContinue { get; set; }

    static int sLastScore;          //上一关得到的分数
    static int sHitCount;           //连续三星以上的关数
    static bool sIsDoubleHit;       //正在显示翻倍
    static readonly object sDoubleHitId = new object();     //翻倍回调的 tween id

    /// <summary>
    /// 加上这一关的分数，返回加上的分数
    /// </summary>
    public static int AddEndlessScore(int garde)
    {
        // Out-of-range grades are clamped: -1 scores like a failure (0 points) and 7 like grade 4
        // (5 points).
        garde = Mathf.Clamp(garde, 0, sGardeScore.Length - 1);
        sLastScore = sGardeScore[garde];
        // Example: grades 3 then 4 make the streak 2, so the second level is doubled; a grade 2
        // then resets the streak to 0.
        sHitCount = garde >= 3 ? sHitCount + 1 : 0;
        EndlessScore += sLastScore;
        return sLastScore;
    }

    /// <summary>
    /// 连击翻倍：连续第二关起三星（或完美）通过时，这一关的分数再加一次，返回 true，稍后回调 callback；
    /// 否则返回 false，不回调
    /// </summary>
    public static bool AddEndlessDoubleScore(ED_Void callback)
    {
        if (sHitCount < DoubleHitCount || sLastScore <= 0)
        {
            return false;
        }
        EndlessScore += sLastScore;
        sIsDoubleHit = true;
        // Killing by id first means only the latest combo's callback runs; an earlier pending one
        // is dropped without calling back.
        DOTween.Kill(sDoubleHitId);
        float delay = 0;
        // Tweens a throwaway float from 0 to 0.7 over 0.7 seconds, used purely as a timer.
        DOTween.To(() => delay, (a) => delay = a, DoubleHitDelay, DoubleHitDelay).SetId(sDoubleHitId).OnComplete(() =>
        {
            sIsDoubleHit = false;
            if (callback != null)
            {
                callback();
            }
        });
        return true;
    }

    /// <summary>
    /// 结束（true：记录最高分，清空本局）或暂停（false：保留本局，等待继续）
    /// </summary>
    public static void OverEndlessGame(bool isOver)
    {
        DOTween.Kill(sDoubleHitId);
        sIsDoubleHit = false;
        // Pausing keeps the score, streak and passed levels so the run can be continued.
        if (!isOver)
        {
            return;
        }
        if (EndlessScore > GameArchives.EndlessHigScore)
        {
            GameArchives.EndlessHigScore = EndlessScore;
        }
        ClearEndlessGame();
    }

    /// <summary>
    /// 继续本局（true）或开始新的一局（false）
    /// </summary>
    public static void StartEndlessGame(bool isContinue)
    {
        DOTween.Kill(sDoubleHitId);
        sIsDoubleHit = false;
        if (!isContinue)
        {
            ClearEndlessGame();
        }
    }

    static void ClearEndlessGame()
    {
        EndlessScore = 0;
        UltimatelyPassLevel = 0;
        IsPopupContinue = false;
        sLastScore = 0;
        sHitCount = 0;
    }

    //====================== 界面上的分数显示

    private Text mLb_Score;
    private RectTransform mCombo;
    /// <summary>
    /// Starts at -1 so the first UpdateShow writes the label even when the score is 0.
    /// </summary>
    private int mShowScore = -1;

    void Start()
    {
        InitUI();
    }

    void InitUI()
    {
        mLb_Score = WJUtils.FindComponent<Text>(gameObject, "lb_score");
        mCombo = WJUtils.FindComponent<RectTransform>(gameObject, "combo");
        if (mCombo != null)
        {
            Common.SetString(gameObject, "combo", "@1048");
            mCombo.gameObject.SetActive(false);
        }
        UpdateShow();
    }

    void Update()
    {
        UpdateShow();
    }

    void UpdateShow()
    {
        if (mLb_Score != null && mShowScore != EndlessScore)
        {
            mShowScore = EndlessScore;
            Common.SetString(gameObject, "lb_score", "@1034", EndlessScore);
        }
        if (mCombo != null && mCombo.gameObject.activeSelf != sIsDoubleHit)
        {
            mCombo.gameObject.SetActive(sIsDoubleHit);
        }
    }
}
