/*
 * Shows the GDPR panel only until the player accepts. If the accepted flag is already saved,
 * Create runs startGame at once. Otherwise it puts the panel on top under the Canvas and hands it
 * both callbacks. Accepting saves the flag, runs gdprMT and then startGame, and destroys the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 顶部 GDPR 隐私提示: 首次启动时显示, 玩家同意后记住选择, 打点并继续游戏; 以后启动直接继续游戏
/// </summary>
public class TopGdprTips : MonoBehaviour
{
    const string PREFS_GDPR_ACCEPTED = "TopGdprTips_Accepted";

    ED_Void mStartGame;
    ED_Void mGdprMT;
    Button mBtnAccept;

    public static void Create(ED_Void startGame, ED_Void gdprMT)
    {
        if (PlayerPrefs.GetInt(PREFS_GDPR_ACCEPTED, 0) == 1)
        {
            if (startGame != null)
            {
                startGame();
            }
            return;
        }

        GameObject go = Common.InstantiateDump("UI/Prefab/TopGdprTips", GameObject.Find("Canvas"));
        go.transform.SetAsLastSibling();
        TopGdprTips tips = go.AddComponent<TopGdprTips>();
        tips.mStartGame = startGame;
        tips.mGdprMT = gdprMT;
    }

    void Awake()
    {
        mBtnAccept = WJUtils.FindComponent<Button>(gameObject, "btn_accept");
        mBtnAccept.onClick.AddListener(OnClickAccept);
    }

    void OnClickAccept()
    {
        // The listener is removed first so the accept steps run once, even if the button is
        // clicked again before the panel is gone.
        mBtnAccept.onClick.RemoveListener(OnClickAccept);
        PlayerPrefs.SetInt(PREFS_GDPR_ACCEPTED, 1);
        PlayerPrefs.Save();

        if (mGdprMT != null)
        {
            mGdprMT();
        }
        if (mStartGame != null)
        {
            mStartGame();
        }
        Destroy(gameObject);
    }
}
