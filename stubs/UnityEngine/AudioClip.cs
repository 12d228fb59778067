// Stand-in for UnityEngine.AudioClip: the engine cannot run here. A named clip of a given length, with no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }
}
