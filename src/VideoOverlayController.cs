/*
 * Shows a text and image overlay when a video starts: both fade in from clear over 0.35 seconds,
 * hold for displayDuration, then fade out over 0.5 seconds. HideVideoOverlay stops the fade and
 * hides both at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that handle display UI when videos are played.
/// </summary>
public class VideoOverlayController : Core.Singleton<VideoOverlayController>
{
	[SerializeField] private GameObject textGameObject;
	[SerializeField] private TextMesh textMesh;
	[SerializeField] private Image image;
	[SerializeField] private float displayDuration = 2.5f;

	private Color imageOrigColor;

	private IEnumerator ie_fadeCoroutine;
	private IEnumerator IE_FadeCoroutine
	{
		get
		{
			return ie_fadeCoroutine;
		}
		set
		{
			if (ie_fadeCoroutine == null)
			{
				ie_fadeCoroutine = value;
			}
			else
			{
				StopCoroutine(ie_fadeCoroutine);
				ie_fadeCoroutine = null;
				ie_fadeCoroutine = value;
			}
		}
	}

	void Awake()
	{
		// The colour is taken here, before ShowVideoOverlay ever clears the image, so the fade has
		// a colour to return to.
		imageOrigColor = image.color;
	}

	void OnEnable()
	{
		textGameObject.SetActive(false);
		image.enabled = false;
	}

	public void HideVideoOverlay()
	{
		// This stops every coroutine on this component, not only the stored fade.
		StopAllCoroutines();
		textGameObject.SetActive(false);
		image.enabled = false;
	}

	public void ShowVideoOverlay()
	{
		textMesh.color = Color.clear;
		image.color = Color.clear;
		textGameObject.SetActive(true);
		image.enabled = true;

		IE_FadeCoroutine = VideoOverlayRoutine();
		StartCoroutine(IE_FadeCoroutine);
	}

	IEnumerator VideoOverlayRoutine()
	{
		float t = 0;
		while (t < 1.0f)
		{
			t += Time.deltaTime / 0.35f;
			textMesh.color = Color.Lerp(Color.clear, Color.white, t);
			image.color = Color.Lerp(Color.clear, imageOrigColor, t);
			yield return null;
		}

		yield return new WaitForSeconds(displayDuration);

		// The fade-out starts from wherever t ended, which may be a little above 1; Color.Lerp
		// clamps, so the colours stay full until t falls below 1.
		while (t > 0f)
		{
			t -= Time.deltaTime / 0.5f;
			textMesh.color = Color.Lerp(Color.clear, Color.white, t);
			image.color = Color.Lerp(Color.clear, imageOrigColor, t);
			yield return null;
		}
	}
}
