/*
 * Static coroutines, run by a MonoBehaviour, that fade an AudioSource out to a pause or in from
 * silence. FadeOut ends by restoring the original volume. That way a later UnPause plays at the
 * old level, unless FadeIn is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AudioFader
{
    public static IEnumerator FadeOut(AudioSource audioSource, float FadeTime)
    {
        float startVolume = audioSource.volume;

        while (audioSource.volume > 0)
        {
            // Each frame removes a share of the starting volume, so the fade lasts about FadeTime
            // seconds.
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }

        audioSource.Pause();
        audioSource.volume = startVolume;
    }

    public static IEnumerator FadeIn(AudioSource audioSource, float FadeTime)
    {
        float fadeRate = 0.2f;

        audioSource.volume = 0;
        audioSource.UnPause();

        while (audioSource.volume < 1.0f)
        {
            // The rate is 0.2 per FadeTime, so reaching 1 takes about five times FadeTime, e.g.
            // ten seconds for FadeTime 2.
            audioSource.volume += fadeRate * Time.deltaTime / FadeTime;

            yield return null;
        }

        audioSource.volume = 1;
    }
}
