// Plain stand-in for the Unity engine: Animator. Nothing is animated; the clips come from the view as
// the string field `clips`, parsed on first use:
//     clips="name:length [time=Event ...]; name2:length ..."
//     e.g. "victory:1.5 0.8=AddDoubleHitScore 1.5=PopupVictoryResult; defeated:1.2 1.2=PopupDefeatedResult"
// An event may carry one string argument: `0.5=OnAnimationEvent(DestroyTips)` sends "OnAnimationEvent"
// with the value "DestroyTips". Times and lengths are seconds.
// Play(name[, layer, normalizedTime]) (re)starts that clip at normalizedTime * length (default 0); each
// event whose time is reached fires once by SendMessage(event[, arg], DontRequireReceiver) to the
// animator's GameObject, in time order. The player loop advances playing clips (Player.Ticked, by
// deltaTime * speed) while the animator is enabled and its object active; a clip stops at its length
// (an event at the length fires then). Play of an unknown clip only sets the state name (no events).
// Parameters keep their values; Player.Show prints the state and the integers. A clone (Instantiate) starts idle with no parameters, as in Unity.
// `entry="name"` is the default state: it starts playing on the first frame the animator runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour, IDescribe
    {
        [SerializeField] string clips = "";
        [SerializeField] string entry = "";
        public float speed { get; set; } = 1f;

        sealed class Clip { public string Name; public float Length; public List<(float Time, string Method, string Arg)> Events = new List<(float, string, string)>(); }
        sealed class State { public string Name; public Clip Clip; public float Time; public int Next; public int Serial; public readonly Dictionary<string, int> Ints = new Dictionary<string, int>(); }

        // Runtime state lives here, keyed by instance, so clones never share it.
        static readonly Dictionary<Animator, State> sStates = new Dictionary<Animator, State>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<string, Dictionary<string, Clip>> sParsed = new Dictionary<string, Dictionary<string, Clip>>();

        static Animator()
        {
            Player.Ticked += Tick;
            Player.Resetting += () => sStates.Clear();
        }

        State GetState()
        {
            if (!sStates.TryGetValue(this, out var s)) sStates[this] = s = new State();
            return s;
        }

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var s = GetState();
            s.Name = stateName;
            s.Serial++;
            Clips().TryGetValue(stateName ?? "", out s.Clip);
            s.Time = s.Clip == null || float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime * s.Clip.Length;
            s.Next = 0;
            if (s.Clip != null) while (s.Next < s.Clip.Events.Count && s.Clip.Events[s.Next].Time < s.Time - 1e-4f) s.Next++;
        }

        public void SetInteger(string name, int value) => GetState().Ints[name] = value;
        public int GetInteger(string name) => GetState().Ints.TryGetValue(name, out var v) ? v : 0;

        // Player.Show: the state last played and the integer parameters, e.g. `anim=victory star=3`.
        string IDescribe.Describe()
        {
            if (!sStates.TryGetValue(this, out var s)) return null;
            return string.Join(" ", new[] { s.Name == null ? null : "anim=" + s.Name }
                .Concat(s.Ints.Select(p => p.Key + "=" + p.Value)).Where(x => x != null));
        }

        static void Tick(float deltaTime)
        {
            foreach (var a in Object.FindObjectsOfType<Animator>())
                if (a.entry != "" && !sStates.ContainsKey(a) && a.enabled && a.gameObject.activeInHierarchy) a.Play(a.entry);
            foreach (var pair in new List<KeyValuePair<Animator, State>>(sStates))
            {
                Animator a = pair.Key; State s = pair.Value;
                if (a == null) { sStates.Remove(a); continue; }
                if (s.Clip == null || s.Time > s.Clip.Length || !a.enabled || !a.gameObject.activeInHierarchy) continue;
                s.Time += deltaTime * a.speed;
                int serial = s.Serial;
                while (s.Next < s.Clip.Events.Count && s.Clip.Events[s.Next].Time <= s.Time + 1e-4f)
                {
                    var e = s.Clip.Events[s.Next++];
                    if (e.Arg == null) a.gameObject.SendMessage(e.Method, SendMessageOptions.DontRequireReceiver);
                    else a.gameObject.SendMessage(e.Method, e.Arg, SendMessageOptions.DontRequireReceiver);
                    if (a == null || s.Serial != serial) break;   // destroyed or restarted by the receiver
                }
                if (a != null && s.Serial == serial && s.Time >= s.Clip.Length - 1e-4f) s.Time = float.MaxValue;  // finished
            }
        }

        Dictionary<string, Clip> Clips()
        {
            string key = clips ?? "";
            if (sParsed.TryGetValue(key, out var d)) return d;
            d = new Dictionary<string, Clip>();
            foreach (var part in key.Split(';'))
            {
                var tokens = part.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0) continue;
                int colon = tokens[0].LastIndexOf(':');
                if (colon <= 0) throw new FormatException("Animator clips: expected name:length in '" + part.Trim() + "'");
                var clip = new Clip { Name = tokens[0].Substring(0, colon), Length = ParseFloat(tokens[0].Substring(colon + 1), part) };
                for (int i = 1; i < tokens.Length; i++)
                {
                    int eq = tokens[i].IndexOf('=');
                    if (eq <= 0) throw new FormatException("Animator clips: expected time=Event in '" + part.Trim() + "'");
                    string method = tokens[i].Substring(eq + 1), arg = null;
                    int paren = method.IndexOf('(');
                    if (paren > 0 && method.EndsWith(")")) { arg = method.Substring(paren + 1, method.Length - paren - 2); method = method.Substring(0, paren); }
                    clip.Events.Add((ParseFloat(tokens[i].Substring(0, eq), part), method, arg));
                }
                clip.Events = clip.Events.OrderBy(e => e.Time).ToList();   // stable: same times keep their order
                d[clip.Name] = clip;
            }
            sParsed[key] = d;
            return d;
        }

        static float ParseFloat(string s, string part)
        {
            if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
                throw new FormatException("Animator clips: bad number '" + s + "' in '" + part.Trim() + "'");
            return f;
        }
    }
}
