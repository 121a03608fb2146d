// Part of the stand-in for the Unity engine (UnityEngine), written for this project: the Android Java bridge. There is
// no Java here: each call is logged and returns the default value.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; Debug.Log("AndroidJavaObject " + className); }
        public void Call(string methodName, params object[] args) { Debug.Log("AndroidJava call " + m_ClassName + "." + methodName); }
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJava call " + m_ClassName + "." + methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return default(T); }
        public T Get<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T value) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }
}
