/*
 * Coroutines that lerp the player's fade image between clear and black over FadeTime seconds;
 * callers start them with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Static scene faderclass.
/// </summary>
public static class SceneFader
{
	public static IEnumerator FadeViewOut(float FadeTime)
	{
		float t = 0;
		// The loop ends once t passes 1, and since Color.Lerp clamps t, the last frame sets
		// exactly the end colour.
		while (t <= 1.0f)
		{
			t += Time.deltaTime / FadeTime;
			Core.Singleton<Core.Player>.Instance.FadeImage.color = Color.Lerp(Color.clear, Color.black, t);
			yield return null;
		}
	}

	public static IEnumerator FadeViewIn(float FadeTime)
	{
		float t = 0.0f;
		while (t <= 1.0f)
		{
			t += Time.deltaTime / FadeTime;
			Core.Singleton<Core.Player>.Instance.FadeImage.color = Color.Lerp(Color.black, Color.clear, t);
			yield return null;
		}
	}
}
