// Plain stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates, UnityEvent and
// UnityEvent<T0>). Runtime listeners only: AddListener / RemoveListener / RemoveAllListeners / Invoke,
// called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { if (call != null) mListeners.Add(call); }
        public void RemoveListener(UnityAction call) => mListeners.Remove(call);
        public void RemoveAllListeners() => mListeners.Clear();
        public void Invoke() { foreach (var l in mListeners.ToArray()) l(); }
    }
}
