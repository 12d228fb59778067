// Stand-in for UnityEngine.MeshFilter: the engine cannot run here. Holds the object's mesh.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }

        public Mesh sharedMesh
        {
            get => mesh;
            set => mesh = value;
        }
    }
}
