// Part of the stand-in for the Unity engine (UnityEngine), written for this project: coroutines and what they
// can wait on (null, WaitForSeconds, WaitForEndOfFrame, nested routines, AsyncOperation, WWW).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    /// <summary>
    /// A routine waiting on this resumes in the frame's EndOfFrame pass, after LateUpdate and the
    /// canvas update, with no drawing before it, unlike Unity, which resumes it after the frame has
    /// been rendered.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Complete has run is never called here, since completed is a plain
        /// event raised once, unlike Unity, which calls a handler registered on an already finished
        /// operation right away.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { m_Done = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal IEnumerator m_Routine;
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_Until;
        internal bool m_Done;
    }
}

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        enum Phase { Update, Fixed, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.m_GameObject == null || !owner.m_GameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogScriptException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                if (y is Coroutine c && c.m_Done) continue;
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_Until = Time.time + w.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            s_Coroutines.Remove(co);
            foreach (Coroutine w in s_Coroutines.ToArray())
                if (!w.m_Done && w.m_Wait == co) { w.m_Wait = null; Step(w); }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
            if (phase != Phase.Update || Time.frameCount <= co.m_WaitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_Until;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            return true;
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                MonoBehaviour o = co.m_Owner;
                if (o.m_Destroyed || o.m_GameObject == null || !o.m_GameObject.IsLive) { Finish(co); continue; }
                if (Ready(co, phase)) Step(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Owner != (object)owner || co.m_Done) continue;
                if (routine != null && co.m_Routine != routine) continue;
                Finish(co);
            }
        }
        static void StopAllOf(MonoBehaviour owner) { StopCoroutines(owner, null); }

        // Invoke
        class InvokeEntry { public MonoBehaviour owner; public string name; public float time; }
        static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, name = name, time = Time.time + time });
        }
        internal static void CancelInvoke(MonoBehaviour owner)
        {
            s_Invokes.RemoveAll(e => e.owner == (object)owner);
        }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e)) continue;
                if (e.owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
                // As in Unity, an Invoke runs even while its object is inactive or its script disabled.
                if (e.time > Time.time) continue;
                s_Invokes.Remove(e);
                Call(e.owner, e.name, null, false);
            }
        }
    }
}
