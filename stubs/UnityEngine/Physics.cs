// Part of the plain stand-in for the Unity engine: Physics (a ray hits the box colliders of the scene, as axis-aligned boxes) and RaycastHit.
namespace UnityEngine
{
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
