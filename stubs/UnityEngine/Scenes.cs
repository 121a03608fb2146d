// Part of the stand-in for the Unity engine (UnityEngine.SceneManagement), written for this project: scene loading
// runs the builder the host registered under the scene's name.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name ?? ""; } }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { m_Name = Engine.ActiveScene }; }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestLoad(sceneName, mode == LoadSceneMode.Additive, true); }
        internal static void RaiseLoaded(string name, LoadSceneMode mode) { sceneLoaded?.Invoke(new Scene { m_Name = name }, mode); }
    }
}
