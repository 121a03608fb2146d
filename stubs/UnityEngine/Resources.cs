// Part of the stand-in for the Unity engine (UnityEngine), written for this project: Resources has no asset files;
// a load gives a blank placeholder asset of the asked type (null for prefabs, which only the start program builds).
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return null; }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            Object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            o.name = System.IO.Path.GetFileName(path);
            return o;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get { return null; } }
        internal ResourceRequest() { m_Done = true; }
    }
}
