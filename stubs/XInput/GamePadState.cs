// Stand-in for XInputDotNetPure.GamePadState: the XInput driver cannot run here. One reading of a pad.
namespace XInputDotNetPure
{
    public struct GamePadState
    {
        public bool IsConnected { get; set; }
        public GamePadButtons Buttons { get; set; }
        public GamePadDPad DPad { get; set; }
        public GamePadThumbSticks ThumbSticks { get; set; }
        public GamePadTriggers Triggers { get; set; }
    }
}
