// Part of the plain stand-in for the Unity engine: the frame loop (Frame.Step runs one frame) and Time.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The host's handle on the engine loop. Each Step() runs one frame as Unity does: time moves by Time.deltaTime,
    /// Start runs for behaviours that have not started, then FixedUpdate, the triggers' overlaps (Physics.Triggers) and Update, due invokes and coroutines,
    /// LateUpdate, OnGUI, end-of-frame coroutines, and last the destroys asked for during the frame.
    /// Application.Quit() sets QuitRequested; Step() then returns false.
    /// </summary>
    public static class Frame
    {
        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner; internal string method; internal float at, rate; internal int frame; internal bool cancelled;
        }
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();

        /// <summary>The fixed time step of a frame in seconds (Time.deltaTime); 1/30 unless the host sets it.</summary>
        public static float DeltaTime = 1f / 30f;
        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; internal set; }

        internal static void Later(float seconds, Action a) { timers.Add(new KeyValuePair<float, Action>(Time.time + seconds, a)); }

        /// <summary>Runs one frame; returns false once Application.Quit() was called.</summary>
        public static bool Step()
        {
            if (QuitRequested) { SendQuit(); return false; }
            Time.frameCount++;
            Time.deltaTime = DeltaTime;
            Time.time += DeltaTime;

            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour mb in list)
                if (!mb.started && mb.Running) { mb.started = true; Messages.Call(mb, "Start"); }
            foreach (MonoBehaviour mb in list) if (mb.started && mb.Running) Messages.Call(mb, "FixedUpdate");
            Physics.Triggers();
            foreach (MonoBehaviour mb in list) if (mb.started && mb.Running) Messages.Call(mb, "Update");

            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.frame >= Time.frameCount || Time.time < e.at) continue;
                if (e.owner.destroyed) { e.cancelled = true; continue; }
                if (e.rate > 0f) e.at += e.rate; else e.cancelled = true;
                Messages.Call(e.owner, e.method);
            }
            invokes.RemoveAll(e => e.cancelled);
            foreach (KeyValuePair<float, Action> t in timers.ToArray())
                if (Time.time >= t.Key) { timers.Remove(t); t.Value(); }

            RunCoroutines(false);
            foreach (MonoBehaviour mb in list) if (mb.started && mb.Running) Messages.Call(mb, "LateUpdate");
            GUI.Drawn.Clear();
            foreach (MonoBehaviour mb in list) if (mb.started && mb.Running) Messages.Call(mb, "OnGUI");
            GUI.Click = null;
            RunCoroutines(true);

            while (pendingDestroys.Count > 0)
            {
                Object[] d = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object o in d) o.DestroyNow();
            }
            Input.EndFrame();
            if (QuitRequested) SendQuit();
            return !QuitRequested;
        }

        static bool quitSent;
        static void SendQuit()
        {
            if (quitSent) return;
            quitSent = true;
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.awoken && !mb.destroyed) Messages.Call(mb, "OnApplicationQuit");
        }

        /// <summary>Sends OnApplicationPause(paused) to the live behaviours, as a device does when the app goes to or comes back from the background.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.Running) Messages.Call(mb, "OnApplicationPause", paused, true);
        }

        /// <summary>Destroys every scene object at once and starts the clock, the loop and the quit flag afresh (for a new run in the same process).</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.SceneObjects()) if (g.transform.parent == null) Object.DestroyImmediate(g);
            behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); timers.Clear();
            Time.time = 0f; Time.frameCount = 0;
            QuitRequested = false; quitSent = false;
        }

        /// <summary>Runs frames until count frames ran or Quit was asked for.</summary>
        public static void Run(int count) { for (int i = 0; i < count && Step(); i++) { } }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready(endOfFrame)) c.Advance();
            coroutines.RemoveAll(c => c.done);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float fixedTime { get { return time; } }
        public static float fixedDeltaTime { get { return Frame.DeltaTime; } }
        public static int frameCount { get; internal set; }
    }
}
