namespace Core
{
    /// <summary>
    /// The gamepad inputs that can be chosen as the interaction button.
    /// </summary>
    public enum GamepadButtons
    {
        A,
        B,
        X,
        Y,
        LeftTrigger,
        RightTrigger,
        LeftJoystick,
        RightJoystick,
        LeftShoulder,
        RightShoulder,
        PadUp,
        PadDown,
        PadLeft,
        PadRight,
        Menu
    }
}
