// Stand-in for UnityEngine.MeshRenderer: the engine cannot run here. A renderer of the object's mesh; nothing is drawn.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
