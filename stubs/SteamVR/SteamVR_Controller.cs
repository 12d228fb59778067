// Stand-in for SteamVR's SteamVR_Controller: the SteamVR runtime and its devices cannot run here.
// Each haptic pulse sent to a device is recorded for the host to read.
using System.Collections.Generic;

public static class SteamVR_Controller
{
    /// <summary>
    /// Host side: each pulse sent, with the device index, its length in microseconds and the button axis.
    /// </summary>
    public static List<(int deviceIndex, ushort durationMicroSec, Valve.VR.EVRButtonId buttonId)> Pulses { get; } = new List<(int, ushort, Valve.VR.EVRButtonId)>();

    public static Device Input(int deviceIndex) => new Device(deviceIndex);

    public class Device
    {
        public Device(int i)
        {
            index = i;
        }

        public int index { get; }

        public void TriggerHapticPulse(ushort durationMicroSec, Valve.VR.EVRButtonId buttonId)
        {
            Pulses.Add((index, durationMicroSec, buttonId));
        }
    }
}
