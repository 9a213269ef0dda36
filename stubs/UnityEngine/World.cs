// Plain stand-in for the Unity engine: the scene and player loop behind GameObject / MonoBehaviour
// (lifecycle messages, Invoke, coroutines, deferred Destroy). Player drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Finds "magic" methods by name at any visibility, walking the type chain (most-derived first).
    internal static class Magic
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> sCache = new Dictionary<(Type, string, int), MethodInfo>();

        // argCount: 0 = no parameter, 1 = one parameter, -1 = either (0 preferred)
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (sCache.TryGetValue(key, out var m)) return m;
            m = null;
            for (var t = type; t != null && t != typeof(object) && m == null; t = t.BaseType)
            {
                foreach (var mi in t.GetMethods(All))
                {
                    if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
                    int n = mi.GetParameters().Length;
                    if (argCount == 0 && n == 0 || argCount == 1 && n == 1) { m = mi; break; }
                    if (argCount == -1 && n <= 1 && (m == null || n == 0)) m = mi;
                }
            }
            sCache[key] = m;
            return m;
        }

        internal static bool Send(object target, string name, object arg)
        {
            var m = arg == null ? Find(target.GetType(), name, -1) : Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (m == null) return false;
            var ps = m.GetParameters();
            try { Invoke(m, target, ps.Length == 0 ? null : new[] { arg ?? Default(ps[0].ParameterType) }); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        // Engine-called messages: an exception is logged (as Unity does) and the loop goes on.
        internal static void Message(object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            if (m == null) return;
            try { Invoke(m, target, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    internal static class World
    {
        static readonly List<GameObject> sObjects = new List<GameObject>();   // scene objects, creation order
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly HashSet<Object> DontDestroy = new HashSet<Object>();

        class PendingInvoke { public MonoBehaviour Owner; public string Method; public float Due; public float Repeat; public bool Cancelled; }
        static readonly List<PendingInvoke> sInvokes = new List<PendingInvoke>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        class PendingDestroy { public Object Target; public float Due; }
        static readonly List<PendingDestroy> sDestroys = new List<PendingDestroy>();

        internal static IEnumerable<GameObject> AllObjects() => sObjects.Where(g => !g.mDestroyed).ToArray();
        internal static IEnumerable<GameObject> Roots() => sObjects.Where(g => !g.mDestroyed && g.transform.parent == null).ToArray();

        internal static void Register(GameObject go) => sObjects.Add(go);

        // ---- lifecycle ----
        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                sBehaviours.Add(mb);
                if (c.mGameObject.activeInHierarchy) AwakeAndEnable(mb);
            }
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.mDestroyed) return;
            if (!mb.mAwoken)
            {
                mb.mAwoken = true;
                Magic.Message(mb, "Awake");
            }
            if (mb.mEnabled && !mb.mOnEnabled && !mb.mDestroyed && mb.mGameObject.activeInHierarchy)
            {
                mb.mOnEnabled = true;
                Magic.Message(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.mOnEnabled) return;
            mb.mOnEnabled = false;
            Magic.Message(mb, "OnDisable");
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || b.mGameObject == null || b.mGameObject.mIsAsset) return;
            if (!b.mGameObject.activeInHierarchy) return;
            if (b.mEnabled) AwakeAndEnable(mb); else Disable(mb);
        }

        // After SetActive or re-parenting: Awake / OnEnable / OnDisable where activeInHierarchy changed.
        internal static void PropagateActive(GameObject root)
        {
            if (root.mIsAsset || root.mDestroyed) return;
            foreach (var t in root.transform.SelfAndDescendants(true).ToArray())
            {
                var go = t.mGameObject;
                bool now = go.activeInHierarchy;
                if (now == go.mWasActive) continue;
                go.mWasActive = now;
                foreach (var c in go.mComponents.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.mDestroyed) continue;
                    if (now) AwakeAndEnable(mb);
                    else
                    {
                        Disable(mb);
                        StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        // ---- one frame ----
        internal static void Frame()
        {
            // A frame here runs Start, Update, due invokes, coroutines, the Ticked hook,
            // LateUpdate and due destroys. Unlike Unity's player loop, it has no FixedUpdate or
            // physics step.
            var list = sBehaviours.ToArray();
            foreach (var mb in list)
                if (!mb.mStarted && mb.mAwoken && !mb.mDestroyed && mb.isActiveAndEnabled)
                {
                    mb.mStarted = true;
                    Magic.Message(mb, "Start");
                }
            foreach (var mb in list)
                if (mb.mStarted && !mb.mDestroyed && mb.isActiveAndEnabled) Magic.Message(mb, "Update");
            RunInvokes();
            RunCoroutines();
            Player.RaiseTicked(Time.deltaTime);
            foreach (var mb in list)
                if (mb.mStarted && !mb.mDestroyed && mb.isActiveAndEnabled) Magic.Message(mb, "LateUpdate");
            RunDestroys();
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (Magic.Find(owner.GetType(), method, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            sInvokes.Add(new PendingInvoke { Owner = owner, Method = method, Due = Time.time + Math.Max(0, time), Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var i in sInvokes.Where(i => i.Owner == (object)owner && (method == null || i.Method == method)).ToArray())
            {
                i.Cancelled = true;
                sInvokes.Remove(i);
            }
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            sInvokes.Any(i => i.Owner == (object)owner && (method == null || i.Method == method));

        static void RunInvokes()
        {
            float now = Time.time + 1e-4f;
            // run due invokes in due order; a repeating one may run several times in a long frame (not here: frames are short)
            foreach (var i in sInvokes.Where(i => i.Due <= now).OrderBy(i => i.Due).ToArray())
            {
                if (i.Cancelled) continue;
                if (i.Owner.mDestroyed) { sInvokes.Remove(i); continue; }
                if (i.Repeat > 0) i.Due += i.Repeat; else sInvokes.Remove(i);
                Magic.Message(i.Owner, i.Method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (name == null)
            {
                // compiler-made iterator classes are named "<Method>d__N"
                var n = routine.GetType().Name;
                name = n.StartsWith("<") && n.IndexOf('>') > 0 ? n.Substring(1, n.IndexOf('>') - 1) : n;
            }
            var co = new Coroutine { Owner = owner, Routine = routine, Name = name };
            co.Stack.Push(routine);
            if (owner.mDestroyed || !owner.mGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return co;
            }
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in sCoroutines.Where(c => c.Owner == (object)owner && match(c)).ToArray())
            {
                c.Done = true;
                sCoroutines.Remove(c);
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.WaitAfterFrame >= 0 && Time.frameCount <= co.WaitAfterFrame) return false;
            if (co.WaitFor != null && !co.WaitFor.Done) return false;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (var co in sCoroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner.mDestroyed || !co.Owner.mGameObject.activeInHierarchy) { co.Done = true; sCoroutines.Remove(co); continue; }
                if (Ready(co)) Step(co);
            }
        }

        // Runs the coroutine until it waits or ends.
        static void Step(Coroutine co)
        {
            co.WaitAfterFrame = -1; co.WaitFor = null;
            while (!co.Done && co.Stack.Count > 0)
            {
                var top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.Stack.Clear(); }
                if (co.Done) return;
                if (!more) { co.Stack.Pop(); continue; }
                var y = top.Current;
                switch (y)
                {
                    case null:
                        co.WaitAfterFrame = Time.frameCount; return;
                    case Coroutine other:
                        if (other.Done) continue;
                        co.WaitFor = other; return;
                    case IEnumerator nested:
                        co.Stack.Push(nested); continue;
                    // Here a yielded value that is not null, a Coroutine or an IEnumerator just
                    // waits one frame. Unity gives its own yield instructions their own timing,
                    // such as a number of seconds or the end of the frame.
                    default:
                        co.WaitAfterFrame = Time.frameCount; return;
                }
            }
            co.Done = true;
            sCoroutines.Remove(co);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (sDestroys.Any(d => d.Target == (object)obj)) return;
            sDestroys.Add(new PendingDestroy { Target = obj, Due = Time.time + Math.Max(0, t) });
        }

        static void RunDestroys()
        {
            float now = Time.time + 1e-4f;
            foreach (var d in sDestroys.Where(d => d.Due <= now).ToArray())
            {
                sDestroys.Remove(d);
                DestroyNow(d.Target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            // Passing a Transform here destroys its whole GameObject. Unity refuses to destroy a
            // Transform component and logs an error instead.
            if (obj is GameObject go) DestroyGameObject(go, true);
            else if (obj is Transform tr) DestroyGameObject(tr.gameObject, true);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.mGameObject?.mComponents.Remove(c);
            }
            else obj.mDestroyed = true;
        }

        static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.mDestroyed) return;
            foreach (var child in go.transform.mChildren.ToArray()) DestroyGameObject(child.mGameObject, false);
            foreach (var c in go.mComponents.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            go.mDestroyed = true;
            go.transform.mDestroyed = true;
            if (detach && go.transform.mParent != null) go.transform.mParent.mChildren.Remove(go.transform);
            sObjects.Remove(go);
            DontDestroy.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.mDestroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.mGameObject != null && !mb.mGameObject.mIsAsset)
                {
                    Disable(mb);
                    if (mb.mAwoken) Magic.Message(mb, "OnDestroy");
                }
                sBehaviours.Remove(mb);
                sInvokes.RemoveAll(i => i.Owner == (object)mb);
                StopCoroutines(mb, x => true);
            }
            c.mDestroyed = true;
        }

        // ---- reset ----
        internal static void Reset()
        {
            foreach (var go in Roots()) DestroyGameObject(go, true);
            sObjects.Clear();
            sBehaviours.Clear();
            sInvokes.Clear();
            foreach (var co in sCoroutines) co.Done = true;
            sCoroutines.Clear();
            sDestroys.Clear();
            DontDestroy.Clear();
        }
    }
}
