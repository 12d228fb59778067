// Stand-in for the Oculus SDK's OVRPlugin: the real plugin cannot run here. Reports the headset type the host sets.
public static class OVRPlugin
{
    public enum SystemHeadset
    {
        None,
        GearVR_R320,
        GearVR_R321,
        GearVR_R322,
        GearVR_R323,
        GearVR_R324,
        GearVR_R325,
        Oculus_Go,
        Oculus_Quest,
        Rift_DK1,
        Rift_DK2,
        Rift_CV1,
        Rift_CB
    }

    /// <summary>
    /// Host side: the headset this run stands for.
    /// </summary>
    public static SystemHeadset Headset { get; set; }

    public static SystemHeadset GetSystemHeadsetType() => Headset;
}
