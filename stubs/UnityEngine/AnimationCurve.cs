// Stand-in for UnityEngine.AnimationCurve: the engine cannot run here. Curves made by EaseInOut:
// a smooth step between two keys with flat ends, held constant outside them.
namespace UnityEngine
{
    public class AnimationCurve
    {
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys { get; set; }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            Keyframe first = keys[0], last = keys[keys.Length - 1];
            if (keys.Length == 1 || time <= first.time)
            {
                return first.value;
            }
            if (time >= last.time)
            {
                return last.value;
            }
            float u = (time - first.time) / (last.time - first.time);
            return first.value + (last.value - first.value) * u * u * (3f - 2f * u);
        }
    }
}
