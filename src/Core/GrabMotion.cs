namespace Core
{
    /// <summary>
    /// How a grabbed object reaches the hand.
    /// </summary>
    public enum GrabMotion
    {
        Instant,
        Interpolate
    }
}
