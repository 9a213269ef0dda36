// Plain stand-in for the Unity engine: Time, Screen, Application, Debug, PlayerPrefs, attributes
// and the small enums (HideFlags, SendMessageOptions, RuntimePlatform, NetworkReachability, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        static double sTime;   // accumulated in double so that long runs do not drift
        internal static void Reset() { deltaTime = time = 0; sTime = 0; frameCount = 0; timeScale = 1; }
        internal static void Advance(float frameTime)
        {
            frameCount++;
            deltaTime = frameTime * timeScale;
            sTime += (double)frameTime * timeScale;
            time = (float)sTime;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 unless set from inside this assembly; Unity reports the real window
        /// or display size.
        /// </summary>
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string sPersistent = Path.Combine(Path.GetTempPath(), "DrawIn");
        public static string persistentDataPath { get => sPersistent; internal set => sPersistent = value; }
        internal static string sStreaming;
        /// <summary>
        /// Lies under persistentDataPath unless sStreaming is set; in Unity the two are separate
        /// folders.
        /// </summary>
        public static string streamingAssetsPath => sStreaming ?? persistentDataPath + "/StreamingAssets";
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isPlaying => true;
    }

    public static class Debug
    {
        static string S(object o) => o == null ? "Null" : o is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : o.ToString();
        public static void Log(object message) => Player.AddLog(S(message));
        public static void LogWarning(object message) => Player.AddLog("warning: " + S(message));
        public static void LogError(object message) => Player.AddLog("error: " + S(message));
        public static void LogException(Exception e)
        {
            // the stack up to the engine's reflective call (the game's frames)
            var frames = (e.StackTrace ?? "").Split('\n').Select(l => l.TrimEnd('\r'))
                .TakeWhile(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_") && !l.StartsWith("--- End"));
            Player.AddLog(string.Join("\n", new[] { "error: " + e.GetType().Name + ": " + e.Message }.Concat(frames)));
        }
        /// <summary>
        /// Draws nothing; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.txt, one "kind key=value" a line (kind i, f or s;
    // key and value escaped with \n, \\ and \=). Written through on every change, read lazily.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sData;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Reset() { sData = null; }

        static Dictionary<string, object> Data
        {
            get
            {
                if (sData != null) return sData;
                sData = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        if (line.Length < 3) continue;
                        int eq = FindEq(line);
                        if (eq < 0) continue;
                        string key = Unescape(line.Substring(2, eq - 2)), val = Unescape(line.Substring(eq + 1));
                        switch (line[0])
                        {
                            case 'i': sData[key] = int.Parse(val, CultureInfo.InvariantCulture); break;
                            case 'f': sData[key] = float.Parse(val, CultureInfo.InvariantCulture); break;
                            default: sData[key] = val; break;
                        }
                    }
                return sData;
            }
        }
        static int FindEq(string line)
        {
            for (int i = 2; i < line.Length; i++) { if (line[i] == '\\') i++; else if (line[i] == '=') return i; }
            return -1;
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\=");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var sb = new StringBuilder();
            foreach (var kv in sData)
            {
                char kind = kv.Value is int ? 'i' : kv.Value is float ? 'f' : 's';
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append(' ').Append(Escape(kv.Key)).Append('=').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }
        static void Set(string key, object value) { Data[key] = value; Write(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        /// <summary>
        /// Does nothing, since every Set already writes the file; Unity writes changed prefs to
        /// disk here.
        /// </summary>
        public static void Save() { }
    }

    public enum HideFlags { HideInHierarchy = 1, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    // ---- attributes (no effect here except RequireComponent) ----
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        /// <summary>
        /// Only the one-type constructor exists, so m_Type1 and m_Type2 stay null; Unity also has
        /// constructors taking two and three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
