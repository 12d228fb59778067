// Stand-in for UnityEngine.AsyncOperation: the engine cannot run here. A scene load that finishes on a later frame.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress => isDone ? 1f : 0f;
    }
}
