/*
 * Runs a jigsaw level one piece at a time. Each piece gets its own MapJigsaw instance, whose end
 * and leave callbacks route back into this class. A passed piece is counted and animated into its
 * slot in the jigsaw picture, and the next piece starts only after that animation ends. The first
 * failure offers a single continue, and a second failure ends the level. Every end path goes
 * through the isGameOver flag, so late callbacks, tween completions and continue clicks do nothing
 * once the level has ended.
 */
using DG.Tweening;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拼图关卡控制：显示拼图，依次玩它的每一块（一块一个 MapJigsaw），
/// 过关的块飞进拼图，失败可继续一次，结束时记录完成的块数并弹出结算
/// </summary>
public class JigsawController : EffectWidget
{
    /// <summary>
    /// Must be assigned before SuperOnStart runs, because InitUI splits its ModuleMapKey straight
    /// away.
    /// </summary>
    public JigaswTemplate mJigaswTemplate;

    private JigaswIcon mJigaswIcon;             //拼图
    private RectTransform mMapParent;           //MapJigsaw 的父节点
    private MapJigsaw mMapJigsaw;               //正在玩的块
    private JigsawContinue mJigsawContinue;     //继续游戏界面

    /// <summary>
    /// Piece keys in play order; mModuleIndex indexes into this array and so does MoveToJigsaw's
    /// index.
    /// </summary>
    private string[] mLis_ModuleKey;            //拼图的块
    private int mModuleIndex;                   //正在玩第几块
    /// <summary>
    /// Counts only passed pieces; it is stored by GameOver and passed to both the continue and
    /// result panels.
    /// </summary>
    private int mAllGarde;                      //完成的块数
    /// <summary>
    /// Limits the continue offer to one per level, not one per piece.
    /// </summary>
    private bool isPopupContinue;               //已经弹出过继续
    /// <summary>
    /// Set by GameOver or OnJigsawOutGame; every callback checks it so nothing runs after the panel
    /// starts closing.
    /// </summary>
    private bool isGameOver;

    protected override void SuperOnStart()
    {
        base.SuperOnStart();
        InitUI();
        // The first piece starts without a tips line, so per the check in InitMapJigsaw it appears
        // in place without a slide-in.
        InitMapJigsaw(0, false);
    }

    private void InitUI()
    {
        // Split keeps spaces, so "a, b" yields the keys "a" and " b".
        mLis_ModuleKey = mJigaswTemplate.ModuleMapKey.Split(',');
        mMapParent = WJUtils.FindComponent<RectTransform>(gameObject, "MapParent");
        mJigaswIcon = WJUtils.FindComponent<JigaswIcon>(gameObject, "JigaswIcon");
        mJigaswIcon.SetJigaswTemplate = mJigaswTemplate;
    }

    /// <summary>
    /// 开始玩第 index 块
    /// </summary>
    private void InitMapJigsaw(int index, bool isShowTipsLine)
    {
        mModuleIndex = index;
        // On a retry of the same index, the old instance slides out while its replacement is
        // created.
        if (mMapJigsaw != null)
        {
            mMapJigsaw.MoveOutAndDestroy(0.3f, Ease.InOutSine);
        }
        GameObject go = Common.InstantiateDump("UI/Prefab/MapJigsaw", mMapParent.gameObject);
        go.name = "MapJigsaw";
        mMapJigsaw = go.AddComponent<MapJigsaw>();
        // Tem returns null when the key is absent from the module table.
        mMapJigsaw.mJigaswModelueTemplate = JigaswModelueTemplate.Tem(mLis_ModuleKey[index]);
        mMapJigsaw.IsShowTipsLine = isShowTipsLine;
        mMapJigsaw.mJigsawEndCallback = OnJigsawEnd;
        mMapJigsaw.mJigsawOutGame = OnJigsawOutGame;
        // Only the very first piece of the level skips the slide-in; a retry of piece 0 with tips
        // still slides in.
        if (index > 0 || isShowTipsLine)
        {
            mMapJigsaw.MoveIn<MapJigsaw>(0.3f, Ease.InOutSine);
        }
    }

    /// <summary>
    /// 一块结束：garde > 0 过关
    /// </summary>
    private void OnJigsawEnd(int garde, RectTransform mapIcon, bool tips)
    {
        if (isGameOver)
        {
            return;
        }
        if (garde > 0)
        {
            mAllGarde++;
            // mAllGarde is already increased before the flight, so a level that ends mid-flight
            // still records this piece.
            MoveToJigsaw(mapIcon, mModuleIndex, () =>
            {
                // Rechecked because the player may leave the level during the 0.5 s flight.
                if (isGameOver)
                {
                    return;
                }
                // With 3 keys and index 2, 3 < 3 is false, so the level ends instead of loading a
                // piece.
                if (mModuleIndex + 1 < mLis_ModuleKey.Length)
                {
                    InitMapJigsaw(mModuleIndex + 1, false);
                }
                else
                {
                    GameOver();
                }
            });
        }
        else if (!isPopupContinue)
        {
            isPopupContinue = true;
            PopupContinue();
        }
        else
        {
            GameOver();
        }
    }

