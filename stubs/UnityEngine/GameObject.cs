// Part of the plain stand-in for the Unity engine: GameObject (components, active state, messages, find).
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;

    public sealed class GameObject : Object
    {
        /// <summary>While above zero (cloning, building a view), new objects and components do not come alive yet.</summary>
        internal static int building;
        static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool mActiveSelf = true;
        readonly Transform mTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.go = this;
            this.components.Add(mTransform);
            all.Add(this);
        }

        internal static List<GameObject> SceneObjects()
        {
            all.RemoveAll(g => g.destroyed);
            return all.FindAll(g => !g.isAsset);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        // ---- active state ----
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy { get { return mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); } }
        /// <summary>In the scene, not destroyed, active in the hierarchy: its behaviours get their messages.</summary>
        internal bool Live { get { return !isAsset && !destroyed && building == 0 && activeInHierarchy; } }
        public void SetActive(bool value)
        {
            if (value == mActiveSelf) return;
            bool before = Live;
            mActiveSelf = value;
            bool after = Live;
            if (!before && after) Wake();
            else if (before && !after) Sleep();
        }
        internal void SetActiveSilently(bool value) { mActiveSelf = value; }

        /// <summary>Brings to life the behaviours of this subtree that are live (Awake, then OnEnable), parents first.</summary>
        internal void Wake()
        {
            if (!Live) return;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && gameObject.Live) mb.ComeAlive();
            }
            foreach (Transform t in mTransform.ChildrenCopy()) t.gameObject.Wake();
        }
        /// <summary>Disables the behaviours of this subtree that were enabled (OnDisable), stopping their coroutines.</summary>
        internal void Sleep()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) mb.GoToSleep(true);
            }
            foreach (Transform t in mTransform.ChildrenCopy()) t.gameObject.Sleep();
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { Type t = Resources.FindType(className); return t == null ? null : AddComponent(t); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return null;
            // Only the first type of each RequireComponent is added here, while Unity's attribute
            // can name up to three types and adds every one that is missing.
            foreach (RequireComponent rc in (RequireComponent[])Attribute.GetCustomAttributes(componentType, typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.go = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (!isAsset) Frame.behaviours.Add(mb);
                if (Live) mb.ComeAlive();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }
        /// <summary>
        /// On a destroyed object, Collect returns at once, so this gives an empty array, while
        /// Unity throws a MissingReferenceException for a call on a destroyed GameObject.
        /// </summary>
        public T[] GetComponents<T>() { List<T> r = new List<T>(); Collect(r, false, true, false); return r.ToArray(); }

        public T GetComponentInChildren<T>() { T[] a = GetComponentsInChildren<T>(false); return a.Length > 0 ? a[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> r = new List<T>(); Collect(r, true, includeInactive, false); return r.ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { T c = t.gameObject.GetComponent<T>(); if (c != null && !(c is Object o && o == null)) return c; }
            return default(T);
        }
        internal void Collect<T>(List<T> r, bool children, bool includeInactive, bool nested)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) return;
            foreach (Component c in components) if (c is T t && !c.destroyed) r.Add(t);
            if (children) foreach (Transform ch in mTransform.ChildrenCopy()) ch.gameObject.Collect(r, true, includeInactive, true);
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value, true) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object parameter)
        {
            if (destroyed || !activeInHierarchy) return false;
            bool any = Deliver(methodName, parameter, true);
            foreach (Transform ch in mTransform.ChildrenCopy()) any |= ch.gameObject.Broadcast(methodName, parameter);
            return any;
        }
        internal bool Deliver(string methodName, object value, bool hasValue)
        {
            if (destroyed || !activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (Messages.Call(mb, methodName, value, hasValue)) any = true;
            }
            return any;
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name[0] == '/';
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject g in SceneObjects())
            {
                if (g.name != first || !g.activeInHierarchy || (rooted && g.transform.parent != null)) continue;
                if (slash < 0) return g;
                Transform t = g.transform.Find(path.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---- Unity 4 shortcut properties ----
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        void Die()
        {
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) mb.Die();
            foreach (Transform ch in mTransform.ChildrenCopy()) ch.gameObject.Die();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // As in Unity: OnDisable on the whole tree, then OnDestroy parent before child, the tree still whole.
            Sleep();
            Die();
            foreach (Transform ch in mTransform.ChildrenCopy()) ch.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
            mTransform.Detach();
            mTransform.destroyed = true;
            destroyed = true;
            all.Remove(this);
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
