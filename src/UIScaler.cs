/*
 * Animates its own transform from zero up to the scale captured in Awake over 0.35 seconds along
 * animCurve, or back down, and deactivates its object once it has shrunk. A new request stops the
 * running one through IE_ScaleCoroutine, so scaling up and scaling down can interrupt each other.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Handles scaling UI windows.
/// </summary>
public class UIScaler : MonoBehaviour
{
	public AnimationCurve animCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	private float t = 0;
	private Vector3 OriginalScale;

	private IEnumerator ie_scaleCoroutine;
	private IEnumerator IE_ScaleCoroutine
	{
		get
		{
			return ie_scaleCoroutine;
		}
		set
		{
			if (ie_scaleCoroutine == null)
			{
				ie_scaleCoroutine = value;
			}
			else
			{
				StopCoroutine(ie_scaleCoroutine);
				ie_scaleCoroutine = null;
				ie_scaleCoroutine = value;
			}
		}
	}

	void Awake()
	{
		OriginalScale = transform.localScale;
	}

	private void OnEnable()
	{

	}

	public void ScaleUIUp()
	{
		IE_ScaleCoroutine = ScaleUp();
		StartCoroutine(IE_ScaleCoroutine);
	}

	public void ScaleUIDown()
	{
		IE_ScaleCoroutine = ScaleDown();
		StartCoroutine(IE_ScaleCoroutine);
	}

	IEnumerator ScaleUp()
	{
		t = 0;
		transform.localScale = Vector3.zero;
		while (t < 1.0f)
		{
			t += Time.deltaTime / 0.35f;
			// Clamping holds t at exactly 1 on the last step, so the curve ends on the full scale.
			t = Mathf.Clamp01(t);
			transform.localScale = Vector3.Lerp(Vector3.zero, OriginalScale, animCurve.Evaluate(t));
			yield return null;
		}
	}

	IEnumerator ScaleDown()
	{
		t = 1.0f;
		transform.localScale = Vector3.one;
		while (t > 0)
		{
			t -= Time.deltaTime / 0.35f;
			t = Mathf.Clamp01(t);
			transform.localScale = Vector3.Lerp(Vector3.zero, OriginalScale, animCurve.Evaluate(t));
			yield return null;
		}

		// Callers must reactivate the object before the next ScaleUIUp, since a coroutine can't
		// start on an inactive object.
		gameObject.SetActive(false);
	}
}
