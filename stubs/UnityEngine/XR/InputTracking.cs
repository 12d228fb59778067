// Stand-in for UnityEngine.XR.InputTracking: the engine cannot run here. Tracking events that the
// host raises, and the positional tracking switch.
using System;

namespace UnityEngine.XR
{
    public static class InputTracking
    {
        public static event Action<XRNodeState> trackingAcquired;

        public static event Action<XRNodeState> trackingLost;

        public static bool disablePositionalTracking { get; set; }

        /// <summary>
        /// Host side: the headset gained or lost tracking of a node.
        /// </summary>
        public static void RaiseTracking(XRNode node, bool acquired)
        {
            var state = new XRNodeState { nodeType = node };
            (acquired ? trackingAcquired : trackingLost)?.Invoke(state);
        }

        internal static void Reset()
        {
            trackingAcquired = null;
            trackingLost = null;
            disablePositionalTracking = false;
        }
    }
}
