// Stand-in for UnityEngine.LineRenderer: the engine cannot run here. Nothing is drawn; it keeps its
// points, widths and colours so the host can tell what the line would show.
namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public float startWidth { get; set; }

        public float endWidth { get; set; }

        public Color startColor { get; set; } = Color.white;

        public Color endColor { get; set; } = Color.white;

        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get => points.Length;
            set => System.Array.Resize(ref points, value);
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;

        public Vector3 GetPosition(int index) => points[index];
    }
}
