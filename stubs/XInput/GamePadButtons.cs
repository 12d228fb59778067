// Stand-in for XInputDotNetPure.GamePadButtons: the XInput driver cannot run here. The pad's digital buttons.
namespace XInputDotNetPure
{
    public struct GamePadButtons
    {
        public ButtonState Start { get; set; }
        public ButtonState Back { get; set; }
        public ButtonState LeftStick { get; set; }
        public ButtonState RightStick { get; set; }
        public ButtonState LeftShoulder { get; set; }
        public ButtonState RightShoulder { get; set; }
        public ButtonState A { get; set; }
        public ButtonState B { get; set; }
        public ButtonState X { get; set; }
        public ButtonState Y { get; set; }
    }
}
