// Stand-in for UnityEngine.Sprite: the engine cannot run here. A named picture with no pixels.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
