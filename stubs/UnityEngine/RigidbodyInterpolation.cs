// Stand-in for UnityEngine.RigidbodyInterpolation: the engine cannot run here.
namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }
}
