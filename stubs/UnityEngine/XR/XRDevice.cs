// Stand-in for UnityEngine.XR.XRDevice: the engine cannot run here. Keeps the tracking space asked for.
namespace UnityEngine.XR
{
    public static class XRDevice
    {
        public static TrackingSpaceType TrackingSpace { get; private set; }

        public static bool SetTrackingSpaceType(TrackingSpaceType type)
        {
            TrackingSpace = type;
            return true;
        }
    }
}
