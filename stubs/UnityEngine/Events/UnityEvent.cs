// Plain stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates, UnityEvent and
// UnityEvent<T0>). Runtime listeners only: AddListener / RemoveListener / RemoveAllListeners / Invoke,
// called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { if (call != null) mListeners.Add(call); }
        public void RemoveListener(UnityAction call) => mListeners.Remove(call);
        public void RemoveAllListeners() => mListeners.Clear();
        public void Invoke() { foreach (var l in mListeners.ToArray()) l(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { if (call != null) mListeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) => mListeners.Remove(call);
        public void RemoveAllListeners() => mListeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in mListeners.ToArray()) l(arg0); }
    }
}
