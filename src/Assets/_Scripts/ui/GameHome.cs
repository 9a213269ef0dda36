/*
 * Shows the home screen; its start button opens the mode-selection panel with a slide-in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏主页: 开始按钮进入模式选择(MapClassPanel)
/// </summary>
public class GameHome : EffectWidget
{
    private Button mBtn_Start;          //开始按钮

    protected override void SuperOnStart()
    {
        base.SuperOnStart();

        InitUI();
        InitEvent();
    }

    /// <summary>
    /// 加载UI
    /// </summary>
    private void InitUI()
    {
        mBtn_Start = WJUtils.FindComponent<Button>(gameObject, "btn_start");
    }

    /// <summary>
    /// 加载事件
    /// </summary>
    private void InitEvent()
    {
        mBtn_Start.onClick.AddListener(OnClickStart);
    }

    /// <summary>
    /// 玩家点击开始按钮: 进入模式选择
    /// </summary>
    private void OnClickStart()
    {
        PanelManager.Create<MapClassPanel>("MapClassPanel", GameObject.Find("Canvas"), panel =>
        {
            // This screen passes FromType 1; GameResultE passes 3 when it returns to the same
            // panel.
            panel.FromType = 1;
        }, PanelManager.CloseType.MoveIn, 0.3f, Ease.InOutSine);
    }
}