    /// <summary>
    /// 过关的块飞进拼图的位置
    /// </summary>
    private void MoveToJigsaw(RectTransform mapIcon, int index, ED_Void callback)
    {
        JigaswModelueTemplate temp = JigaswModelueTemplate.Tem(mLis_ModuleKey[index]);
        string[] mapRect = temp.MapRect.Split(',');
        // The third MapRect field is parsed with the invariant culture, so it always uses "." as
        // the decimal point; it becomes both the width and the height.
        float size = float.Parse(mapRect[2], CultureInfo.InvariantCulture);
        RectTransform tierParent = mJigaswIcon.GetTierParent(index);

        RawImage icon = mapIcon.GetComponent<RawImage>();
        if (icon != null)
        {
            icon.texture = Common_Locality.GetJigaswTexture(temp.WinTexture);
            icon.canvasRenderer.SetAlpha(1);
        }
        mapIcon.gameObject.SetActive(true);
        mapIcon.name = temp.key;
        // worldPositionStays keeps the icon where it is on screen, so the move to local zero flies
        // it from there into the tier slot.
        mapIcon.SetParent(tierParent, true);
        mapIcon.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutSine);
        mapIcon.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutSine);
        // All three tweens share the 0.5 s length and ease; only the size tween carries the
        // completion callback, so the next step waits for the whole flight.
        DOTween.To(() => mapIcon.sizeDelta, (a) => mapIcon.sizeDelta = a, new Vector2(size, size), 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 失败弹出继续游戏
    /// </summary>
    private void PopupContinue()
    {
        JigaswModelueTemplate temp = JigaswModelueTemplate.Tem(mLis_ModuleKey[mModuleIndex]);
        // The panel is kept so that OnClickContinue can close it.
        mJigsawContinue = PanelManager.Create<JigsawContinue>("JigsawContinue", GameObject.Find("Canvas"), (JigsawContinue panel) =>
        {
            panel.mAllGarde = mAllGarde;
            panel.mJigaswModelueTemplate = temp;
            panel.mJigaswTemplate = mJigaswTemplate;
            panel.Event_Continue = OnClickContinue;
        }, PanelManager.CloseType.FadeIn, 0.3f, Ease.InOutSine);
    }

    /// <summary>
    /// 继续游戏：true 带提示线重玩这一块，false 结束
    /// </summary>
    private void OnClickContinue(bool isContinue)
    {
        // The panel is closed before the game-over check, so it never stays open after the level
        // ends.
        if (mJigsawContinue != null)
        {
            PanelManager.ClosePanel(mJigsawContinue, PanelManager.CloseType.FadeOutAndDestroy, 0.3f, Ease.InOutSine);
            mJigsawContinue = null;
        }
        if (isGameOver)
        {
            return;
        }
        if (isContinue)
        {
            // Replays the same piece, this time with the tips line shown.
            InitMapJigsaw(mModuleIndex, true);
        }
        else
        {
            GameOver();
        }
    }

    /// <summary>
    /// 结束：记录完成的块数，弹出结算
    /// </summary>
    private void GameOver()
    {
        // Guards against a second record and a second result panel.
        if (isGameOver)
        {
            return;
        }
        isGameOver = true;
        // Records the count of passed pieces, for example 2 when 2 of 3 pieces were passed.
        GameArchives.SetJigsawGarde(mJigaswTemplate.key, mAllGarde);
        PanelManager.Create<JigsawResult>("JigsawResult", GameObject.Find("Canvas"), (JigsawResult panel) =>
        {
            panel.mAllGarde = mAllGarde;
            panel.mJigaswTemplate = mJigaswTemplate;
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
        CloseThis();
    }

    /// <summary>
    /// 设置界面的返回列表
    /// </summary>
    private void OnJigsawOutGame()
    {
        // Leaving from settings shows the list without recording a grade.
        if (isGameOver)
        {
            return;
        }
        isGameOver = true;
        PanelManager.Create<JigaswListPanel>("JigaswListPanel", GameObject.Find("Canvas"), (JigaswListPanel panel) =>
        {
            panel.NowKey = mJigaswTemplate.key;
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
        CloseThis();
    }

    private void CloseThis()
    {
        // OtherPanel is cleared only while it still points at this controller, so another panel's
        // entry stays.
        if (PanelManager.OtherPanel == this)
        {
            PanelManager.OtherPanel = null;
        }
        MoveOutAndDestroy(0.3f, Ease.InOutSine);
    }
}
