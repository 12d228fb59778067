// Stand-in for UnityEngine.Events.UnityAction: the engine cannot run here. A callback with no arguments.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
