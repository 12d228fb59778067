// Stand-in for XInputDotNetPure.ButtonState: the XInput driver cannot run here. Released is the zero value.
namespace XInputDotNetPure
{
    public enum ButtonState
    {
        Released,
        Pressed
    }
}
