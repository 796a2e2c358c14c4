/*
 * Provides frame-stepped fade coroutines for audio volume and image alpha. The class is static, so
 * a MonoBehaviour must drive these with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class AudioController {
    // fade out audio
    public static IEnumerator FadeOut(AudioSource audioSource, float FadeTime) {
        float startVolume = audioSource.volume;
        while (audioSource.volume > 0f) {
            // Each second the volume drops by startVolume divided by FadeTime, so the fade ends
            // after about FadeTime seconds. If the volume starts at zero, the loop is skipped and
            // the source simply stops.
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
            yield return null;
        }
        audioSource.Stop();
    }

    //fade audio in
    public static IEnumerator FadeIn(AudioSource audioSource, float FadeTime, float maxvol) {
        audioSource.Play();
        audioSource.volume = 0f;
        while (audioSource.volume < maxvol) {
            // The volume rises by 1/FadeTime per second. Reaching maxvol therefore takes
            // maxvol*FadeTime seconds, for example 0.5*2 = 1 s.
            audioSource.volume += Time.deltaTime / FadeTime;
            yield return null;
        }
    }

    public static IEnumerator FadeInPlay(AudioSource audioSource, float FadeTime, float maxvol) {
        audioSource.Play();
        audioSource.volume = 0f;
        while (audioSource.volume < maxvol) {
            audioSource.volume += Time.deltaTime / FadeTime;
            yield return null;
        }
    }

    public static IEnumerator FadeImage(Image image, float FadeTime) {
        Debug.Log("fade");
        float starta = 0.05f;
        Debug.Log(starta);
        while (image.color.a < 1f) {
            // Alpha rises by 0.05/FadeTime per second, so going from 0 to 1 takes 20*FadeTime
            // seconds; Altar's call with 1 takes about 20 s.
            float change = starta * Time.deltaTime / FadeTime;
            image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a + change);
            yield return null;
        }
    }
}
