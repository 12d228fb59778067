// Stand-in for UnityEngine.Canvas: the engine cannot run here. Keeps how it would be drawn; nothing is.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        public Camera worldCamera { get; set; }

        public float planeDistance { get; set; } = 100f;
    }
}
