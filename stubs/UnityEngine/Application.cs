// Part of the plain stand-in for the Unity engine: Application, Screen, QualitySettings and their enums.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static readonly List<LogCallback> logCallbacks = new List<LogCallback>();
        [ThreadStatic] static bool reporting;

        /// <summary>Folder for saved data: the GAME_DATA_PATH environment variable, else "GameData" under the current directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "GameData");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>The Assets folder beside the binaries.</summary>
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Assets"); } }

        /// <summary>Unity reports the platform it runs on; here a desktop player by default. A host may set it.</summary>
        public static RuntimePlatform platform { get; set; } =
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>False: this is a player, not the editor. A host may set it.</summary>
        public static bool isEditor { get; set; }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>Ends the frame loop: Frame.Step() returns false from now on.</summary>
        public static void Quit() { Frame.QuitRequested = true; }

        public static void RegisterLogCallbackThreaded(LogCallback handler) { lock (logCallbacks) { logCallbacks.Clear(); if (handler != null) logCallbacks.Add(handler); } }

        internal static void Report(string text, string stack, LogType type)
        {
            if (reporting) return;
            LogCallback[] cbs;
            lock (logCallbacks) cbs = logCallbacks.ToArray();
            reporting = true;
            try { foreach (LogCallback cb in cbs) cb(text, stack, type); }
            catch (Exception ex) { Console.Error.WriteLine("log callback failed: " + ex.Message); }
            finally { reporting = false; }
        }
    }

    public static class Screen
    {
        /// <summary>A fixed size: 1280 x 720.</summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class QualitySettings
    {
        static int level = 3;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }
}
