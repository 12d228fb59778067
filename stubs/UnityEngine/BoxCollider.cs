// Stand-in for UnityEngine.BoxCollider: the engine cannot run here. A box in the object's own space,
// turned and scaled with its transform.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override float? Cast(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            // In local space the ray stays a line with the same parameter, so the slab test's t is
            // the world distance along the unit direction.
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformPoint(origin + direction) - center - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half || o[i] > half)
                    {
                        normal = Vector3.zero;
                        return null;
                    }
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    s = 1f;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                    sign = s;
                }
                far = Mathf.Min(far, t2);
            }
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            normal = transform.TransformDirection(n).normalized;
            // As in Unity, a ray that starts inside the box does not meet it.
            if (near > far || near < 0f)
            {
                return null;
            }
            return near;
        }

        internal override (Vector3 min, Vector3 max)? WorldBounds()
        {
            Vector3 min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 p = transform.TransformPoint(center + Vector3.Scale(corner, size));
                for (int a = 0; a < 3; a++)
                {
                    min[a] = Mathf.Min(min[a], p[a]);
                    max[a] = Mathf.Max(max[a], p[a]);
                }
            }
            return (min, max);
        }
    }
}
