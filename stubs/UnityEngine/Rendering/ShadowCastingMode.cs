// Stand-in for UnityEngine.Rendering.ShadowCastingMode: the engine cannot run here.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}
