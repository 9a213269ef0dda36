/*
 * Turns named animation events into callbacks registered by name. Each parameterless method below
 * passes its own name to CallBackEvent, which runs the callback stored under that name. Only the
 * latest registration for each name is kept.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动画事件转发：动画事件按名字 SendMessage 到下面同名的方法，调用 SetCallBackEvent 按该名登记的回调
/// </summary>
public class UGUIAnimationEvent : MonoBehaviour
{
    private Dictionary<string, ED_Void> mDic_CallBack = new Dictionary<string, ED_Void>();

    /// <summary>
    /// 登记动画事件回调（同名覆盖）
    /// </summary>
    public void SetCallBackEvent(string eventName, ED_Void callback)
    {
        mDic_CallBack[eventName] = callback;
    }

    /// <summary>
    /// 按名字发来的动画事件：执行登记的回调
    /// </summary>
    private void CallBackEvent(string eventName)
    {
        ED_Void callback;
        // Names with no registration, or with a null callback, are ignored.
        if (!mDic_CallBack.TryGetValue(eventName, out callback) || callback == null)
        {
            return;
        }
        //回调就是同物体上另一个组件的同名方法时，同一个 SendMessage 已经直接调到它了，不再重复调用
        Component target = callback.Target as Component;
        // Example: for event "PopupVictoryResult", a callback that is a PopupVictoryResult method
        // of another component on this same GameObject is skipped. The same callback on a child
        // object, or a method with another name, still runs.
        if (target != null && target != this && target.gameObject == gameObject && callback.Method.Name == eventName)
        {
            return;
        }
        callback();
    }

    //MapEndless / MapJigsaw / MapBuilder 的结算动画（GameOveTween）
    void PopupVictoryResult() { CallBackEvent("PopupVictoryResult"); }
    void PopupDefeatedResult() { CallBackEvent("PopupDefeatedResult"); }
    void DefeatedCloseSign() { CallBackEvent("DefeatedCloseSign"); }
    void VictoryCloseSign() { CallBackEvent("VictoryCloseSign"); }
    void AddDoubleHitScore() { CallBackEvent("AddDoubleHitScore"); }

    //PopupTipsPanel
    void DestroyTips() { CallBackEvent("DestroyTips"); }

    //GiftPanel
    void AnimationEndDestroy() { CallBackEvent("AnimationEndDestroy"); }
    void PlayGiftSound() { CallBackEvent("PlayGiftSound"); }

    //JigsawResult
    void PlayStarTween() { CallBackEvent("PlayStarTween"); }
    void PlaySound() { CallBackEvent("PlaySound"); }
    void PlaySoundShake() { CallBackEvent("PlaySoundShake"); }
}
