// Stand-in for UnityEngine.XR.XRNode: the engine cannot run here. The tracked parts of a headset rig.
namespace UnityEngine.XR
{
    public enum XRNode
    {
        LeftEye,
        RightEye,
        CenterEye,
        Head,
        LeftHand,
        RightHand
    }
}
