// Stand-in for UnityEngine.Animator: the engine cannot run here. Nothing is animated; the last state
// asked for is kept for the host to read.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string PlayedState { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            PlayedState = stateName;
        }
    }
}
