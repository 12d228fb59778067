// Stand-in for UnityEngine.WaitForSeconds: the engine cannot run here. A coroutine waits this many seconds of Time.time.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }

        internal float Until { get; set; }
    }
}
