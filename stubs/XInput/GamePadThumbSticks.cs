// Stand-in for XInputDotNetPure.GamePadThumbSticks: the XInput driver cannot run here. Both sticks, each from -1 to 1 on each axis.
namespace XInputDotNetPure
{
    public struct GamePadThumbSticks
    {
        public StickValue Left { get; set; }
        public StickValue Right { get; set; }

        public struct StickValue
        {
            public float X { get; set; }
            public float Y { get; set; }
        }
    }
}
