// Stand-in for UnityEngine.XR.XRSettings: the engine cannot run here. The headset render settings that scripts set.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }

        public static float eyeTextureResolutionScale { get; set; } = 1f;

        public static string loadedDeviceName { get; set; } = "";
    }
}
