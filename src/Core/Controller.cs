namespace Core
{
    /// <summary>
    /// The controller a teleport or swipe came from.
    /// </summary>
    public enum Controller
    {
        Left,
        Right,
        Mobile
    }
}
