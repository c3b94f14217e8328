// Stand-in for the Unity engine's bridge to the device's Java side (Unity engine API, not available
// here): off Android it throws as the engine does; on Android each call is recorded for the host
// (Host.JavaCalls) and answered from what the host registered (Host.SetJavaAnswer).
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        internal AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_className;

        public AndroidJavaObject(string className, params object[] args) : this(className, true)
        {
            Record(className, "<init>", args);
        }

        internal AndroidJavaObject(string className, bool checkPlatform)
        {
            if (checkPlatform && Application.platform != RuntimePlatform.Android)
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className + " (no Java side off Android)");
            m_className = className;
        }

        internal static void Record(string className, string method, object[] args)
        {
            Host.JavaCalls.Add(new Host.JavaCall { className = className, method = method, args = args ?? new object[0] });
        }

        public void Call(string methodName, params object[] args) { Record(m_className, methodName, args); }

        public T GetStatic<T>(string fieldName)
        {
            Record(m_className, fieldName, null);
            object answer = Host.JavaAnswer(m_className, fieldName);
            return answer is T t ? t : default(T);
        }

        // The stand-in holds no Java reference to release.
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            if (Application.platform == RuntimePlatform.Android) AndroidJavaObject.Record("AndroidJNI", "AttachCurrentThread", null);
            return 0;
        }
    }
}
