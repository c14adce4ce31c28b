// Stand-in for the Unity engine's UnityEngine.SceneManagement: Scene, SceneManager and
// LoadSceneMode. A scene's content comes from <Engine.ResourcesFolder>/Scenes.json (see Engine).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    // The engine's record of one loaded scene.
    internal sealed class SceneData
    {
        public string name;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    /// <summary>
    /// Only name and isLoaded exist here; Unity's Scene also has IsValid, buildIndex, path and
    /// GetRootGameObjects.
    /// </summary>
    public struct Scene
    {
        internal readonly SceneData m_data;
        internal Scene(SceneData data) { m_data = data; }

        public string name { get { return m_data?.name; } }
        public bool isLoaded { get { return m_data != null && m_data.isLoaded; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveSceneData); }
        public static Scene GetSceneByName(string name)
        {
            foreach (var s in Engine.s_scenes) if (s.name == name) return new Scene(s);
            return new Scene(null);
        }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.SetActiveScene(scene.m_data);
            return true;
        }

        // Loads at the end of the current frame, like Unity.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName, mode, null); }
        /// <summary>
        /// There is no LoadSceneAsync(string) overload here, unlike Unity, so the mode must always
        /// be given.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, mode, op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            Engine.CompleteNextFrame(op, () => Engine.UnloadScene(scene.m_data));
            return op;
        }

        // Each listener on its own: one that throws is logged and the others still hear the event.
        static void Raise(System.Delegate d, params object[] args)
        {
            if (d == null) return;
            foreach (var h in d.GetInvocationList())
            {
                try { h.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }
        internal static void RaiseLoaded(SceneData s, LoadSceneMode mode) { Raise(sceneLoaded, new Scene(s), mode); }
        internal static void RaiseUnloaded(SceneData s) { Raise(sceneUnloaded, new Scene(s)); }
        internal static void RaiseActiveChanged(SceneData a, SceneData b) { Raise(activeSceneChanged, new Scene(a), new Scene(b)); }
        internal static void ClearEvents() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }
    }
}
