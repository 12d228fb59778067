// Stand-in for UnityEngine.Mesh: the engine cannot run here. A named mesh with no geometry.
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
