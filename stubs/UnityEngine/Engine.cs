// Part of the stand-in for the Unity engine (UnityEngine), written for this project: the host API
// (UnityEngine.StandIn.Engine) and the player loop: object registry, Awake/OnEnable/Start/Update/OnDisable/OnDestroy,
// messages found by name, Destroy at the end of the frame, scene loading and simulated time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        static List<GameObject> s_Objects = new List<GameObject>();
        static List<Component> s_Components = new List<Component>();
        static List<Component> s_Pending = new List<Component>();
        static int s_Hold;
        static List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        class LoadRequest { public string name; public bool additive; public AsyncOperation op; public int frame; }
        static List<LoadRequest> s_Loads = new List<LoadRequest>();
        static float s_FixedAcc;
        static bool s_QuitSent;
        static string s_DataDir;

        // ---- host API ----
        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
        public static void LoadScene(string name) { DoLoad(name, false); }
        public static bool QuitRequested { get; set; }
        public static int ExceptionCount { get; private set; }
        public static string DataDir
        {
            get
            {
                if (s_DataDir == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    s_DataDir = Path.GetFullPath(string.IsNullOrEmpty(env) ? "gamedata" : env);
                }
                Directory.CreateDirectory(s_DataDir);
                return s_DataDir;
            }
            set { s_DataDir = value == null ? null : Path.GetFullPath(value); }
        }
        public static void PressKey(KeyCode key) { Input.s_Pressed.Add(key); }
        public static void SetKey(KeyCode key, bool held) { if (held) Input.s_Held.Add(key); else Input.s_Held.Remove(key); }
        public static void Click(float x, float y) { Input.mousePosition = new Vector3(x, y, 0f); Input.s_Pressed.Add(KeyCode.Mouse0); }
        public static GameObject CreatePrefab(string name) { GameObject go = new GameObject(name); go.m_Template = true; return go; }
        public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60f - 0.001f);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.Advance();
            Input.NextFrame();
            RunStarts();
            s_FixedAcc += Time.deltaTime;
            float fdt = Time.fixedDeltaTime;
            while (fdt > 0f && s_FixedAcc >= fdt - 1E-06f)
            {
                s_FixedAcc -= fdt;
                Time.s_FixedTime += fdt;
                Time.s_InFixed = true;
                RunMessage("FixedUpdate");
                Physics2D.Step(fdt);
                RunCoroutines(Phase.Fixed);
                Time.s_InFixed = false;
            }
            RunStarts();
            RunMessage("Update");
            RunCoroutines(Phase.Update);
            RunInvokes();
            RunMessage("LateUpdate");
            Canvas.ForceUpdateCanvases();
            RunCoroutines(Phase.EndOfFrame);
            ProcessDestroys();
            ProcessLoads();
            // Only OnApplicationQuit goes out here, and only once, after the frame's destroys and
            // loads; no OnDisable or OnDestroy follows and the objects stay alive, unlike Unity,
            // which sends OnDisable and then OnDestroy to every object after OnApplicationQuit.
            if (QuitRequested && !s_QuitSent) { s_QuitSent = true; SendToAll("OnApplicationQuit", null); }
        }

        // ---- registry ----
        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static List<GameObject> LiveObjectList()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject go in s_Objects) if (!go.m_Destroyed && !go.IsTemplate) l.Add(go);
            return l;
        }
        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            foreach (GameObject o in s_Objects) { if (o == (object)go) return i; if (o.m_Transform.m_Parent == null && !o.m_Destroyed) i++; }
            return 0;
        }
        internal static IEnumerable<Object> FindLive(Type type)
        {
            if (type == typeof(GameObject)) { foreach (GameObject go in LiveObjectList()) if (go.activeInHierarchy) yield return go; yield break; }
            foreach (Component c in s_Components.ToArray())
                if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.IsLive) yield return c;
        }

        // ---- lifecycle ----
        internal static void Hold() { s_Hold++; }
        internal static void Release()
        {
            if (--s_Hold > 0) return;
            while (s_Pending.Count > 0)
            {
                Component[] list = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (Component c in list) Wake(c);
            }
        }
        internal static void ComponentAdded(Component c)
        {
            s_Components.Add(c);
            if (s_Hold > 0) s_Pending.Add(c);
            else Wake(c);
        }
        static void Wake(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed) return;
            if (s_Hold > 0) { s_Pending.Add(c); return; }
            if (!c.m_GameObject.IsLive) return;
            c.m_Awoken = true;
            c.OnWake();
            if (c is MonoBehaviour) { Filler.Fill(c); Call(c, "Awake", null, false); }
            if (c is Behaviour b && b.m_Enabled && !c.m_Destroyed && c.m_GameObject.IsLive) EnableBehaviour(b);
        }
        internal static void EnableBehaviour(Behaviour b)
        {
            if (b.m_EnabledCalled) return;
            b.m_EnabledCalled = true;
            Call(b, "OnEnable", null, false);
        }
        internal static void DisableBehaviour(Behaviour b)
        {
            if (!b.m_EnabledCalled) return;
            b.m_EnabledCalled = false;
            Call(b, "OnDisable", null, false);
        }
        // go became live (active in a scene) or stopped being live.
        internal static void LiveChanged(GameObject go, bool live)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.IsLive != live) return;
                if (live)
                {
                    if (!c.m_Awoken) Wake(c);
                    else if (c is Behaviour b && b.m_Enabled) EnableBehaviour(b);
                }
                else
                {
                    if (c is Behaviour b) DisableBehaviour(b);
                    if (c is MonoBehaviour mb) StopAllOf(mb);
                }
            }
            foreach (Transform t in go.m_Transform.m_Children.ToArray())
                if (t.m_GameObject.m_ActiveSelf && !t.m_GameObject.m_Destroyed) LiveChanged(t.m_GameObject, live);
        }

        static void RunStarts()
        {
            foreach (Component c in s_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Started && mb.m_EnabledCalled && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    Send(mb, "Start", null);
                }
        }
        static void RunMessage(string name)
        {
            foreach (Component c in s_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Started && mb.m_EnabledCalled && !mb.m_Destroyed && FindMethod(mb.GetType(), name) != null)
                    Call(mb, name, null, false);
        }
        static void SendToAll(string name, object arg)
        {
            foreach (Component c in s_Components.ToArray())
                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.IsLive) Call(mb, name, arg, arg != null);
        }

        // ---- messages ----
        static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters && (m == null || mi.GetParameters().Length == 0)) m = mi;
            s_Methods[(type, name)] = m;
            return m;
        }
        // Calls the message `name` on target if it has one; exceptions are logged and counted, as Unity does.
        internal static object Call(object target, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                if (!hasArg) return null;
                Type pt = ps[0].ParameterType;
                if (hasArg && arg != null && !pt.IsInstanceOfType(arg)) return null;
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            object r;
            try { r = m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogScriptException(e.InnerException ?? e); return null; }
            return r;
        }
        // A message that may be a coroutine (Start, collision and trigger messages).
        internal static void Send(MonoBehaviour mb, string name, object arg)
        {
            if (Call(mb, name, arg, arg != null) is System.Collections.IEnumerator e && !mb.m_Destroyed && mb.m_GameObject.IsLive) StartCoroutine(mb, e);
        }
        internal static bool Message(Component c, string name, object arg)
        {
            if (FindMethod(c.GetType(), name) == null) return false;
            Call(c, name, arg, arg != null);
            return true;
        }
        internal static void LogScriptException(Exception e)
        {
            ExceptionCount++;
            Debug.LogException(e);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float delay)
        {
            if (Object.IsNull(o)) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }
        static void ProcessDestroys()
        {
            if (s_DestroyQueue.Count == 0) return;
            foreach (var e in s_DestroyQueue.ToArray())
                if (e.Value <= Time.time) { s_DestroyQueue.Remove(e); DestroyNow(e.Key); }
        }
        /// <summary>
        /// Destroying an Object that is neither a GameObject nor a Component, such as a
        /// ScriptableObject, only marks it destroyed here, with no OnDisable or OnDestroy sent,
        /// unlike Unity, which sends both to a destroyed ScriptableObject.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is Behaviour b) DisableBehaviour(b);
                if (c.m_Awoken && c is MonoBehaviour) Call(c, "OnDestroy", null, false);
                Kill(c);
                c.m_GameObject.m_Components.Remove(c);
                s_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }
        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Subtree(go, all);
            foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) if (c is Behaviour b) DisableBehaviour(b);
            foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) if (c.m_Awoken && !c.m_Destroyed && c is MonoBehaviour) Call(c, "OnDestroy", null, false);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components) Kill(c);
                g.m_Destroyed = true;
            }
            Transform p = go.m_Transform.m_Parent;
            if (p != null) p.m_Children.Remove(go.m_Transform);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
        }
        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { StopAllOf(mb); CancelInvoke(mb); }
        }
        static void Subtree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) Subtree(t.m_GameObject, all);
        }

        // ---- scenes ----
        internal static string ActiveScene = "";
        internal static bool HasScene(string name) { return name != null && s_Scenes.ContainsKey(name); }
        internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
        {
            if (!HasScene(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            // An async load completes at the end of the frame after the one that asked for it, not within it.
            LoadRequest r = new LoadRequest { name = name, additive = additive, op = new AsyncOperation { m_Progress = 0.9f }, frame = async ? Time.frameCount : int.MinValue };
            s_Loads.Add(r);
            return r.op;
        }
        static void ProcessLoads()
        {
            while (s_Loads.Count > 0 && s_Loads[0].op.allowSceneActivation && s_Loads[0].frame < Time.frameCount)
            {
                LoadRequest r = s_Loads[0];
                s_Loads.RemoveAt(0);
                DoLoad(r.name, r.additive);
                r.op.Complete();
            }
        }
        static void DoLoad(string name, bool additive)
        {
            if (!s_Scenes.TryGetValue(name ?? "", out Action build)) { RequestLoad(name, additive, false); return; }
            if (!additive)
            {
                foreach (GameObject go in LiveObjectList())
                    if (go.m_Transform.m_Parent == null && !go.m_DontDestroy && !go.m_Destroyed) DestroyNow(go);
                s_DestroyQueue.RemoveAll(e => Object.IsNull(e.Key));
                ActiveScene = name;
                Time.s_LevelLoadTime = Time.time;
            }
            Hold();
            try { build(); }
            catch (Exception e) { LogScriptException(e); }
            finally { Release(); }
            SceneManager.RaiseLoaded(name, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        }
    }
}
