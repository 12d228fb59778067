// Stand-in for XInputDotNetPure.GamePadDPad: the XInput driver cannot run here. The pad's four directions.
namespace XInputDotNetPure
{
    public struct GamePadDPad
    {
        public ButtonState Up { get; set; }
        public ButtonState Down { get; set; }
        public ButtonState Left { get; set; }
        public ButtonState Right { get; set; }
    }
}
