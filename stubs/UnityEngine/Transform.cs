// Part of the plain stand-in for the Unity engine: Transform (the object tree and local/world placement).
namespace UnityEngine
{
    using System.Collections;
    using System.Collections.Generic;

    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        Transform mParent;
        readonly List<Transform> children = new List<Transform>();
        Vector3 mLocalPosition = Vector3.zero, mLocalScale = Vector3.one;
        Quaternion mLocalRotation = Quaternion.identity;

        // ---- tree ----
        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }
        /// <summary>Keeps the world position, rotation and scale, as Unity 4 does; the subtree comes alive or goes to sleep as its active state changes.</summary>
        void SetParent(Transform p)
        {
            if (ReferenceEquals(p, null) || p.destroyed) p = null;
            if (p == mParent) return;
            for (Transform t = p; t != null; t = t.mParent) if (t == this) { Debug.LogError("Can't parent a transform to its own child."); return; }
            Vector3 wp = position, ls = lossyScale; Quaternion wr = rotation;
            bool before = go.Live;
            Detach();
            if (p != null) AttachSilently(p);
            position = wp; rotation = wr;
            Vector3 ps = p != null ? p.lossyScale : Vector3.one;
            mLocalScale = new Vector3(Div(ls.x, ps.x), Div(ls.y, ps.y), Div(ls.z, ps.z));
            bool after = go.Live;
            if (!before && after) go.Wake();
            else if (before && !after) go.Sleep();
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }
        internal void Detach() { if (mParent != null) { mParent.children.Remove(this); mParent = null; } }
        internal void AttachSilently(Transform p) { Detach(); mParent = p; p.children.Add(this); }
        internal Transform[] ChildrenCopy() { return children.ToArray(); }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public Transform Find(string name)
        {
            if (name == null) return null;
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform hit = null;
                foreach (Transform c in t.children) if (c.name == part && !c.destroyed) { hit = c; break; }
                if (hit == null) return null;
                t = hit;
            }
            return t;
        }
        public IEnumerator GetEnumerator() { return ((IEnumerable)children.ToArray()).GetEnumerator(); }

        // ---- local placement ----
        public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
        public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
        public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
        public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

        // ---- world placement ----
        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Scales are multiplied axis by axis here, so rotation is ignored. Unity derives
        /// lossyScale from the world matrix, so the two differ when a child is rotated under a
        /// parent scaled unevenly.
        /// </summary>
        public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
            return mParent == null ? v : mParent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = mParent == null ? p : mParent.InverseTransformPoint(p);
            v = Quaternion.Inverse(mLocalRotation) * (v - mLocalPosition);
            return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        // ---- moves ----
        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) mLocalRotation = mLocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        /// <summary>Old Unity call: turns about a local axis by an angle in radians.</summary>
        public void RotateAroundLocal(Vector3 axis, float angle) { mLocalRotation = mLocalRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
    }
}
