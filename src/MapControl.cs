/*
 * Places the map at the player's feet, facing where the camera looks on the ground plane, then
 * grows it from zero to its original scale along animCurve. When FollowPlayer is set, Update turns
 * the map toward the camera's flattened forward direction once the two differ by 30 degrees or
 * more.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the intro map.
/// </summary>
public class MapControl : MonoBehaviour {
	public float SmoothAmount = 1.0f;
	public float AnimDuration = 0.5f;
	public bool FollowPlayer = false;
	public AnimationCurve animCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

	[SerializeField] private Transform mapTransform;

	private Vector3 originalMapScale;
	/// <summary>
	/// Scaling a direction by (1, 0, 1) drops its vertical part, so the map only turns about the
	/// vertical axis.
	/// </summary>
	private Vector3 yZero = new Vector3(1.0f, 0, 1.0f);
	private Core.Player player;
	private float mapToPlayerAngle = 100.0f;
	private Vector3 plyrFwdZero = Vector3.zero;
	private Vector3 rotVel;
	private Vector3 posVel;

	private IEnumerator ie_mapCoroutine;
	private IEnumerator IE_MapCoroutine
	{
		get
		{
			return ie_mapCoroutine;
		}
		set
		{
			if (ie_mapCoroutine == null)
			{
				ie_mapCoroutine = value;
			}
			else
			{
				StopCoroutine(ie_mapCoroutine);
				ie_mapCoroutine = null;
				ie_mapCoroutine = value;
			}
		}
	}

	void Awake()
	{
		originalMapScale = mapTransform.localScale;
	}

	private void OnEnable()
	{
		player = Core.Singleton<Core.Player>.Instance;
		mapToPlayerAngle = 100.0f;
	}


	public void HideMap()
	{
		mapTransform.gameObject.SetActive(false);
	}

	public void ShowMap()
	{
		mapTransform.localScale = Vector3.zero;
		mapTransform.gameObject.SetActive(true);

		plyrFwdZero = Vector3.Scale(player.CameraTransform.forward, yZero);
		transform.forward = plyrFwdZero;
		transform.position = player.CameraFeet;

		IE_MapCoroutine = ScaleMap();
		StartCoroutine(IE_MapCoroutine);
	}

	private IEnumerator ScaleMap()
	{
		// A captured scale of zero would leave the map invisible after the animation, so
		// Vector3.one is used instead.
		if(originalMapScale == Vector3.zero)
		{ 
			originalMapScale = Vector3.one;
		}

		float t = 0;
		while (t < 1.0f)
		{
			t += Time.deltaTime / AnimDuration;
			mapTransform.localScale = Vector3.Lerp(Vector3.zero, originalMapScale, animCurve.Evaluate(t));
			yield return null;
		}
	}

	private void Update()
	{
		if (FollowPlayer == true)
		{
			plyrFwdZero = Vector3.Scale(player.CameraTransform.forward, yZero);
			mapToPlayerAngle = Vector3.Angle(transform.forward, plyrFwdZero);

			// The angle is remapped with bounds 30–50 and 4–2 and used as the SmoothDamp time, so
			// larger angles get a smaller time and a faster turn.
			SmoothAmount = Core.Util.GARTEZA_Util.RemapRangeClamped(mapToPlayerAngle, 30.0f, 50.0f, 4.0f, 2.0f);

			if (mapToPlayerAngle >= 30.0f)
			{
				transform.forward = Vector3.SmoothDamp(transform.forward, plyrFwdZero, ref rotVel, SmoothAmount);
			}
			else
			{
				// Resetting the velocity keeps leftover speed from carrying into the next turn.
				rotVel = Vector3.zero;
			}
		}
	}
}
