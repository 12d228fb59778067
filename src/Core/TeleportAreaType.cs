namespace Core
{
    /// <summary>
    /// The kind of teleport area: a fixed hotspot or a free zone.
    /// </summary>
    public enum TeleportAreaType
    {
        None,
        Hotspot,
        Zone
    }
}
