// Stand-in for SteamVR's Valve.VR.EVRButtonId: the SteamVR runtime cannot run here. The button axes a pulse can name.
namespace Valve.VR
{
    public enum EVRButtonId
    {
        k_EButton_System = 0,
        k_EButton_ApplicationMenu = 1,
        k_EButton_Grip = 2,
        k_EButton_Axis0 = 32,
        k_EButton_Axis1 = 33
    }
}
