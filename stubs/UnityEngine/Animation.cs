// Part of the stand-in for the Unity engine (UnityEngine), written for this project: the Animator plays nothing; it
// keeps the parameters the code sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        public float speed { get; set; } = 1f;

        public static int StringToHash(string name) { unchecked { int h = 23; foreach (char c in name) h = h * 31 + c; return h; } }
        T Get<T>(int id) { return m_Params.TryGetValue(id, out object v) && v is T t ? t : default(T); }
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { m_Params.Remove(StringToHash(name)); }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { }
        public void Update(float deltaTime) { }
    }
}
