/*
 * Fades the logo material from EmptyColor to FullColor, holds it, then fades it back; IntroManager
 * adds the three lengths together to know when the logo has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Showes and hides the intro logo.
/// </summary>
public class LogoControl : MonoBehaviour {
	public float FadeInLength = 1f;
	public float DisplayLength = 2f;
	public float FadeOutLength = 1.5f;
	
	public GameObject Logos;
	public Material LogoMat;

	public Color FullColor;
	public Color EmptyColor;

	public void ShowLogo()
	{
		Logos.SetActive(true);
		StartCoroutine(LogoCoroutine());
	}

	public void HideLogo()
	{
		Logos.SetActive(false);
	}

	/// <summary>
	/// The colour change is made on the referenced material itself, so it is set back to FullColor
	/// whenever this component is disabled or destroyed.
	/// </summary>
	void OnDisable() {
		LogoMat.color = FullColor;           
	}

	void OnDestroy()
	{
		LogoMat.color = FullColor;
	}

	IEnumerator LogoCoroutine()
	{
		float t = 0;
		while (t < 1.0f)
		{
			t += Time.deltaTime / FadeInLength;
			LogoMat.color = Color.Lerp(EmptyColor, FullColor, t);
			yield return null;
		}

		yield return new WaitForSeconds(DisplayLength);

		t = 0;
		while (t < 1.0f)
		{
			t += Time.deltaTime / FadeOutLength;
			LogoMat.color = Color.Lerp(FullColor, EmptyColor, t);
			yield return null;
		}
	}
}
