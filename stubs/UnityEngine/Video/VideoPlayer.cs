// Stand-in for UnityEngine.Video.VideoPlayer: the engine cannot run here. No video is decoded:
// Prepare completes on the next frame, Play runs for the video's length (Lengths by file name, else
// ten seconds), then isPlaying is false. Each url played is written to Played for the host to read.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        private int preparedOnFrame = int.MaxValue;
        private float playingUntil = float.NegativeInfinity;

        /// <summary>
        /// Host side: the length in seconds of each video file, by file name.
        /// </summary>
        public static Dictionary<string, float> Lengths { get; } = new Dictionary<string, float>();

        /// <summary>
        /// Host side: every url played since the world was reset.
        /// </summary>
        public static List<string> Played { get; } = new List<string>();

        public VideoSource source { get; set; }

        public string url { get; set; }

        public bool isPrepared => Time.frameCount >= preparedOnFrame;

        public bool isPlaying => Time.time < playingUntil;

        public void Prepare()
        {
            preparedOnFrame = System.Math.Min(preparedOnFrame, Time.frameCount + 1);
        }

        public void Play()
        {
            Prepare();
            float length = Lengths.TryGetValue(Path.GetFileName(url ?? ""), out float l) ? l : 10f;
            playingUntil = Time.time + length;
            Played.Add(url);
        }

        public void Stop()
        {
            playingUntil = float.NegativeInfinity;
            preparedOnFrame = int.MaxValue;
        }
    }
}
