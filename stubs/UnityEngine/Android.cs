// Part of the stand-in for the Unity engine (UnityEngine), written for this project: the Android Java bridge. There is
// no Java here: each call is logged with its arguments and returns the default value, or a new object where Java gives
// an object; java.io.File answers exists() from the file system.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;
        readonly object[] m_Args;
        public AndroidJavaObject(string className, params object[] args) : this(className, args, false) { Debug.Log("AndroidJavaObject " + className + Args(args)); }
        AndroidJavaObject(string className, object[] args, bool given) { m_ClassName = className; m_Args = args; }
        public void Call(string methodName, params object[] args) { Debug.Log("AndroidJava call " + m_ClassName + "." + methodName + Args(args)); }
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            if (m_ClassName == "java.io.File" && methodName == "exists") return (T)(object)System.IO.File.Exists((string)m_Args[0]);
            return Result<T>(methodName);
        }
        public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJava call " + m_ClassName + "." + methodName + Args(args)); }
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return Result<T>(methodName); }
        public T GetStatic<T>(string fieldName) { return Result<T>(fieldName); }
        public override string ToString() { return m_ClassName; }
        T Result<T>(string member) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_ClassName + "." + member, null, true) : default(T); }
        static string Args(object[] args) { return args == null || args.Length == 0 ? "" : "(" + string.Join(", ", args) + ")"; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }
}
