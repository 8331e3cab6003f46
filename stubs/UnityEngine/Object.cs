// Part of the plain stand-in for the Unity engine: Object (names, destroy, instantiate, null-on-destroy).
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;

    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string mName;
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name { get { return mName; } set { mName = value; } }
        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && IsNull(this); }
        public override string ToString() { return (mName ?? "") + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj) || obj.destroyPending) return;
            if (t > 0f) { Frame.Later(t, () => Destroy(obj)); return; }
            obj.destroyPending = true;
            Frame.pendingDestroys.Add(obj);
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// The allowDestroyingAssets argument is ignored here, and any live object is destroyed at
        /// once. Unity refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>
        /// The body is empty here, so the target gets no special treatment. In Unity this call
        /// keeps the object alive when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- find ----
        /// <summary>Active scene objects of the type (components on objects active in the hierarchy, or such GameObjects).</summary>
        public static Object[] FindSceneObjectsOfType(Type type)
        {
            List<Object> r = new List<Object>();
            foreach (GameObject go in GameObject.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) r.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) r.Add(c);
            }
            return r.ToArray();
        }

        // ---- instantiate ----
        public static Object Instantiate(Object original) { return Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

        static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject.building++;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, null, map);
                foreach (KeyValuePair<Object, Object> kv in map)
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
            }
            finally { GameObject.building--; }
            root.name = srcGo.name + "(Clone)";
            root.transform.position = pos ?? srcGo.transform.position;
            root.transform.rotation = rot ?? srcGo.transform.rotation;
            root.transform.localScale = srcGo.transform.localScale;
            root.Wake();
            return original is GameObject ? (Object)root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.layer = src.layer; go.tag = src.tag;
            go.SetActiveSilently(src.activeSelf);
            map[src] = go; map[src.transform] = go.transform;
            Transform t = go.transform;
            if (parent != null) t.AttachSilently(parent);
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = go.AddComponent(c.GetType());
                map[c] = n;
                // A behaviour or collider saved disabled stays disabled in the copy, as in Unity.
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                if (c is Collider col) ((Collider)n).enabled = col.enabled;
            }
            for (int i = 0; i < src.transform.childCount; i++) CloneTree(src.transform.GetChild(i).gameObject, t, map);
            return go;
        }

        /// <summary>Copies the serialized fields (public or [SerializeField]) as Unity does; references to objects inside the copied tree point at the copies.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    if (TryCopyValue(v, f.FieldType, map, out object nv)) f.SetValue(dst, nv);
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return true;
        }

        static bool TryCopyValue(object v, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = v as Object;
                if (!ReferenceEquals(o, null) && map.TryGetValue(o, out Object c)) result = c; else result = o;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) { result = v; return true; }
            if (v == null) return type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(type);
            if (type.IsArray)
            {
                if (type.GetArrayRank() != 1) return false;
                Type et = type.GetElementType(); Array a = (Array)v; Array n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { if (!TryCopyValue(a.GetValue(i), et, map, out object e)) return false; n.SetValue(e, i); }
                result = n; return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0]; IList l = (IList)v; IList n = (IList)Activator.CreateInstance(type);
                foreach (object x in l) { if (!TryCopyValue(x, et, map, out object e)) return false; n.Add(e); }
                result = n; return true;
            }
            if (type.IsValueType) { result = v; return true; }
            if (IsSerializableClass(type))
            {
                object n = Activator.CreateInstance(v.GetType(), true);
                foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f) && TryCopyValue(f.GetValue(v), f.FieldType, map, out object fv)) f.SetValue(n, fv);
                result = n; return true;
            }
            return false;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                && !(t.IsGenericType);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// Only the one-type constructor is given here, unlike Unity, whose RequireComponent also has
    /// constructors taking two or three required types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The menu name is dropped here, while Unity keeps it in the attribute's componentMenu
    /// property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
