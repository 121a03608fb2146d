// Part of the stand-in for the Unity engine (UnityEngine), written for this project: Animator and Animation play
// nothing; they keep the parameters, states and flags the code sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{

    public struct AnimatorStateInfo
    {
        internal int m_Hash;
        internal float m_Time;
        public float normalizedTime { get { return m_Time; } }
        public float length { get { return 1f; } }
        public float speed { get { return 1f; } }
        public bool loop { get { return false; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Hash || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == m_Hash; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        int m_State;
        float m_StateTime;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public static int StringToHash(string name) { unchecked { int h = 23; foreach (char c in name) h = h * 31 + c; return h; } }
        T Get<T>(int id) { return m_Params.TryGetValue(id, out object v) && v is T t ? t : default(T); }
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { m_Params.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Params.Remove(id); }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { m_State = stateNameHash; m_StateTime = normalizedTime; }
        public void CrossFade(string stateName, float duration, int layer = -1, float normalizedTime = 0f) { Play(stateName, layer, normalizedTime); }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { m_Hash = m_State, m_Time = m_StateTime }; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        string m_Playing;
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return m_Playing != null; } }
        public bool Play() { m_Playing = clip != null ? clip.name : ""; return true; }
        public bool Play(string name) { m_Playing = name; return true; }
        public bool Play(PlayMode mode) { return Play(); }
        public void CrossFade(string name) { m_Playing = name; }
        public void Stop() { m_Playing = null; }
        public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
        public bool IsPlaying(string name) { return m_Playing == name; }
        public System.Collections.IEnumerator GetEnumerator() { return new object[0].GetEnumerator(); }
    }
}
