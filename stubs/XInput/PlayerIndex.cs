// Stand-in for XInputDotNetPure.PlayerIndex: the XInput driver cannot run here. The four pad slots.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
