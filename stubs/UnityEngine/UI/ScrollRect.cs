// Plain stand-in for the Unity engine: UnityEngine.UI.ScrollRect. No dragging or inertia: it keeps its
// values (the game's ListScrollRect positions the content itself).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }
}
