// Stand-in for UnityEngine.Rigidbody: the engine cannot run here. Data only: the scripts' settings and
// velocities are kept, and nothing is integrated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public Vector3 angularVelocity { get; set; }

        public bool isKinematic { get; set; }

        public bool useGravity { get; set; } = true;

        public Vector3 centerOfMass { get; set; }

        public RigidbodyInterpolation interpolation { get; set; }

        public CollisionDetectionMode collisionDetectionMode { get; set; }
    }
}
