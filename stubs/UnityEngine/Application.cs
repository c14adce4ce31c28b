// Stand-in for the Unity engine's Application, Screen and SystemInfo: an Android player whose data
// folders live under Engine.DataFolder; Quit() only raises a flag that the Engine loop acts on.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }
    public enum SystemLanguage { Japanese = 22, Korean = 23 }

    public static class Application
    {
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string dataPath { get { return Path.GetDirectoryName(Path.GetFullPath(Engine.ResourcesFolder).TrimEnd(Path.DirectorySeparatorChar)); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        static string Folder(string name)
        {
            string p = Path.GetFullPath(Path.Combine(Engine.DataFolder, name));
            Directory.CreateDirectory(p);
            return p;
        }

        public static string version { get; } = "1";
        public static string identifier { get; } = "com.game.app";
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always Korean in this stub; Unity reports the device's own language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; } = SystemLanguage.Korean;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only logs the URL; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Engine.s_quitRequested = true; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; } = 720;
        public static int height { get; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } = "headless-device-0001";
        public static string deviceModel { get { return "Headless Android"; } }
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
    }
}
