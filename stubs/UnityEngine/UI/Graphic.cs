// Stand-in for UnityEngine.UI.Graphic: the engine cannot run here. A UI element's colour; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
