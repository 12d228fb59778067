namespace Core
{
    /// <summary>
    /// The motion controller buttons an interaction or teleport can be bound to.
    /// </summary>
    public enum Buttons
    {
        None,
        Trigger,
        Grip,
        Joystick,
        Touchpad,
        Menu,
        A,
        B,
        X,
        Y
    }
}
