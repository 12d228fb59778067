// Stand-in for UnityEngine.XR.TrackingSpaceType: the engine cannot run here.
namespace UnityEngine.XR
{
    public enum TrackingSpaceType
    {
        Stationary,
        RoomScale
    }
}
