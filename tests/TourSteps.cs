using Core;
using Tour;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Typed actions of the Tour start that several tests share.
    /// </summary>
    internal static class TourSteps
    {
        /// <summary>
        /// Runs the actions in turn and returns the last status line.
        /// </summary>
        public static string Run(this Session tour, params string[] actions)
        {
            string status = null;
            foreach (string action in actions)
            {
                status = tour.Do(action);
            }
            return status;
        }

        /// <summary>
        /// Through the intro of MainScene, one press for each of its three texts, until the map shows.
        /// </summary>
        public static string ToMap(this Session tour)
        {
            tour.Run("wait 6");
            for (int i = 0; i < 3; i++)
            {
                tour.Run("press touch", "release touch", "wait 2");
            }
            return tour.Run("wait 1");
        }

        /// <summary>
        /// Gazes at a point and taps the touchpad.
        /// </summary>
        public static string Select(this Session tour, float yaw, float pitch)
        {
            return tour.Run("look " + yaw + " " + pitch, "wait 0.2", "press touch", "release touch");
        }

        /// <summary>
        /// Sets one of PlatformManager's platform flags, as another headset would.
        /// </summary>
        public static void SetPlatform(string flag, bool value)
        {
            PlatformManager platform = Object.FindObjectOfType<PlatformManager>();
            typeof(PlatformManager).GetProperty(flag).SetValue(platform, value);
        }
    }
}
