// Stand-in for UnityEngine.Renderer: the engine cannot run here. Nothing is drawn; it holds its
// materials, and the first read of material or materials gives this renderer its own copies, as in Unity.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private bool instanced;

        public bool enabled { get; set; } = true;

        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared.FirstOrDefault();
            set => sharedMaterials = new[] { value };
        }

        public Material[] sharedMaterials
        {
            get => shared;
            set
            {
                shared = value ?? new Material[0];
                instanced = false;
            }
        }

        public Material material
        {
            get => materials.FirstOrDefault();
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
                    instanced = true;
                }
                return shared;
            }
            set => sharedMaterials = value;
        }
    }
}
