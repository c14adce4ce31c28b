// Stand-in for the Unity engine's AndroidJavaClass. This player has no Java VM: making one throws
// AndroidJavaException (ClassNotFoundException), as a missing Java class does on a device.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public T Call<T>(string methodName, params object[] args) { throw new AndroidJavaException("No Java VM"); }
        public void Call(string methodName, params object[] args) { throw new AndroidJavaException("No Java VM"); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
        public T CallStatic<T>(string methodName, params object[] args) { throw new AndroidJavaException("No Java VM"); }
        public T GetStatic<T>(string fieldName) { throw new AndroidJavaException("No Java VM"); }
    }
}
