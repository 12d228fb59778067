// Stand-in for UnityEngine.AudioSource: the engine cannot run here. No sound is made: each clip
// started is written to Played for the host to read, and a clip counts as playing for its length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float startedAt;
        private bool playing;
        private bool paused;

        /// <summary>
        /// Host side: every clip started since the world was reset, with the source that played it.
        /// </summary>
        public static List<(AudioSource source, AudioClip clip)> Played { get; } = new List<(AudioSource, AudioClip)>();

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public float spatialBlend { get; set; }

        public bool isPlaying => playing && !paused && clip != null && (loop || Time.time < startedAt + clip.length);

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            if (clip == null)
            {
                return;
            }
            startedAt = Time.time + delay;
            playing = true;
            paused = false;
            Played.Add((this, clip));
        }

        public void PlayOneShot(AudioClip oneShot) => PlayOneShot(oneShot, 1f);

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null)
            {
                Played.Add((this, oneShot));
            }
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        private void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }
    }
}
