// Plain stand-in for the Unity engine: the host side that the Unity player would be. Steps frames,
// sets keys / touches, finds objects by path, prints the active scene as text, collects the log.
// (Tap / Press / Release are in EventSystems/PlayerTap.cs.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    // Components that add a short text to their object's line in Player.Show().
    internal interface IDescribe { string Describe(); }

    public static partial class Player
    {
        public const float FrameTime = 1f / 30f;

        public static readonly List<string> Log = new List<string>();
        public static event Action<string> Logged;
        internal static event Action<float> Ticked;
        internal static event Action Resetting;

        internal static void AddLog(string line)
        {
            Log.Add(line);
            Logged?.Invoke(line);
        }
        internal static void RaiseTicked(float dt) => Ticked?.Invoke(dt);

        public static void Reset(string persistentDataPath, string resourcesRoot = null)
        {
            World.Reset();
            Input.Reset();
            Time.Reset();
            Random.Reset();
            Log.Clear();
            PlayerPrefs.Reset();
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.sStreaming = null;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Resources.Root = resourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            Resources.ClearCache();
            Resetting?.Invoke();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            World.Frame();
            Input.EndFrame();
        }

        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void KeyDown(KeyCode key) => Input.QueueKey(key, true);
        public static void KeyUp(KeyCode key) => Input.QueueKey(key, false);
        public static void PressKey(KeyCode key) { KeyDown(key); Frame(); KeyUp(key); Frame(); }

        public static void SetTouches(params Touch[] touches) => Input.sTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();

        // The active GameObject whose path ends with `path`; the last in depth-first order when several match.
        public static GameObject Find(string path)
        {
            var want = path.Trim('/').Split('/');
            GameObject found = null;
            foreach (var root in World.Roots())
                foreach (var t in root.transform.SelfAndDescendants(false))
                {
                    var cur = t; bool ok = true;
                    for (int i = want.Length - 1; i >= 0; i--)
                    {
                        if (cur == null || cur.gameObject.name != want[i]) { ok = false; break; }
                        cur = cur.mParent;
                    }
                    if (ok) found = t.gameObject;
                }
            return found;
        }

        // The active scene objects as an indented tree (two spaces a level); each line is the name,
        // then the Describe() text of the object's IDescribe components.
        public static string Show()
        {
            var sb = new StringBuilder();
            void Walk(Transform t, int depth)
            {
                if (!t.gameObject.mActiveSelf || (t.gameObject.hideFlags & HideFlags.HideInHierarchy) != 0) return;
                sb.Append(' ', depth * 2).Append(t.gameObject.name);
                foreach (var c in t.gameObject.mComponents)
                {
                    if (c.mDestroyed || !(c is IDescribe d)) continue;
                    if (c is Behaviour b && !b.enabled) continue;
                    var s = d.Describe();
                    if (!string.IsNullOrEmpty(s)) sb.Append(' ').Append(s);
                }
                sb.Append('\n');
                foreach (var child in t.mChildren.ToArray()) Walk(child, depth + 1);
            }
            foreach (var root in World.Roots()) Walk(root.transform, 0);
            return sb.ToString();
        }
    }
}
