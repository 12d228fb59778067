namespace Core
{
    /// <summary>
    /// Which hand or hands an input, interaction or haptic pulse is for.
    /// </summary>
    public enum Handedness
    {
        None,
        Left,
        Right,
        Both
    }
}
