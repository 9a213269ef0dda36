// Plain stand-in for the Unity engine: the host's pointer on a named object (what a finger on the device
// would do), part of UnityEngine.Player.
//   Tap(path)     = pointer down, pointer up, click
//   Press(path)   = pointer down only          Release(path) = pointer up, then click
// The object is Player.Find(path). The events go to that object's own enabled IPointerDownHandler /
// IPointerUpHandler / IPointerClickHandler components (not its parents); a Button is an
// IPointerClickHandler and fires onClick. The PointerEventData carries the object's screen position
// (see UIScreen), button Left, pointerId -1. On a click, NGUI objects get their tap through
// Player.NGUITap (a hook the NGUI replacement may set; else its internal static NGUITap(GameObject)
// method is found by reflection): it returns false for a non-NGUI object and throws when blocked.
// Each call throws InvalidOperationException when the path finds no active object or the object is
// blocked (a CanvasGroup on it or above has blocksRaycasts == false; for an object with a Button: the
// Button is disabled or not interactable, or a CanvasGroup above has interactable == false). A click
// (Tap, Release) also throws when nothing on the object takes the pointer (no handler, not NGUI); a Press
// on such an object does nothing. If the pointer up leaves the object inactive, no click follows.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Player
    {
        // Set by the NGUI replacement (optional): tap an NGUI object; false when `go` is not one.
        internal static Func<GameObject, bool> NGUITap;
        static bool sNGUISearched;

        public static void Tap(string path)
        {
            var go = TapTarget(path, "Tap");
            var data = NewPointerData(go);
            SendPointer<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            SendPointer<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Click(go, data, path, "Tap");
        }

        public static void Press(string path)
        {
            var go = TapTarget(path, "Press");
            var data = NewPointerData(go);
            SendPointer<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        }

        /// <summary>
        /// Clicks even without an earlier Press. In Unity a click goes only to the object that took
        /// the pointer down, so a bare Release would not click there.
        /// </summary>
        public static void Release(string path)
        {
            var go = TapTarget(path, "Release");
            var data = NewPointerData(go);
            SendPointer<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Click(go, data, path, "Release");
        }

        static GameObject TapTarget(string path, string what)
        {
            var go = Find(path);
            if (go == null) throw new InvalidOperationException("Player." + what + ": no active object at '" + path + "'");
            var button = go.GetComponent<Button>();
            string blocked = UIScreen.BlockedBy(go, button != null);
            if (blocked == null && button != null && !button.enabled) blocked = "its Button is disabled";
            if (blocked == null && button != null && !button.interactable) blocked = "its Button is not interactable";
            if (blocked != null) throw new InvalidOperationException("Player." + what + " on '" + path + "' is blocked: " + blocked);
            return go;
        }

        static PointerEventData NewPointerData(GameObject go)
        {
            var pos = UIScreen.ScreenPosition(go.transform);
            return new PointerEventData(EventSystem.current)
            {
                position = pos, button = PointerEventData.InputButton.Left,
            };
        }

        static T[] Handlers<T>(GameObject go) =>
            go.GetComponents<Component>().OfType<T>().Where(c => !(c is Behaviour b) || b.enabled).ToArray();

        /// <summary>
        /// Unity sends pointer events to the nearest object up the hierarchy that has a handler.
        /// Here only the object's own components get them.
        /// </summary>
        static void SendPointer<T>(GameObject go, Action<T> send)
        {
            foreach (var h in Handlers<T>(go))
                if (!(h is Object o) || o != null) send(h);
        }

        // The click (after pointer up): uGUI click handlers, then the NGUI tap. Nothing taking the pointer
        // at all is an error. No click when the pointer up made the object inactive.
        static void Click(GameObject go, PointerEventData data, string path, string what)
        {
            if (go == null || !go.activeInHierarchy) return;
            bool uGUI = Handlers<IPointerDownHandler>(go).Length + Handlers<IPointerUpHandler>(go).Length + Handlers<IPointerClickHandler>(go).Length > 0;
            SendPointer<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            var hook = NGUIHook();
            bool ngui = go != null && hook != null && hook(go);
            if (!uGUI && !ngui)
                throw new InvalidOperationException("Player." + what + " on '" + path + "': nothing on it takes the pointer (no IPointer*Handler, Button or NGUI widget)");
        }

        static Func<GameObject, bool> NGUIHook()
        {
            if (NGUITap != null || sNGUISearched) return NGUITap;
            sNGUISearched = true;
            foreach (var type in typeof(Player).Assembly.GetTypes())
            {
                if (type == typeof(Player)) continue;
                var m = type.GetMethod("NGUITap", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(GameObject) }, null);
                if (m != null && m.ReturnType == typeof(bool)) { NGUITap = (Func<GameObject, bool>)Delegate.CreateDelegate(typeof(Func<GameObject, bool>), m); break; }
            }
            return NGUITap;
        }
    }
}
