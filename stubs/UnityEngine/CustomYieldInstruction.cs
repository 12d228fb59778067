// Stand-in for UnityEngine.CustomYieldInstruction: the engine cannot run here. A coroutine waits while keepWaiting is true.
namespace UnityEngine
{
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }
}
