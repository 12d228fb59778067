/*
 * Plays a 360 video on the skybox. LoadVideoSequence fades out, disables hands and teleport,
 * prepares the video, turns the skybox toward the camera's yaw, hides the listed objects and plays
 * the video with the overlay. The video unloads when playback ends or when any input arrives while
 * mediaLoaded is set; UnloadVideoSequence fades and restores the saved skybox, the objects, the
 * hands and teleport. Both sequences share IE_VideoCoroutine, so unloading stops the load sequence
 * along with its own end-of-playback unload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Handles loading videos and prepping the skybox for video playback.
/// </summary>
public class VideoManager : Core.Singleton<VideoManager>
{
	[SerializeField] private List<GameObject> ObjectsToHideOnMediaLoad = new List<GameObject>();

	public VideoPlayer VideoPlayer;
	public Material VideoSkybox;

	private bool mediaLoaded = false;
	private Material defaultSkybox;
	
	private IEnumerator ie_videoCoroutine;
	private IEnumerator IE_VideoCoroutine
	{
		get
		{
			return ie_videoCoroutine;
		}
		set
		{
			if (ie_videoCoroutine == null)
			{
				ie_videoCoroutine = value;
			}
			else
			{
				StopCoroutine(ie_videoCoroutine);
				ie_videoCoroutine = null;
				ie_videoCoroutine = value;
			}
		}
	}

	public void OnEnable()
	{
		defaultSkybox = RenderSettings.skybox;

		Core.Input.InputManager.AnyInputMade += InputManager_AnyInputMade;
	}

	public void OnDisable()
	{
		Core.Input.InputManager.AnyInputMade -= InputManager_AnyInputMade;
	}

	private void InputManager_AnyInputMade()
	{
		// mediaLoaded stays true until the unload sequence finishes 0.5 seconds later, so input
		// during that time restarts the unload.
		if (mediaLoaded)
		{
			UnloadVideo();
			Core.Singleton<VideoOverlayController>.Instance.HideVideoOverlay();
		}
	}

	public void LoadVideo(string videoFilename)
	{
		VideoPlayer.source = VideoSource.Url;
		VideoPlayer.url = "jar:file://" + Application.dataPath + "!/assets/" + videoFilename;

		IE_VideoCoroutine = LoadVideoSequence();
		StartCoroutine(IE_VideoCoroutine);
	}

	private IEnumerator LoadVideoSequence()
	{
		//preload video
		StartCoroutine(SceneFader.FadeViewOut(0.5f));
		Core.Singleton<Core.HandManager>.Instance.DisableHands();
		Core.Singleton<Core.TeleportManager>.Instance.DisableTeleport();

		VideoPlayer.Prepare();

		// The fixed 0.5 second wait lets the 0.5 second fade-out finish even when preparation is
		// quick.
		yield return new WaitForSeconds(0.5f);

		while (VideoPlayer.isPrepared == false)
			yield return null;

		//Rotate skybox so videos are always forward facing
		float yRotation = Core.Singleton<Core.Player>.Instance.CameraTransform.eulerAngles.y;
		ToggleObjectsToHide(false);

		// Some resulting _Rotation values: a camera yaw of 30 gives 60, a yaw of 90 gives 0, and a
		// yaw of 180 gives 360 - 90 = 270.
		if (yRotation < 0)
		{
			VideoSkybox.SetInt("_Rotation", 90 + Mathf.Abs((int)yRotation));
		}
		else if (yRotation >= 0 && yRotation <= 90)
		{
			VideoSkybox.SetInt("_Rotation", 90 - ((int)yRotation));
		}
		else if (yRotation > 90)
		{
			VideoSkybox.SetInt("_Rotation", 360 - ((int)yRotation - 90));
		}

		RenderSettings.skybox = VideoSkybox;
		StartCoroutine(SceneFader.FadeViewIn(1.0f));
		Core.Singleton<VideoOverlayController>.Instance.ShowVideoOverlay();
		VideoPlayer.Play();

		mediaLoaded = true;

		// Waiting for isPlaying first keeps the next loop from ending before playback has begun.
		yield return new WaitUntil(() => VideoPlayer.isPlaying);

		while (VideoPlayer.isPlaying)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);
		UnloadVideo();
	}

	private void UnloadVideo()
	{
		IE_VideoCoroutine = UnloadVideoSequence();
		StartCoroutine(IE_VideoCoroutine);
	}

	private IEnumerator UnloadVideoSequence()
	{
		StartCoroutine(SceneFader.FadeViewOut(0.5f));

		yield return new WaitForSeconds(0.5f);

		RenderSettings.skybox = defaultSkybox;
		VideoPlayer.Stop();
		ToggleObjectsToHide(true);
		StartCoroutine(SceneFader.FadeViewIn(0.5f));
		mediaLoaded = false;
		Core.Singleton<Core.HandManager>.Instance.EnableHands();
		Core.Singleton<Core.TeleportManager>.Instance.EnableTeleport();

	}

	/// <summary>
	/// Called with false while a video plays and with true after it has been unloaded.
	/// </summary>
	private void ToggleObjectsToHide(bool visible)
	{
		foreach (GameObject showObject in ObjectsToHideOnMediaLoad)
			showObject.SetActive(visible);
	}
}
