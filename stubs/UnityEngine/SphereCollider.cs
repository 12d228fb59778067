// Stand-in for UnityEngine.SphereCollider: the engine cannot run here. A sphere around a point of the
// object, its radius scaled by the largest axis of the transform.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override float? Cast(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius;
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, direction), q = Vector3.Dot(m, m) - r * r;
            normal = Vector3.zero;
            // As in Unity, a ray that starts inside the sphere does not meet it.
            if (q <= 0f || b > 0f)
            {
                return null;
            }
            float disc = b * b - q;
            if (disc < 0f)
            {
                return null;
            }
            float t = -b - Mathf.Sqrt(disc);
            normal = (origin + direction * t - c).normalized;
            return t;
        }

        internal override (Vector3 min, Vector3 max)? WorldBounds()
        {
            Vector3 c = WorldCenter, r = Vector3.one * WorldRadius;
            return (c - r, c + r);
        }
    }
}
