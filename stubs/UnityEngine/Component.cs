// Plain stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (Invoke*, coroutines,
// SendMessage) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.transform;
        public override string name { get => mGameObject != null ? mGameObject.name : base.name; set { if (mGameObject != null) mGameObject.name = value; else base.name = value; } }
        public string tag { get => mGameObject.tag; set => mGameObject.tag = value; }
        /// <summary>
        /// Here a tag that is not defined simply compares unequal and gives false, unlike Unity,
        /// which reports an error when asked to compare against an undefined tag.
        /// </summary>
        public bool CompareTag(string t) => mGameObject.tag == t;

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                World.OnEnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => mEnabled && mGameObject != null && mGameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mStarted, mOnEnabled;

        public void Invoke(string methodName, float time) => World.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => World.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => World.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => World.IsInvoking(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine, null);
        public void StopCoroutine(string methodName) => World.StopCoroutines(this, c => c.Name == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Name;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal int WaitAfterFrame = -1;
        internal Coroutine WaitFor;
        internal bool Done;
    }
}
