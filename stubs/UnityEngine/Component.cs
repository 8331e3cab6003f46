// Part of the plain stand-in for the Unity engine: Component, Behaviour and calling script methods by name.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;

    public class Component : Object
    {
        internal GameObject go;

        /// <summary>
        /// A destroyed component keeps its GameObject in this stub, since DestroyNow never clears
        /// go and these getters never check destroyed, so gameObject, transform, name and tag still
        /// answer after destruction; Unity throws MissingReferenceException when these are read on
        /// a destroyed component.
        /// </summary>
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go?.name; } set { if (go != null) go.name = value; } }
        public string tag { get { return go?.tag; } set { if (go != null) go.tag = value; } }

        public Renderer renderer { get { return go?.renderer; } }
        public Animation animation { get { return go?.animation; } }
        public AudioSource audio { get { return go?.audio; } }
        public Collider collider { get { return go?.collider; } }
        public Camera camera { get { return go?.camera; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { if (go != null && !go.destroyed) { Debug.LogError("Can't destroy Transform component of '" + go.name + "'."); return; } destroyed = true; return; }
            MonoBehaviour mb = this as MonoBehaviour;
            if (mb != null) mb.Die();
            destroyed = true;
            go?.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || mb.destroyed || go == null) return;
                if (value) { if (go.Live) mb.ComeAlive(); }
                else mb.GoToSleep(false);
            }
        }
    }

    /// <summary>Finds and calls script methods by name, as Unity's messages do (public or not, declared here or in a base class).</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The method of that name with no parameter or one (with a value to pass, the one-parameter form first).</summary>
        internal static MethodInfo Find(Type type, string name, bool withValue = false)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name, withValue), out MethodInfo m)) return m;
                m = null;
                int want = withValue ? 1 : 0;
                for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition && (m == null || mi.GetParameters().Length == want)) m = mi;
                cache[(type, name, withValue)] = m;
                return m;
            }
        }

        internal static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name) != null; }

        /// <summary>Calls the method if the behaviour has it; a method returning IEnumerator is started as a coroutine. Exceptions are logged, as Unity does.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object value = null, bool hasValue = false)
        {
            MethodInfo m = Find(mb.GetType(), name, hasValue && value != null);
            if (m == null) return false;
            object result = Invoke(mb, m, value);
            if (result is IEnumerator e) mb.StartCoroutine(e);
            return true;
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
                args = new[] { value };
            }
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { Debug.LogException(ex); }
            return null;
        }
    }
}
