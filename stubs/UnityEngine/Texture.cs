// Stand-in for UnityEngine.Texture: the engine cannot run here. A named texture with no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
