// Stand-in for Unity's Physics (UnityEngine): Raycast and BoxCast against the SphereColliders of the scene.
// Nearest hit among active and enabled colliders whose layer is in the mask; a collider the cast starts
// inside is skipped, as Unity does. BoxCast is a sphere sweep (radius = the box's half-extents magnitude).
namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, ray.direction, 0f, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, 0f, out hitInfo, maxDistance, layerMask);

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo,
            Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(center, direction, halfExtents.magnitude, out hitInfo, maxDistance, layerMask);

        /// <summary>World centre and radius of a sphere collider.</summary>
        internal static void WorldSphere(SphereCollider c, out Vector3 centre, out float radius)
        {
            Transform t = c.transform;
            centre = t.TransformPoint(c.center);
            Vector3 s = t.lossyScale;
            float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            radius = Mathf.Abs(c.radius) * scale;
        }

        // Sweeps a sphere of radius castRadius (0 for a ray) from origin along direction.
        static bool Cast(Vector3 origin, Vector3 direction, float castRadius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0f || maxDistance < 0f) return false;
            bool found = false;
            float best = float.MaxValue;
            foreach (SphereCollider c in Object.FindObjectsOfType<SphereCollider>())
            {
                if (c == null || !c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                WorldSphere(c, out Vector3 centre, out float r);
                float R = r + castRadius;
                Vector3 oc = origin - centre;
                float cc = oc.sqrMagnitude - R * R;
                if (cc <= 0f) continue;                  // starts inside: skipped
                float b = Vector3.Dot(oc, d);
                if (b >= 0f) continue;                   // moving away
                float disc = b * b - cc;
                if (disc < 0f) continue;
                float t = -b - Mathf.Sqrt(disc);
                if (t > maxDistance || t >= best) continue;
                best = t;
                found = true;
                Vector3 sweepCentre = origin + d * t;
                Vector3 n = (sweepCentre - centre).normalized;
                hitInfo = new RaycastHit { point = centre + n * r, m_Collider = c };
            }
            return found;
        }
    }
}
