namespace Core
{
    /// <summary>
    /// The direction of a swipe or d-pad press.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
}
