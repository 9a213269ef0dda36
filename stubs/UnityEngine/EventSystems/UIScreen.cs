// Plain stand-in for the Unity engine: the screen geometry and raycast-blocking rules shared by
// EventSystem.IsPointerOverGameObject and Player.Tap (no Unity counterpart; internal).
// Screen space: the topmost Canvas above the object (else its root) is taken as a screen-space overlay
// canvas centred on the screen, scaled by Screen.width / its width and Screen.height / its height
// (scale 1 where a size is 0). World positions are measured from that root and divided by its
// lossyScale; rotation is ignored. An object's screen rectangle is its RectTransform rect around it.
namespace UnityEngine.EventSystems
{
    internal static class UIScreen
    {
        static Transform CanvasRoot(Transform t)
        {
            Transform canvas = null, root = t;
            for (var p = t; p != null; p = p.parent)
            {
                root = p;
                if (p.GetComponent<Canvas>() != null) canvas = p;
            }
            return canvas ?? root;
        }

        static Vector2 ToScreen(Transform root, Vector3 world)
        {
            Vector3 rel = world - root.position;
            Vector3 rs = root.lossyScale;
            float x = rs.x != 0 ? rel.x / rs.x : rel.x, y = rs.y != 0 ? rel.y / rs.y : rel.y;
            Vector2 size = root is RectTransform rt ? rt.sizeDelta : Vector2.zero;
            float sx = size.x > 0 ? Screen.width / size.x : 1f, sy = size.y > 0 ? Screen.height / size.y : 1f;
            return new Vector2(x * sx + Screen.width * 0.5f, y * sy + Screen.height * 0.5f);
        }

        public static Vector2 ScreenPosition(Transform t) => ToScreen(CanvasRoot(t), t.position);

        // Why a pointer cannot reach `go`, or null: an inactive object on the way up, a CanvasGroup with
        // blocksRaycasts == false (or interactable == false when `forButton`).
        public static string BlockedBy(GameObject go, bool forButton)
        {
            if (!go.activeInHierarchy) return "'" + go.name + "' is not active in the hierarchy";
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var cg in t.GetComponents<CanvasGroup>())
                {
                    if (!cg.enabled) continue;
                    if (!cg.blocksRaycasts) return "CanvasGroup on '" + t.name + "' has blocksRaycasts == false";
                    if (forButton && !cg.interactable) return "CanvasGroup on '" + t.name + "' has interactable == false";
                }
            }
            return null;
        }
    }
}
