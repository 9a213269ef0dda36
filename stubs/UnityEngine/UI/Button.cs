// Plain stand-in for the Unity engine: UnityEngine.UI Selectable and Button. A Button is an
// IPointerClickHandler: a click (Player.Tap / Release) fires onClick when the button is active, enabled,
// interactable and no CanvasGroup above it has interactable == false. Listeners are runtime ones: a clone
// (Instantiate) starts with an empty onClick, as in Unity.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var cg in t.GetComponents<CanvasGroup>())
                    if (cg.enabled && !cg.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        // Owned by this instance only (the instance id check makes a clone start with its own empty event).
        ButtonClickedEvent m_OnClick;
        int m_OnClickOwner;

        public ButtonClickedEvent onClick
        {
            get
            {
                if (m_OnClick == null || m_OnClickOwner != GetInstanceID()) { m_OnClick = new ButtonClickedEvent(); m_OnClickOwner = GetInstanceID(); }
                return m_OnClick;
            }
            set { m_OnClick = value; m_OnClickOwner = GetInstanceID(); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }
}
