/*
 * Two-state toggle: a click flips the state, shows the child named "on" or "off" to match, and
 * raises OnChange with the new state. SetIson sets the state from code without raising OnChange.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 开关按钮：点击切换状态，子节点 on / off 显示当前状态
/// </summary>
public class SwitchButton : MonoBehaviour, IPointerClickHandler
{
    public event ED_Void_B OnChange;    //点击切换后的状态

    /// <summary>
    /// Starts on, but the children are only updated once SetIson or a click calls ShowState.
    /// </summary>
    private bool mIsOn = true;

    /// <summary>
    /// 设置状态（不触发 OnChange）
    /// </summary>
    public void SetIson(bool isOn)
    {
        mIsOn = isOn;
        ShowState();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        mIsOn = !mIsOn;
        ShowState();
        if (OnChange != null)
        {
            OnChange(mIsOn);
        }
    }

    private void ShowState()
    {
        GameObject onObject = WJUtils.FindGameObjectByName(gameObject, "on");
        GameObject offObject = WJUtils.FindGameObjectByName(gameObject, "off");
        if (onObject != null)
        {
            onObject.SetActive(mIsOn);
        }
        if (offObject != null)
        {
            offObject.SetActive(!mIsOn);
        }
    }
}
