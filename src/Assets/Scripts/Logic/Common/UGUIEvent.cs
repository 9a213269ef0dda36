/*
 * Forwards pointer down, up and click to the matching public delegate fields and passes the event
 * data through. A field left null makes that event do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UGUI输入事件转发（按下、抬起、点击）
/// </summary>
public class UGUIEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    public delegate void VoidDelegate(PointerEventData eventData);

    /// <summary>
    /// These are plain fields, not events, so a caller assigning with = replaces any earlier
    /// handler.
    /// </summary>
    public VoidDelegate onPointerDown;      //按下
    public VoidDelegate onPointerUp;        //抬起
    public VoidDelegate onPointerClick;     //点击

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
        {
            onPointerDown(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onPointerUp != null)
        {
            onPointerUp(eventData);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onPointerClick != null)
        {
            onPointerClick(eventData);
        }
    }
}
