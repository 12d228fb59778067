// Stand-in for XInputDotNetPure.GamePadTriggers: the XInput driver cannot run here. Both triggers, from 0 to 1.
namespace XInputDotNetPure
{
    public struct GamePadTriggers
    {
        public float Left { get; set; }
        public float Right { get; set; }
    }
}
