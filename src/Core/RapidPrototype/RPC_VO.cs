/*
 * Plays the clips in VoiceOverToPlay one after another through a 3D AudioSource that it adds to
 * its own object on first enable. PlayVoiceOver honours IgnoreInteractions and ManualPlayVoiceOver
 * does not; both start ProcessAudio. Starting again stops the running sequence and restarts from
 * the first clip. With PlayOnce, hasPlayed blocks later starts until the next OnEnable clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.RapidPrototype
{
    public class RPC_VO : RPC_Base
    {
        [Tooltip("Voice over audio files to play.")]
        [SerializeField] public List<AudioClip> VoiceOverToPlay = new List<AudioClip>();
        [Tooltip("If set to true, the queued VO will play all the way through, one time.")]
        [SerializeField] public bool PlayOnce = false;
        [Tooltip("Volume of the audio source added at runtime.")]
        [SerializeField] public float Volume = 1f;
        [Tooltip("Delay in seconds between individual clips. Useful for more natural timing.")]
        [SerializeField] public float DelayBetweenClips = 1f;
        [Tooltip("If set to true, interactions on the attached object will not trigger VO to play.")]
        [SerializeField] public bool IgnoreInteractions = false;
        [Tooltip("Initial delay in seconds before first audio file plays.")]
        [SerializeField] public float InitialDelay = 0f;


        private AudioSource audioSource;
        private bool hasPlayed = false;
        private int clipCounter = 0;

        private IEnumerator ie_audioCoroutine;
        IEnumerator IE_AudioCoroutine
        {
            get
            {
                return ie_audioCoroutine;
            }

            set
            {
                if (ie_audioCoroutine == null)
                {
                    ie_audioCoroutine = value;
                }
                else
                {
                    StopCoroutine(ie_audioCoroutine);
                    ie_audioCoroutine = null;
                    ie_audioCoroutine = value;
                }
            }
        }

        #region GARTEZA
        private void OnEnable()
        {
            hasPlayed = false;
            clipCounter = 0;

            // The source is created once and reused across re-enables. Volume is applied only
            // here, so later changes to the field do not reach it.
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
                audioSource.playOnAwake = false;
                audioSource.volume = Volume;
                audioSource.spatialBlend = 1;   //  Fully 3D
            }
        }

        public void PlayVoiceOver()
        {
            if (IgnoreInteractions)
            {
                return;
            }

            if (hasPlayed)
            {
                return;
            }

            // With PlayOnce false, hasPlayed stays false and every call starts the sequence over.
            hasPlayed = PlayOnce;

            IE_AudioCoroutine = ProcessAudio();
            StartCoroutine(IE_AudioCoroutine);
        }

        public void ManualPlayVoiceOver()
        {
            if (hasPlayed)
            {
                return;
            }

            hasPlayed = PlayOnce;

            IE_AudioCoroutine = ProcessAudio();
            StartCoroutine(IE_AudioCoroutine);
        }
        
        private IEnumerator ProcessAudio()
        {
            // An empty list ends the coroutine at once, with no initial delay.
            clipCounter = 0;

            while (clipCounter < VoiceOverToPlay.Count)
            {
                if (clipCounter == 0)
                {
                    yield return new WaitForSeconds(InitialDelay);
                }

                audioSource.clip = VoiceOverToPlay[clipCounter];
                audioSource.Play();

                // Each clip waits its own length plus DelayBetweenClips. Example: InitialDelay
                // 0.5, clips of 3 s and 2 s and a 1 s gap start the clips at 0.5 s and 4.5 s and
                // end the sequence at about 7.5 s.
                yield return new WaitForSeconds(audioSource.clip.length + DelayBetweenClips);

                clipCounter++;

                yield return null;
            }
        }
        #endregion
    }
}
