// Stand-in for UnityEngine.Video.VideoSource: the engine cannot run here.
namespace UnityEngine.Video
{
    public enum VideoSource
    {
        VideoClip,
        Url
    }
}
