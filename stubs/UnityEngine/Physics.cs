// Stand-in for UnityEngine.Physics: the engine cannot run here. Raycasts against the enabled box and
// sphere colliders of active objects (triggers are hit, the layer mask is honoured), and the overlap
// pass each fixed step that sends OnTriggerEnter/OnTriggerExit (one side a trigger) and
// OnCollisionEnter (neither). Bodies do not move by themselves.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float? t = c.Cast(origin, dir, out Vector3 normal);
                if (t.HasValue && t.Value <= best)
                {
                    best = t.Value;
                    hitInfo = new RaycastHit { point = origin + dir * t.Value, normal = normal, distance = t.Value, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(origin, direction, out RaycastHit _, maxDistance);
        }

        private static List<Collider> Live()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
        }

        internal static void Reset()
        {
            touching.Clear();
        }

        /// <summary>
        /// Finds the pairs of shapes that touch now and tells both sides of each pair that began or ended.
        /// </summary>
        internal static void OverlapPass()
        {
            List<Collider> live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Unity sends trigger messages only when one of the pair has a Rigidbody, and
                    // collision messages only when one has a non-kinematic Rigidbody; this stub
                    // checks no bodies, so two overlapping static colliders also get
                    // OnTriggerEnter or OnCollisionEnter.
                    if (a.gameObject != b.gameObject && (a.attachedRigidbody == null || a.attachedRigidbody != b.attachedRigidbody) && Touch(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter", b);
                    Tell(b, "OnTriggerEnter", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter", new Collision(b));
                    Tell(b, "OnCollisionEnter", new Collision(a));
                }
            }
            // Unity also sends OnTriggerStay, OnCollisionStay and OnCollisionExit; this stub sends
            // none of them, so a solid pair that parts gets no message.
            foreach ((Collider a, Collider b) in touching.Where(p => !now.Contains(p)))
            {
                // Unity sends no exit for a collider that was disabled or destroyed, only for one that moved away.
                if ((a.isTrigger || b.isTrigger) && live.Contains(a) && live.Contains(b))
                {
                    Tell(a, "OnTriggerExit", b);
                    Tell(b, "OnTriggerExit", a);
                }
            }
            touching = now;
        }

        private static void Tell(Collider self, string message, object other)
        {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (Behaviour b in targets.SelectMany(go => go.components.OfType<Behaviour>().ToList()))
            {
                if (b && b.gameObject.activeInHierarchy)
                {
                    b.Send(message, other);
                }
            }
        }

        private static bool Touch(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                return Vector3.Distance(sa.WorldCenter, sb.WorldCenter) <= sa.WorldRadius + sb.WorldRadius;
            }
            // Any pair other than two spheres is tested on the axis-aligned min/max corners from
            // WorldBounds, whereas Unity tests the exact, possibly rotated, shapes.
            var boxA = a.WorldBounds();
            var boxB = b.WorldBounds();
            if (boxA == null || boxB == null)
            {
                return false;
            }
            SphereCollider sphere = a as SphereCollider ?? b as SphereCollider;
            if (sphere != null)
            {
                var box = sphere == a ? boxB.Value : boxA.Value;
                Vector3 c = sphere.WorldCenter, closest = c;
                for (int k = 0; k < 3; k++)
                {
                    closest[k] = Mathf.Clamp(c[k], box.min[k], box.max[k]);
                }
                return Vector3.Distance(c, closest) <= sphere.WorldRadius;
            }
            for (int k = 0; k < 3; k++)
            {
                if (boxA.Value.max[k] < boxB.Value.min[k] || boxB.Value.max[k] < boxA.Value.min[k])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
