// Stand-in for UnityEngine.UI.Text: the engine cannot run here. UI text; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; }
    }
}
