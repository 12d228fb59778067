// Stand-in for UnityEngine.CollisionDetectionMode: the engine cannot run here.
namespace UnityEngine
{
    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic,
        ContinuousSpeculative
    }
}
