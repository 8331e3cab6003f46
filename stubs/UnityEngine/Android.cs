// Part of the plain stand-in for the Unity engine: Android Java bridge classes (no Java here: calls answer defaults).
namespace UnityEngine
{
    using System;

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        /// <summary>
        /// Answers default(T); android.os.SystemClock.elapsedRealtime answers the engine clock (Time.time) in milliseconds,
        /// and the game's own plug-in com.torrilin.unity.UnityUtil a device model ("StandIn") and an empty device id.
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == "android.os.SystemClock" && (methodName == "elapsedRealtime" || methodName == "uptimeMillis") && typeof(T) == typeof(long))
                return (T)(object)(long)(Time.time * 1000.0);
            if (className == "com.torrilin.unity.UnityUtil" && typeof(T) == typeof(string))
                return (T)(object)(methodName == "GetModel" ? "StandIn" : "");
            return default(T);
        }
        public T Get<T>(string fieldName) { return default(T); }
        public void Set<T>(string fieldName, T value) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
