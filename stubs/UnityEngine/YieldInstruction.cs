// Stand-in for UnityEngine.YieldInstruction: the engine cannot run here. The base of what a coroutine waits on.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
