// Stand-in for UnityEngine.RectTransform: the engine cannot run here. A UI transform with a size.
namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Vector2 sizeDelta { get; set; }
    }
}
