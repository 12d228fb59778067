// Stand-in for UnityEngine.LayerMask: the engine cannot run here. A bit per layer; 0 selects nothing.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int bits) => new LayerMask { value = bits };
    }
}
