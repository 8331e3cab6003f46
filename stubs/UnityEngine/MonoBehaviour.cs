// Part of the plain stand-in for the Unity engine: MonoBehaviour (life cycle, coroutines, Invoke) and yield instructions.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled, dead;

        public static void print(object message) { Debug.Log(message); }

        /// <summary>Awake (once) and OnEnable (when enabled), for a behaviour on a live object.</summary>
        internal void ComeAlive()
        {
            if (destroyed) return;
            if (!awoken) { awoken = true; Messages.Call(this, "Awake"); }
            if (enabled && !onEnableCalled && !destroyed && go.Live) { onEnableCalled = true; Messages.Call(this, "OnEnable"); }
        }
        /// <summary>OnDisable when it was enabled; when its object goes inactive its coroutines stop, as in Unity.</summary>
        internal void GoToSleep(bool objectInactive)
        {
            if (objectInactive) StopAllCoroutines();
            if (!onEnableCalled) return;
            onEnableCalled = false;
            Messages.Call(this, "OnDisable");
        }
        internal void Die()
        {
            if (dead) return;
            dead = true;
            GoToSleep(true);
            CancelInvoke();
            if (awoken) Messages.Call(this, "OnDestroy");
            Frame.behaviours.Remove(this);
        }
        internal bool Running { get { return !destroyed && awoken && enabled && onEnableCalled && go != null && go.Live; } }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go == null || destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            Frame.coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = Messages.Find(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator e = Messages.Invoke(this, m, value) as IEnumerator;
            Coroutine c = StartCoroutine(e);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine c in Frame.coroutines) if (c.owner == this && c.methodName == methodName) c.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Frame.coroutines) if (c.owner == this && c.root == routine) c.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in Frame.coroutines) if (c.owner == this) c.done = true; }

        // ---- invoke ----
        public void Invoke(string methodName, float time) { Frame.invokes.Add(new Frame.InvokeEntry { owner = this, method = methodName, at = Time.time + Math.Max(0f, time), rate = -1f, frame = Time.frameCount }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Frame.invokes.Add(new Frame.InvokeEntry { owner = this, method = methodName, at = Time.time + Math.Max(0f, time), rate = repeatRate, frame = Time.frameCount }); }
        public void CancelInvoke() { foreach (Frame.InvokeEntry e in Frame.invokes) if (e.owner == this) e.cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (Frame.InvokeEntry e in Frame.invokes) if (e.owner == this && e.method == methodName) e.cancelled = true; }
        public bool IsInvoking() { return Frame.invokes.Exists(e => e.owner == this && !e.cancelled); }
        public bool IsInvoking(string methodName) { return Frame.invokes.Exists(e => e.owner == this && e.method == methodName && !e.cancelled); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone starts as true here, so a coroutine that yields an AsyncOperation goes on in the
        /// next frame unless the value was set false. In Unity it becomes true only once the
        /// operation has finished.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    /// <summary>A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal bool EndOfFrameWait { get { return wait is WaitForEndOfFrame; } }

        /// <summary>Whether what it waits for has come (end-of-frame waits only in the end-of-frame pass).</summary>
        internal bool Ready(bool endOfFramePass)
        {
            if (done) return false;
            if (wait is WaitForEndOfFrame) return endOfFramePass;
            if (endOfFramePass) return false;
            if (Time.frameCount <= waitFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= resumeAt;
            if (wait is WWW w) return w.isDone;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation a) return a.isDone;
            return true;
        }

        /// <summary>Coroutines that wait for this one go on in the same frame, as in Unity.</summary>
        void ResumeWaiters()
        {
            foreach (Coroutine c in Frame.coroutines.ToArray())
                if (c.wait == this && !c.done && Time.frameCount > c.waitFrame) c.Advance();
        }

        /// <summary>Runs the coroutine up to its next yield.</summary>
        internal void Advance()
        {
            while (!done)
            {
                if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy) { done = true; break; }
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); done = true; break; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; ResumeWaiters(); break; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                wait = cur;
                waitFrame = Time.frameCount;
                if (cur is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
                break;
            }
        }
    }
}
