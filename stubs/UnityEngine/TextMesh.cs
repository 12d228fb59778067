// Stand-in for UnityEngine.TextMesh: the engine cannot run here. Text in the world; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
