namespace Core
{
    /// <summary>
    /// Where a released object goes: it stays where it was let go or snaps back to where it was picked up.
    /// </summary>
    public enum ReleaseType
    {
        StayPut,
        SnapBack
    }
}
