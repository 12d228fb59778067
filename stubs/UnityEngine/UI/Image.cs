// Stand-in for UnityEngine.UI.Image: the engine cannot run here. Shows a sprite; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
