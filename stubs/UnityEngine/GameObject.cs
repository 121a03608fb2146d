// Part of the stand-in for the Unity engine (UnityEngine), written for this project: GameObject, its components,
// activation, tags and the static Find functions.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Template;
        internal bool m_DontDestroy;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// Any string is stored as the tag in this stub, unlike Unity, which rejects a tag that is
        /// not defined in the project's tag list and logs an error.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }
        internal bool IsTemplate { get { return m_Transform.root.m_GameObject.m_Template; } }
        // Live: in a scene (not a prefab template), active in the hierarchy and not destroyed.
        internal bool IsLive { get { return !m_Destroyed && activeInHierarchy && !IsTemplate; } }

        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf || m_Destroyed) return;
            bool was = IsLive;
            m_ActiveSelf = value;
            bool now = IsLive;
            if (was != now) Engine.LiveChanged(this, now);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) return MakeRect();
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            if (type.IsAbstract) { Debug.LogError("Cannot add component of abstract type " + type.Name); return null; }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }
        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }
        internal RectTransform MakeRect()
        {
            if (m_Transform is RectTransform rt) return rt;
            rt = new RectTransform();
            rt.m_GameObject = this;
            rt.TakeOver(m_Transform);
            m_Components[m_Components.IndexOf(m_Transform)] = rt;
            m_Transform.m_Destroyed = true;
            m_Transform = rt;
            return rt;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (Component c in m_Components) if (c is T t) results.Add(t); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (includeInactive || activeInHierarchy) { Component c = GetComponent(type); if (c != null) return c; }
            foreach (Transform ch in m_Transform.m_Children)
            {
                Component c = ch.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); Collect(includeInactive, results); }
        void Collect<T>(bool includeInactive, List<T> results)
        {
            if (!includeInactive && !m_ActiveSelf) return;
            foreach (Component c in m_Components) if (c is T t) results.Add(t);
            foreach (Transform ch in m_Transform.m_Children) ch.m_GameObject.Collect(includeInactive, results);
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>();
            Collect(includeInactive, l);
            l.RemoveAll(c => !type.IsInstanceOfType(c));
            return l.ToArray();
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// The walk up the parents returns a match on any GameObject, active or not, in this stub,
        /// while Unity's GetComponentInParent without includeInactive skips inactive GameObjects
        /// and so finds nothing when called on an inactive one.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent) { Component c = t.m_GameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> l = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) foreach (Component c in t.m_GameObject.m_Components) if (c is T x) l.Add(x);
            return l.ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (Component c in m_Components.ToArray()) if (c is MonoBehaviour) any |= Engine.Message(c, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.LiveObjectList())
            {
                if (go.name != parts[0] || (name.Contains("/") && go.m_Transform.m_Parent != null)) continue;
                Transform t = go.m_Transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no object carries gives null here, and an empty array in
            // FindGameObjectsWithTag below; Unity throws a UnityException when the tag is not
            // defined in the project at all, which this stub never checks.
            foreach (GameObject go in Engine.LiveObjectList()) if (go.m_Tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in Engine.LiveObjectList()) if (go.m_Tag == tag && go.activeInHierarchy) l.Add(go);
            return l.ToArray();
        }
    }
}
