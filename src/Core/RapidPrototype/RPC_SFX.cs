/*
 * Plays one of four interaction sounds (select, unselect, highlight, unhighlight) through the
 * player's SFX AudioSource, with a short cooldown between sounds. OnEnable fetches that source
 * and, unless OverrideGlobal is set, copies the per-sound settings from rpcManager. PlaySFX plays
 * the requested sound only while canPlay is true and then clears it; CountdownToPlayable sets it
 * again after playbackBuffer seconds. ManualPlaySFX plays any clip outside that gate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.RapidPrototype
{
    public class RPC_SFX : RPC_Base
    {
        [Tooltip("Override global values set by RPCManager.")]
        [SerializeField] private bool OverrideGlobal;
        [Tooltip("If set to true, interactions on the attached object will not fire any SFX on this component.")]
        [SerializeField] private bool ignoreInteractions = false;
        [Tooltip("Play SFX on Interactable Selection/Grab")]
        [SerializeField] private bool PlaySelectSFX;
        [Tooltip("Volume")]
        [SerializeField] private float SelectVolume = 1;
        [Tooltip("SFX to play")]
        [SerializeField] private AudioClip SelectSFX;
        [Tooltip("Play SFX on Interactable Unselection/Release")]
        [SerializeField] private bool PlayUnSelectSFX;
        [Tooltip("Volume")]
        [SerializeField] private float UnSelectVolume = 1f;
        [Tooltip("SFX to play")]
        [SerializeField] private AudioClip UnSelectSFX;
        [Tooltip("Play SFX on Interactable highlight")]
        [SerializeField] private bool PlayHighlightSFX = true;
        [Tooltip("Volume")]
        [SerializeField] private float HighlightVolume = 1f;
        [Tooltip("SFX to play")]
        [SerializeField] private AudioClip HighlightSFX;
        [Tooltip("Play SFX on Interactable Unhighlight")]
        [SerializeField] private bool PlayUnHighlightSFX = true;
        [Tooltip("Volume")]
        [SerializeField] private float UnHighlightVolume = 1f;
        [Tooltip("SFX to play")]
        [SerializeField] private AudioClip UnHighlightSFX;

        private AudioSource audioSource;
        /// <summary>
        /// A cooldown in seconds shared by all four sound types; the manager's value replaces it on
        /// enable.
        /// </summary>
        private float playbackBuffer = 0.25f; //Prevents too much audio from playing
        /// <summary>
        /// A shared gate. With a 0.25 second buffer, a highlight at 0 and a select at 0.1 leave the
        /// select silent, while a select at 0.3 plays.
        /// </summary>
        private bool canPlay = true;

        private IEnumerator ie_timerCoroutine;
        IEnumerator IE_TimerCoroutine
        {
            get
            {
                return ie_timerCoroutine;
            }

            // Stops the previous countdown before storing the new one.
            set
            {
                if (ie_timerCoroutine == null)
                {
                    ie_timerCoroutine = value;
                }
                else
                {
                    StopCoroutine(ie_timerCoroutine);
                    ie_timerCoroutine = null;
                    ie_timerCoroutine = value;
                }
            }
        }

        #region GARTEZA
        private void OnEnable()
        {
            // With no player, audioSource stays unset; PlaySFX and ManualPlaySFX check for that.
            if (player != null)
            {
                audioSource = player.SFXAudioSource;
            }

            if (!OverrideGlobal && rpcManager != null)
            {
                // With OverrideGlobal off, every inspector setting except OverrideGlobal itself
                // comes from the manager, including ignoreInteractions.
                ignoreInteractions = rpcManager.IgnoreInteractions;

                PlaySelectSFX = rpcManager.PlaySelectSFX;
                SelectVolume = rpcManager.SelectVolume;
                SelectSFX = rpcManager.SelectSFX;

                PlayUnSelectSFX = rpcManager.PlayUnSelectSFX;
                UnSelectVolume = rpcManager.UnSelectVolume;
                UnSelectSFX = rpcManager.UnSelectSFX;

                PlayHighlightSFX = rpcManager.PlayHighlightSFX;
                HighlightVolume = rpcManager.HighlightVolume;
                HighlightSFX = rpcManager.HighlightSFX;

                PlayUnHighlightSFX = rpcManager.PlayUnHighlightSFX;
                UnHighlightVolume = rpcManager.UnHighlightVolume;
                UnHighlightSFX = rpcManager.UnHighlightSFX;
            }

            // PlaybackBuffer is taken from the manager even when OverrideGlobal is set.
            if (rpcManager != null)
            {
                playbackBuffer = rpcManager.PlaybackBuffer;
            }

            // Reopens the gate, which stays false if a sound played while no countdown could
            // start.
            canPlay = true;
        }

        public void PlaySFX(SFXInteractionType interactionType)
        {
            // When ignoreInteractions is set, or there is no source to play on, all four types
            // are ignored.
            if (ignoreInteractions == false && audioSource != null)
            {
                switch (interactionType)
                {
                    case SFXInteractionType.Select:
                        if (PlaySelectSFX && canPlay)
                        {
                            canPlay = false;

                            // Setting the clip and calling Play on the source replaces whatever it
                            // was playing, so these sounds cut each other off rather than overlap.
                            audioSource.clip = SelectSFX;
                            audioSource.volume = SelectVolume;
                            audioSource.Play();

                            // The countdown only starts on an active object; otherwise canPlay
                            // stays false until OnEnable resets it.
                            if (gameObject.activeSelf == true)
                            {
                                IE_TimerCoroutine = CountdownToPlayable();
                                StartCoroutine(IE_TimerCoroutine);
                            }
                        }
                        break;

                    case SFXInteractionType.Unselect:
                        if (PlayUnSelectSFX && canPlay)
                        {
                            canPlay = false;

                            audioSource.clip = UnSelectSFX;
                            audioSource.volume = UnSelectVolume;
                            audioSource.Play();

                            if (gameObject.activeSelf == true)
                            {
                                IE_TimerCoroutine = CountdownToPlayable();
                                StartCoroutine(IE_TimerCoroutine);
                            }
                        }
                        break;

                    case SFXInteractionType.Highlight:
                        if (PlayHighlightSFX && canPlay)
                        {
                            canPlay = false;

                            audioSource.clip = HighlightSFX;
                            audioSource.volume = HighlightVolume;
                            audioSource.Play();

                            if (gameObject.activeSelf == true)
                            {
                                IE_TimerCoroutine = CountdownToPlayable();
                                StartCoroutine(IE_TimerCoroutine);
                            }
                        }
                        break;

                    case SFXInteractionType.Unhighlight:
                        if (PlayUnHighlightSFX && canPlay)
                        {
                            canPlay = false;

                            audioSource.clip = UnHighlightSFX;
                            audioSource.volume = UnHighlightVolume;
                            audioSource.Play();

                            if (gameObject.activeSelf == true)
                            {
                                IE_TimerCoroutine = CountdownToPlayable();
                                StartCoroutine(IE_TimerCoroutine);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// PlayOneShot layers the clip over the source's current playback and leaves its clip and
        /// volume unchanged. The cooldown, ignoreInteractions and per-type flags do not apply here.
        /// </summary>
        public void ManualPlaySFX(AudioClip soundToPlay, float volume)
        {
            if (audioSource != null)
            {
                audioSource.PlayOneShot(soundToPlay, volume);
            }
        }

        /// <summary>
        /// Reopens the gate after playbackBuffer seconds.
        /// </summary>
        private IEnumerator CountdownToPlayable()
        {
            yield return new WaitForSeconds(playbackBuffer);
            canPlay = true;
            StopCoroutine(IE_TimerCoroutine);
        }
        #endregion
    }
}
