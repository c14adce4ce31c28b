// Stand-in only (not a Unity API): the engine player's loop, headless. The start (stubs/Player) and
// the tests drive the game with it: Boot, then RunFrames/Wait, PressKey, Pause, Quit, Reset.
// One frame: the clock moves on by Time.deltaTime (0.02 s scaled by timeScale), input, Start,
// FixedUpdate, Update, Invoke timers and coroutines, LateUpdate, end-of-frame waits, the destroy
// queue, scene loads and async operations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        static string s_dataFolder;
        static Assembly[] s_gameAssemblies = new Assembly[0];
        internal static bool s_quitRequested;
        static bool s_quitDone;

        // Where PlayerPrefs.json, persistent/ and cache/ live. Default: ./PlayerData.
        public static string DataFolder
        {
            get { return s_dataFolder ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerData"); }
            set { s_dataFolder = value; }
        }
        // Where Resources.Load, Scenes.json and Prefabs.json are read: <app>/Resources.
        public static string ResourcesFolder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
        public static bool QuitRequested { get { return s_quitRequested; } }

        // Loads PlayerPrefs and the first scene of Scenes.json, running the RuntimeInitializeOnLoadMethods
        // of the game and of the stand-in plug-ins around it like Unity: BeforeSceneLoad ones once the
        // scene's objects exist but before their Awake, AfterSceneLoad (and untyped) ones after Awake/OnEnable.
        public static void Boot(params Assembly[] gameAssemblies)
        {
            s_gameAssemblies = gameAssemblies ?? new Assembly[0];
            // The device is offline to the outside: System.Net requests (the game's reachability check)
            // go through a proxy on a closed port of this machine and fail as with no network.
            System.Net.WebRequest.DefaultWebProxy = new System.Net.WebProxy("http://127.0.0.1:9");
            s_typeCache.Clear();
            PlayerPrefs.Load();
            var before = new List<MethodInfo>();
            var after = new List<MethodInfo>();
            foreach (var asm in s_gameAssemblies.Append(typeof(Engine).Assembly).Distinct())
                foreach (var t in TypesOf(asm))
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (a != null && m.GetParameters().Length == 0)
                            (a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? before : after).Add(m);
                    }
            string first = SceneName(0);
            if (first == null) Debug.LogWarning("Scenes.json has no scene; starting in an empty one.");
            LoadSceneNow(first ?? "Untitled", LoadSceneMode.Single, () => RunStatic(before));
            RunStatic(after);
        }
        static void RunStatic(List<MethodInfo> methods)
        {
            foreach (var m in methods)
            {
                try { m.Invoke(null, null); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
        }

        static void Frame()
        {
            if (s_quitDone) return;
            Time.BeginFrame();
            Input.NextFrame();
            RunStarts();
            ForEachScript("FixedUpdate");
            ResumeCoroutines(Resume.FixedUpdate);
            RunStarts();
            ForEachScript("Update");
            RunInvokes();
            ResumeCoroutines(Resume.Frame);
            ForEachScript("LateUpdate");
            ResumeCoroutines(Resume.EndOfFrame);
            ProcessDestroyQueue();
            ProcessSceneLoads();
            ProcessPendingOperations();
            if (s_quitRequested) Quit();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !s_quitDone; i++) Frame();
        }

        // Runs frames until that much game time has passed (real frames when timeScale is 0).
        public static void Wait(float simulatedSeconds)
        {
            float start = Time.time, startUnscaled = Time.unscaledTime;
            while (!s_quitDone)
            {
                float passed = Time.timeScale > 0f ? Time.time - start : Time.unscaledTime - startUnscaled;
                if (passed + 1e-4f >= simulatedSeconds) break;
                Frame();
            }
        }

        // Sends OnApplicationQuit to every script, saves PlayerPrefs and tears the scenes down.
        public static void Quit()
        {
            s_quitRequested = true;
            if (s_quitDone) return;
            s_quitDone = true;
            foreach (var b in s_behaviours.ToArray())
                if (!b.m_destroyed && b.gameObject.activeInHierarchy) CallMessage(b, "OnApplicationQuit");
            PlayerPrefs.Save();
            foreach (var root in new List<GameObject>(AllRoots())) DestroyNow(root);
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }

        // OnApplicationPause(paused) to every script of an active object.
        public static void Pause(bool paused)
        {
            foreach (var b in s_behaviours.ToArray())
                if (!b.m_destroyed && b.gameObject.activeInHierarchy) CallMessage(b, "OnApplicationPause", paused, true);
        }

        // Root objects of every loaded scene in load order, then those of DontDestroyOnLoad.
        public static IEnumerable<GameObject> AllRoots()
        {
            foreach (var s in s_scenes.ToArray())
                foreach (var r in s.roots.ToArray()) yield return r;
            if (s_ddolScene != null)
                foreach (var r in s_ddolScene.roots.ToArray()) yield return r;
        }

        // Destroys everything (no messages) and clears the engine's state, so that a test can boot
        // a fresh engine in the same process. DataFolder stays as set.
        public static void Reset()
        {
            foreach (var root in new List<GameObject>(AllRoots())) MarkDestroyed(root);
            s_scenes.Clear();
            s_activeScene = s_ddolScene = null;
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_pendingLoads.Clear();
            s_pendingOps.Clear();
            ClearResourceCaches();
            s_quitRequested = s_quitDone = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            SceneManager.ClearEvents();
            Social.Reset();
            Networking.UnityWebRequest.LocalHost = null;
        }

        // A type by full or simple name: the game's assemblies first, then the stand-ins, then the rest.
        static readonly Dictionary<string, Type> s_typeCache = new Dictionary<string, Type>();
        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (s_typeCache.TryGetValue(name, out var cached)) return cached;
            var order = new List<Assembly>(s_gameAssemblies);
            order.Add(typeof(Engine).Assembly);
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) if (!order.Contains(a)) order.Add(a);
            Type found = null;
            foreach (var a in order)
            {
                found = a.GetType(name, false);
                if (found != null) break;
            }
            if (found == null)
                foreach (var a in order)
                {
                    foreach (var t in TypesOf(a))
                        if (t.Name == name) { found = t; break; }
                    if (found != null) break;
                }
            s_typeCache[name] = found;
            return found;
        }
        static Type[] TypesOf(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { return Array.FindAll(ex.Types, t => t != null); }
        }
    }
}
