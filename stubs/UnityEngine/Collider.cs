// Stand-in for UnityEngine.Collider: the engine cannot run here. The base of the shapes that
// Physics.Raycast and the overlap pass of Loop test.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>
        /// The distance along the ray to this shape's surface, or null when the ray misses it.
        /// </summary>
        internal virtual float? Cast(Vector3 origin, Vector3 direction, out Vector3 normal)
        {
            normal = Vector3.zero;
            return null;
        }

        /// <summary>
        /// The world box that holds this shape; an empty shape has none.
        /// </summary>
        internal virtual (Vector3 min, Vector3 max)? WorldBounds() => null;
    }
}
