// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent and its generic forms), written for this
// project: runtime listeners only (no persistent, inspector-set listeners). Invoke calls the listeners that were
// registered when it started, in the order they were added. As in Unity, runtime listeners are not part of the
// event's serialized data, so a copy made by Instantiate starts with none.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
        List<Delegate> Calls { get { return s_Calls.GetValue(this, e => new List<Delegate>()); } }

        protected void Add(Delegate call) { if (call != null) Calls.Add(call); }
        protected Delegate[] Snapshot() { return Calls.ToArray(); }

        public void RemoveAllListeners() { Calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}
