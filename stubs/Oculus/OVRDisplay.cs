// Stand-in for the Oculus SDK's OVRDisplay: the real SDK cannot run here. Keeps the refresh rate asked for.
public class OVRDisplay
{
    public float displayFrequency { get; set; } = 60f;
}
