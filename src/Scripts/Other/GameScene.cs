/*
 * Boots the main scene: Awake initializes the panel manager, and Start loads saved game data,
 * creates the top tips, opens the home panel under Canvas and shows the GDPR tips.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameScene : PBase
{
    private int mMapIndex;
    private MapBuilder mMapBuilder;

    private GameHome HomePanel;
    private MapListPanel MapListPanel;

    protected override void SuperAwake()
    {
        base.SuperAwake();
        // This runs in Awake so the panel manager is ready before Start creates panels.
        PanelManager.Initialize();
    }

    protected override void SuperStart()
    {
        base.SuperStart();
        GameArchives.Init();
        TopTipsPanel.Create();
        PanelManager.Create<GameHome>("GameHome", GameObject.Find("Canvas"), null, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
        TopGdprTips.Create(ApplicationScene.StartGame, ApplicationScene.GDPR_MT);
    }
}
