// Plain stand-in for the Unity engine: GameObject (components, active state, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mIsAsset;         // part of a loaded view (not in the scene)
        internal bool mWasActive;       // activeInHierarchy as last propagated (for Awake/OnEnable/OnDisable)
        internal string mAssetPath;     // for assets: the view file
        Transform mTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            mIsAsset = asset;
            // Every object gets a RectTransform here, even outside a Canvas; in Unity a new
            // GameObject gets a plain Transform.
            mTransform = new RectTransform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            if (!asset) World.Register(this);
            mWasActive = activeInHierarchy;
        }

        public Transform transform => mTransform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (mDestroyed || mIsAsset) return false;
                for (var t = mTransform; t != null; t = t.mParent)
                    if (!t.mGameObject.mActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            World.PropagateActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return mTransform;
            foreach (var req in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (!mIsAsset) World.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in mComponents) if (!IsNull(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => mComponents.Where(c => !IsNull(c) && type.IsInstanceOfType(c)).ToArray();
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;   // messages are not sent to inactive objects
            bool found = false;
            foreach (var c in mComponents.ToArray())
            {
                if (IsNull(c) || !(c is MonoBehaviour)) continue;
                if (Magic.Send(c, methodName, value)) found = true;
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        // "A/B/C": a path from a root object; a plain name: any active object with that name.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            if (parts.Length == 1 && !rooted)
            {
                foreach (var root in World.Roots())
                    foreach (var t in root.transform.SelfAndDescendants(false))
                        if (t.mGameObject.name == name) return t.mGameObject;
                return null;
            }
            foreach (var root in World.Roots())
            {
                if (!root.mActiveSelf || root.name != parts[0]) continue;
                Transform cur = root.transform;
                for (int i = 1; i < parts.Length && cur != null; i++)
                    cur = cur.mChildren.FirstOrDefault(c => c.mGameObject.mActiveSelf && c.mGameObject.name == parts[i]);
                if (cur != null) return cur.mGameObject;
            }
            return null;
        }
    }
}
