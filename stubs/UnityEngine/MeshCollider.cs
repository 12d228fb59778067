// Stand-in for UnityEngine.MeshCollider: the engine cannot run here. There is no mesh geometry, so
// rays and overlaps never meet it.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
    }
}
