// Plain stand-in for the Unity engine: what Object.Instantiate does. Clones a GameObject hierarchy
// with every component and its field values (per type chain). References to objects inside the
// original hierarchy (also inside lists, arrays and dictionaries) point at the clone's counterparts;
// delegates are not copied (null); UnityEngine.Events objects start fresh (no runtime listeners);
// lists, arrays and dictionaries are new containers, other objects are shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<string> sSkip = new HashSet<string> { "mParent", "mChildren", "mAwoken", "mStarted", "mOnEnabled" };

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool hasParent)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
            {
                var go = original as GameObject ?? ((Component)original).gameObject;
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                var root = CloneHierarchy(go, map);
                root.name = go.name + "(Clone)";
                var rt = root.transform;
                if (hasParent && parent != null)
                {
                    if (worldPositionStays)
                    {
                        Vector3 wp = go.transform.position, ws = go.transform.lossyScale; Quaternion wr = go.transform.rotation;
                        rt.mParent = parent; parent.mChildren.Add(rt);
                        rt.position = wp; rt.rotation = wr;
                        var ps = parent.lossyScale;
                        rt.mLocalScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
                    }
                    else { rt.mParent = parent; parent.mChildren.Add(rt); }
                }
                else if (go.transform.mParent != null)
                {
                    // a clone without a parent keeps the original's world placement
                    rt.mLocalPosition = go.transform.position; rt.mLocalRotation = go.transform.rotation; rt.mLocalScale = go.transform.lossyScale;
                }
                bool asset = parent != null && parent.gameObject.mIsAsset;
                var all = rt.SelfAndDescendants(true).ToList();
                if (!asset)
                {
                    foreach (var t in all) { t.gameObject.mIsAsset = false; World.Register(t.gameObject); }
                    foreach (var t in all) t.gameObject.mWasActive = t.gameObject.activeInHierarchy;
                    foreach (var t in all)
                        foreach (var c in t.gameObject.mComponents.ToArray())
                            if (!(c is Transform) && !c.mDestroyed) World.OnComponentAdded(c);
                }
                return (Object)map[original];
            }
            var copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneHierarchy(GameObject root, Dictionary<object, object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject Make(GameObject src, Transform newParent)
            {
                var dst = new GameObject(src.name, true);
                dst.mActiveSelf = src.mActiveSelf;
                dst.tag = src.tag; dst.layer = src.layer; dst.hideFlags = src.hideFlags;
                map[src] = dst;
                foreach (var c in src.mComponents)
                {
                    if (c.mDestroyed) continue;
                    Component n = c is Transform ? dst.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                    if (!(c is Transform)) { n.mGameObject = dst; dst.mComponents.Add(n); }
                    map[c] = n;
                    pairs.Add((c, n));
                }
                if (newParent != null) { dst.transform.mParent = newParent; newParent.mChildren.Add(dst.transform); }
                foreach (var child in src.transform.mChildren.ToArray())
                    if (!child.mDestroyed) Make(child.gameObject, dst.transform);
                return dst;
            }
            var result = Make(root, null);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            return result;
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (sFields.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var fi in t.GetFields(Fields))
                    if (!sSkip.Contains(fi.Name) || !(fi.DeclaringType == typeof(Transform) || fi.DeclaringType == typeof(MonoBehaviour)))
                        list.Add(fi);
            return sFields[type] = list.ToArray();
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Every instance field is copied, including private and non-serialized ones, while
            // Unity's Instantiate copies only serialized fields and leaves the others at their
            // initializer values.
            foreach (var fi in FieldsOf(from.GetType()))
            {
                if (fi.IsLiteral) continue;
                fi.SetValue(to, Remap(fi.GetValue(from), map));
            }
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Delegate _: return null;
                case Array arr:
                {
                    var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                    for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                    return copy;
                }
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            if (IsUnityEvent(type))
            {
                // A fresh instance also drops persistent listeners, while Unity's clone keeps the
                // listeners set up in the Inspector and drops only those added at runtime.
                try { return Activator.CreateInstance(type, true); } catch (MissingMethodException) { return v; }
            }
            if (type.IsGenericType && (v is IList || v is IDictionary) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                if (v is IList list) foreach (var e in list) ((IList)copy).Add(Remap(e, map));
                else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)copy)[e.Key] = Remap(e.Value, map);
                return copy;
            }
            // Any other class instance stays shared with the original, while Unity gives the clone
            // its own copy of a [Serializable] class held in a serialized field.
            return v;
        }
    }
}
