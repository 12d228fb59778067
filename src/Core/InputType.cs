namespace Core
{
    /// <summary>
    /// The kind of device an input came from.
    /// </summary>
    public enum InputType
    {
        VR,
        Gamepad
    }
}
