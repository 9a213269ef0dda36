// Plain stand-in for the Unity engine: Input (keys by KeyCode and by Unity's lower-case names,
// touches), Touch, TouchPhase, KeyCode. The host (Player) sets the state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's TouchPhase also has Stationary = 2. This stub has no such value, so a finger held
    /// still cannot be reported as one.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> sUp = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool down)> sPending = new List<(KeyCode, bool)>();
        internal static Touch[] sTouches = new Touch[0];

        public static bool GetKeyDown(KeyCode key) => sDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => sUp.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(KeyNames.Parse(name));

        public static int touchCount => sTouches.Length;
        public static Touch[] touches => (Touch[])sTouches.Clone();

        // ---- host side (Player) ----
        internal static void QueueKey(KeyCode key, bool down) => sPending.Add((key, down));
        // start of a frame: queued changes become visible
        internal static void BeginFrame()
        {
            foreach (var (key, down) in sPending)
            {
                if (down) { if (sHeld.Add(key)) sDown.Add(key); }
                else if (sHeld.Remove(key)) sUp.Add(key);
            }
            sPending.Clear();
        }
        // end of a frame: edge flags clear
        internal static void EndFrame() { sDown.Clear(); sUp.Clear(); }
        internal static void Reset()
        {
            sHeld.Clear(); sDown.Clear(); sUp.Clear(); sPending.Clear();
            sTouches = new Touch[0];
        }
    }

    // Unity's key names as used by Input.GetKey(string): "a", "1", "escape"
    internal static class KeyNames
    {
        static Dictionary<string, KeyCode> sByName;
        internal static KeyCode Parse(string name)
        {
            if (sByName == null)
            {
                sByName = new Dictionary<string, KeyCode>();
                foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) { var n = Name(k); if (n != null && !sByName.ContainsKey(n)) sByName[n] = k; }
            }
            if (name != null && sByName.TryGetValue(name, out var key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
        internal static string Name(KeyCode k)
        {
            if (k >= KeyCode.A && k <= KeyCode.Z) return ((char)('a' + (k - KeyCode.A))).ToString();
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return ((char)('0' + (k - KeyCode.Alpha0))).ToString();
            // Only a to z, 0 to 9 and escape get names here, so Parse throws for names Unity
            // accepts, such as "space" or "return".
            return k == KeyCode.Escape ? "escape" : null;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55,
        Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108,
        M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119,
        X = 120, Y = 121, Z = 122
    }
}
