// Stand-in for UnityEngine.XR.XRNodeState: the engine cannot run here. Which node a tracking event is about.
namespace UnityEngine.XR
{
    public struct XRNodeState
    {
        public XRNode nodeType { get; set; }
    }
}
