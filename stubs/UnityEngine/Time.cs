// Stand-in for UnityEngine.Time: the engine cannot run here. The clock of the stand-in loop, 1/60 s a
// frame and 0.02 s a fixed step; inside FixedUpdate deltaTime is the fixed step, as in Unity.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; internal set; }

        public static int frameCount { get; internal set; }
    }
}
