// Part of the plain stand-in for the Unity engine: Physics (a ray hits the box colliders of the scene, as axis-aligned boxes; trigger boxes report overlaps with a Rigidbody's boxes) and RaycastHit.
namespace UnityEngine
{
    using System.Collections.Generic;

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled BoxCollider on an active object of a layer in layerMask (default: all but Ignore Raycast)
        /// that the ray enters within distance; its bounds are taken as an axis-aligned box, rotation left out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = -5)
        {
            hitInfo = new RaycastHit();
            bool any = false;
            foreach (Object o in Object.FindSceneObjectsOfType(typeof(BoxCollider)))
            {
                BoxCollider box = (BoxCollider)o;
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float d;
                if (!Enter(ray, box.bounds, out d) || d > distance || (any && d >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = box };
                any = true;
            }
            return any;
        }

        static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

        /// <summary>
        /// Run by the frame after FixedUpdate, as Unity's physics step: a trigger BoxCollider and another BoxCollider, one of
        /// them on or below a Rigidbody, whose boxes (axis-aligned) now overlap with some depth get OnTriggerEnter(the other)
        /// sent to both objects; a pair that no longer overlaps gets OnTriggerExit. Nothing runs while no Rigidbody is live.
        /// </summary>
        internal static void Triggers()
        {
            Rigidbody.all.RemoveAll(b => b.destroyed);
            if (touching.Count == 0 && !Rigidbody.all.Exists(b => !b.gameObject.isAsset && b.gameObject.activeInHierarchy)) return;
            List<BoxCollider> boxes = new List<BoxCollider>();
            foreach (Object o in Object.FindSceneObjectsOfType(typeof(BoxCollider))) if (((BoxCollider)o).enabled) boxes.Add((BoxCollider)o);
            List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.GetComponentInParent<Rigidbody>() == null && b.GetComponentInParent<Rigidbody>() == null) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            List<KeyValuePair<Collider, Collider>> before = touching;
            touching = now;
            foreach (KeyValuePair<Collider, Collider> p in now) if (!before.Contains(p)) Send(p, "OnTriggerEnter");
            foreach (KeyValuePair<Collider, Collider> p in before) if (!now.Contains(p) && !p.Key.destroyed && !p.Value.destroyed) Send(p, "OnTriggerExit");
        }

        static void Send(KeyValuePair<Collider, Collider> p, string message)
        {
            p.Key.gameObject.SendMessage(message, p.Value, SendMessageOptions.DontRequireReceiver);
            p.Value.gameObject.SendMessage(message, p.Key, SendMessageOptions.DontRequireReceiver);
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int i = 0; i < 3; i++) if (amin[i] >= bmax[i] || bmin[i] >= amax[i]) return false;
            return true;
        }

        /// <summary>Where the ray enters the box (slab test); a ray that starts inside enters at 0.</summary>
        static bool Enter(Ray ray, Bounds b, out float d)
        {
            float near = 0f, far = float.PositiveInfinity;
            Vector3 o = ray.origin, dir = ray.direction, min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(dir[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) { d = 0f; return false; }
                    continue;
                }
                float t1 = (min[i] - o[i]) / dir[i], t2 = (max[i] - o[i]) / dir[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                near = System.Math.Max(near, t1);
                far = System.Math.Min(far, t2);
                if (near > far) { d = 0f; return false; }
            }
            d = near;
            return true;
        }
    }
}
