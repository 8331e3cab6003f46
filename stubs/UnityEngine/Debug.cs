// Part of the plain stand-in for the Unity engine: Debug (writes to the console's standard error and to registered log callbacks).
namespace UnityEngine
{
    using System;

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

        static readonly object gate = new object();
        static void Write(LogType type, object message)
        {
            string text, stack = "";
            if (message is Exception ex) { text = ex.GetType().Name + ": " + ex.Message; stack = ex.StackTrace ?? ""; }
            else text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                // Everything goes to standard error, so that a host's own output on standard output stays clean.
                if (type == LogType.Log) Console.Error.WriteLine(text);
                else Console.Error.WriteLine("[" + type + "] " + text + (stack.Length > 0 ? "\n" + stack : ""));
            }
            Application.Report(text, stack, type);
        }
    }
}
