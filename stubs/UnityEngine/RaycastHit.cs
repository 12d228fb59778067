// Stand-in for UnityEngine.RaycastHit: the engine cannot run here. What Physics.Raycast met.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get; set; }

        public Transform transform => collider == null ? null : collider.transform;

        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
    }
}
