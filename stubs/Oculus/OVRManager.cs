// Stand-in for the Oculus SDK's OVRManager: the real SDK and headset cannot run here. A component
// that keeps the settings scripts give it; the foveation level, display and quit requests are
// recorded for the host to read.
using UnityEngine;

public class OVRManager : Behaviour
{
    public enum TrackingOrigin
    {
        EyeLevel,
        FloorLevel
    }

    public enum FixedFoveatedRenderingLevel
    {
        Off,
        Low,
        Medium,
        High,
        HighTop
    }

    public static FixedFoveatedRenderingLevel fixedFoveatedRenderingLevel { get; set; }

    public static OVRDisplay display { get; private set; } = new OVRDisplay();

    /// <summary>
    /// Host side: how many times the platform's quit confirmation was asked for.
    /// </summary>
    public static int QuitConfirmations { get; private set; }

    public bool queueAhead { get; set; }

    public bool useRecommendedMSAALevel { get; set; }

    public bool monoscopic { get; set; }

    public TrackingOrigin trackingOriginType { get; set; }

    public bool AllowRecenter { get; set; }

    public bool reorientHMDOnControllerRecenter { get; set; }

    public static void PlatformUIConfirmQuit()
    {
        QuitConfirmations++;
    }

    internal static void Reset()
    {
        fixedFoveatedRenderingLevel = FixedFoveatedRenderingLevel.Off;
        display = new OVRDisplay();
        QuitConfirmations = 0;
    }
}
