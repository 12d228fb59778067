// Stand-in for XInputDotNetPure.GamePad: the XInput driver and pads cannot run here. GetState returns
// the state the host set for that slot; each motor setting is recorded for the host to read.
using System.Collections.Generic;

namespace XInputDotNetPure
{
    public static class GamePad
    {
        /// <summary>
        /// Host side: the state each slot reports.
        /// </summary>
        public static GamePadState[] States { get; } = new GamePadState[4];

        /// <summary>
        /// Host side: each motor setting, in order.
        /// </summary>
        public static List<(PlayerIndex index, float leftMotor, float rightMotor)> Vibrations { get; } = new List<(PlayerIndex, float, float)>();

        public static GamePadState GetState(PlayerIndex playerIndex) => States[(int)playerIndex];

        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Vibrations.Add((playerIndex, leftMotor, rightMotor));
        }

        internal static void Reset()
        {
            System.Array.Clear(States, 0, States.Length);
            Vibrations.Clear();
        }
    }
}
