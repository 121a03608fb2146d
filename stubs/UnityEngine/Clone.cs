// Part of the stand-in for the Unity engine (UnityEngine), written for this project: Instantiate (a GameObject tree
// copied component by component, references inside the tree re-pointed to the copies) and the serialized-field fill
// that stands in for the data a scene or prefab would give a component before its Awake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Serial
    {
        internal const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly Assembly Stubs = typeof(Object).Assembly;

        // A field Unity would serialize: public or [SerializeField], not static/readonly/const/[NonSerialized], of a type Unity stores.
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType, true);
        }
        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType) return allowCollection && t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object)) return false;
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return IsPlainSerializable(t);
        }
        // A [Serializable] class or struct of the game or a library (not a .NET collection).
        internal static bool IsPlainSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !(t.Namespace ?? "").StartsWith("System")
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
        }
        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)Serial.New(original.GetType());
                CopyFields(original, copy, original.GetType(), typeof(Object), new Dictionary<object, object>(ReferenceEqualityComparer.Instance), true);
                copy.NewIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine.Hold();
            try
            {
                root = CloneTree(src, map, pairs);
                foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
                root.name = src.name + "(Clone)";
                Transform rt = root.m_Transform;
                if (parent != null)
                {
                    if (worldStays) { rt.position = src.m_Transform.position; rt.rotation = src.m_Transform.rotation; rt.localScale = src.m_Transform.lossyScale; }
                    rt.SetParent(parent, worldStays);
                }
                else if (src.m_Transform.m_Parent != null) { rt.position = src.m_Transform.position; rt.rotation = src.m_Transform.rotation; }
                if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            }
            finally { Engine.Release(); }
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject d = new GameObject(s.name);
            d.m_ActiveSelf = s.m_ActiveSelf;
            d.tag = s.tag;
            d.layer = s.layer;
            if (s.m_Transform is RectTransform srt) d.MakeRect().CopyRect(srt);
            Transform st = s.m_Transform, dt = d.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            map[s] = d;
            map[st] = dt;
            foreach (Component c in s.m_Components)
            {
                if (c is Transform) continue;
                Component n = (Component)Serial.New(c.GetType());
                n.NewIdentity();
                d.Attach(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in st.m_Children)
            {
                GameObject dc = CloneTree(ch.m_GameObject, map, pairs);
                dc.m_Transform.m_Parent = dt;
                dt.m_Children.Add(dc.m_Transform);
            }
            return d;
        }

        static void CopyComponent(Component s, Component d, Dictionary<object, object> map)
        {
            CopyFields(s, d, s.GetType(), typeof(MonoBehaviour), map, false);
            if (s is Behaviour sb) ((Behaviour)d).m_Enabled = sb.m_Enabled;
            Engine.ComponentAdded(d);
        }

        // Copies the fields declared from `type` down to (not including) `stop`. Fields Unity serializes (and all the
        // engine's own) are copied deeply; other fields keep plain values and object references, and the rest keep
        // what the constructor gave them, as after Unity's Instantiate.
        internal static void CopyFields(object s, object d, Type type, Type stop, Dictionary<object, object> map, bool all)
        {
            for (Type t = type; t != null && t != stop && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Serial.Fields))
                {
                    if (f.IsLiteral || f.IsStatic) continue;
                    object v = f.GetValue(s);
                    // Unity's Instantiate copies only serialized data, so a private field it does
                    // not serialize starts at its initializer value in the copy. Here such a field
                    // still takes the source's value when that value is null, a string, a struct
                    // or an engine object.
                    if (all || t.Assembly == Serial.Stubs || Serial.IsSerialized(f)) f.SetValue(d, CopyValue(v, map));
                    else if (v == null || v is string || v.GetType().IsValueType || v is Object) f.SetValue(d, Remap(v, map));
                }
        }
        static object Remap(object v, Dictionary<object, object> map)
        {
            return v is Object && map.TryGetValue(v, out object m) ? m : v;
        }
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Object) return Remap(v, map);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Delegate d)
            {
                // A listener whose target is inside the copied tree calls the copy, as a prefab's persistent call does.
                Delegate r = null;
                foreach (Delegate one in d.GetInvocationList())
                    r = Delegate.Combine(r, one.Target is Object && map.TryGetValue(one.Target, out object nt) ? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one);
                return r;
            }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v) n.Add(CopyValue(e, map));
                return n;
            }
            if (v is IDictionary dictionary)
            {
                // An engine component's own table (an animator's parameters) belongs to the copy alone.
                IDictionary n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in dictionary) n.Add(CopyValue(e.Key, map), CopyValue(e.Value, map));
                return n;
            }
            if (Serial.IsPlainSerializable(t) && !t.IsValueType)
            {
                object n = Serial.New(t);
                map[v] = n;
                CopyFields(v, n, t, null, map, true);
                return n;
            }
            return v;
        }
    }

    internal static class Filler
    {
        const int MaxDepth = 3;
        static int s_Depth;

        // Just before Awake: each serialized field of the game's script that is still null gets a plain value.
        internal static void Fill(Component c)
        {
            if (s_Depth > MaxDepth) return;
            s_Depth++;
            try { FillObject(c, c.gameObject); }
            finally { s_Depth--; }
        }
        static void FillObject(object o, GameObject host)
        {
            for (Type t = o.GetType(); t != null && t.Assembly != Serial.Stubs && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Serial.Fields))
                {
                    if (f.FieldType.IsValueType || !Serial.IsSerialized(f) || f.GetValue(o) != null) continue;
                    // In Unity, an unassigned component, GameObject or asset field stays null
                    // until code sets it, and nothing is created for it. Here such a field is
                    // pointed at a component in the tree that no other field of this object holds,
                    // or given a new child GameObject, ScriptableObject or asset. A null check on
                    // such a field can therefore go another way than it would in Unity.
                    object v = Existing(o, f.FieldType, host) ?? Make(f.FieldType, f.Name, host);
                    if (v != null) f.SetValue(o, v);
                }
        }
        // A field typed as one of the game's components points, as the prefab's inspector did, at the
        // one already in the object's tree that no other field of the same object holds.
        static object Existing(object o, Type t, GameObject host)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.Assembly == Serial.Stubs) return null;
            List<object> held = new List<object>();
            for (Type b = o.GetType(); b != null && b != typeof(object); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(Serial.Fields)) if (!f.FieldType.IsValueType) held.Add(f.GetValue(o));
            foreach (Component c in host.m_Transform.root.gameObject.GetComponentsInChildren(t, true))
                if ((object)c != o && !held.Contains(c)) return c;
            return null;
        }
        static object Make(Type t, string name, GameObject host)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType) return Activator.CreateInstance(t);
            if (t.IsAbstract) return null;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (s_Depth > MaxDepth) return null;
                GameObject child = new GameObject(name);
                child.m_Transform.SetParent(host.m_Transform, false);
                if (t == typeof(GameObject)) return child;
                if (t == typeof(RectTransform)) return child.MakeRect();
                if (t == typeof(Transform)) return child.m_Transform;
                if (host.m_Transform is RectTransform) child.MakeRect();
                return child.AddComponent(t);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (s_Depth > MaxDepth) return null;
                s_Depth++;
                try { ScriptableObject so = ScriptableObject.CreateInstance(t); so.name = name; FillObject(so, host); return so; }
                finally { s_Depth--; }
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object asset = (Object)Serial.New(t);
                asset.NewIdentity();
                asset.name = name;
                return asset;
            }
            if (Serial.IsPlainSerializable(t))
            {
                if (s_Depth > MaxDepth) return null;
                object n = Serial.New(t);
                s_Depth++;
                try { FillObject(n, host); }
                finally { s_Depth--; }
                return n;
            }
            return null;
        }
    }
}
