namespace Core
{
    /// <summary>
    /// An object's local axis.
    /// </summary>
    public enum Axes
    {
        X,
        Y,
        Z
    }
}
