// Stand-in for UnityEngine.Collision: the engine cannot run here. The other side of a contact that the overlap pass found.
namespace UnityEngine
{
    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
        }

        public Collider collider { get; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;

        public Rigidbody rigidbody => collider.attachedRigidbody;
    }
}
