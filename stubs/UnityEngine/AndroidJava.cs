// Stand-in for the Unity engine's AndroidJavaObject and AndroidJavaClass: an Android device that answers the
// Java calls the game makes, and only those. UnityPlayer.currentActivity is the game's activity; its package
// manager knows the apps installed on the device (the game itself; the partner app is not installed), and
// getLaunchIntentForPackage gives an installed app's launch intent, or null. The game's Java helper answers
// Test with the device's root state (StandInAndroidDevice.Rooted). Any other class throws AndroidJavaException
// (ClassNotFoundException), as a missing Java class does on a device; any other method or field NoSuchMethodError
// or NoSuchFieldError.
// StandInAndroidDevice is a stand-in hook (not a Unity API): the device is not rooted unless a test or the start
// (--rooted) says it is.
using System;

namespace UnityEngine
{
    public static class StandInAndroidDevice
    {
        public static bool Rooted { get; set; }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        internal const string Helper = "com.obterel.digland.Helper";
        internal const string Activity = "android.app.Activity";
        internal const string PackageManager = "android.content.pm.PackageManager";
        internal const string Intent = "android.content.Intent";

        internal readonly string m_className;

        internal AndroidJavaObject(string className)
        {
            m_className = className;
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (m_className == Activity && methodName == "getPackageManager")
                return (T)(object)new AndroidJavaObject(PackageManager);
            if (m_className == PackageManager && methodName == "getLaunchIntentForPackage")
                return (T)(object)((string)args[0] == Application.identifier ? new AndroidJavaObject(Intent) : null);
            throw NoSuchMethod(methodName);
        }

        public void Call(string methodName, params object[] args) { throw NoSuchMethod(methodName); }
        public void Dispose() { }

        internal AndroidJavaException NoSuchMethod(string methodName)
        {
            return new AndroidJavaException("java.lang.NoSuchMethodError: " + m_className + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            if (className != UnityPlayer && className != Helper)
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (m_className == Helper && methodName == "Test")
                return (T)(object)StandInAndroidDevice.Rooted;
            throw NoSuchMethod(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (m_className == UnityPlayer && fieldName == "currentActivity")
                return (T)(object)new AndroidJavaObject(Activity);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + m_className + "." + fieldName);
        }
    }
}
