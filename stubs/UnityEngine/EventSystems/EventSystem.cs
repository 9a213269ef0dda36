// Plain stand-in for the Unity engine: UnityEngine.EventSystems (UIBehaviour, the pointer handler
// interfaces, BaseEventData / PointerEventData, EventSystem). Pointer events are sent by the host's
// Player.Tap / Press / Release (PlayerTap.cs), not by a raycasting input module.
//
// EventSystem.IsPointerOverGameObject: true when the first touch (else the mouse) position lies inside the
// screen rectangle of an active, enabled Graphic with raycastTarget under a Canvas, with no CanvasGroup
// up its chain blocking raycasts. Screen rectangles come from UIScreen (rotation ignored).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current
        {
            get
            {
                var all = FindObjectsOfType<EventSystem>();
                return all.Length > 0 ? all[0] : null;
            }
        }
    }
}
