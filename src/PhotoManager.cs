/*
 * Plays a video from the app's assets on the skybox in place of the menu environment. When any
 * input or the second controller button arrives, it restores the saved skybox and the menu.
 * LoadVideo fades out and hides the menu, PlayVideo waits for preparation before switching the
 * skybox and fading in over 3 seconds, and photoLoaded gates the return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Photo manager class that loads photos.
/// </summary>
public class PhotoManager : MonoBehaviour
{

	private bool photoLoaded = false;

	public GameObject menuEnv;
	public VideoPlayer videoPlayer;
	public GameObject photoViewer;
	public GameObject photoSphere;
	public Material videoSkybox;
	public AudioSource audioSource;

	public string basePath = "file:///storage/emulated/0/Android/data/gov.garteza.tour/files/Movies/";

	private bool bUpGate = false;

	private Material defaultSkybox;

	public void OnEnable()
	{
		// Captured on enable so that RevealMenu can restore whatever skybox was active before a
		// video.
		defaultSkybox = RenderSettings.skybox;

		Core.Input.InputManager.AnyInputMade += InputManager_AnyInputMade;
	}

	public void OnDisable()
	{
		Core.Input.InputManager.AnyInputMade -= InputManager_AnyInputMade;
	}

	private void InputManager_AnyInputMade()
	{
		if (photoLoaded == true)
			RevealMenu();
	}


	public void Update()
	{
		OVRInput.Update();
		if (OVRInput.Get(OVRInput.Button.Two))
		{
			// bUpGate flips on every frame the button reads as held, and RevealMenu is called only
			// on frames where it flips to true.
			if (bUpGate == true)
			{
				bUpGate = false;
				return;
			}

			if (bUpGate == false)
			{
				bUpGate = true;

				if (photoLoaded == true)
					RevealMenu();
			}

		}
	}

	public void LoadVideo(string videoFilename)
	{
		StartCoroutine(SceneFader.FadeViewOut(0.5f));

		videoPlayer.source = VideoSource.Url;
		videoPlayer.url = "jar:file://" + Application.dataPath + "!/assets/" + videoFilename;
		menuEnv.SetActive(false);
		photoViewer.SetActive(false);

		StartCoroutine(PlayVideo());
	}

	IEnumerator PlayVideo()
	{
		videoPlayer.Prepare();
		while (videoPlayer.isPrepared == false)
		{
			yield return null;
		}

		RenderSettings.skybox = videoSkybox;
		StartCoroutine(SceneFader.FadeViewIn(3.0f));
		videoPlayer.Play();
		photoLoaded = true;
	}

	void RevealMenu()
	{
		StartCoroutine(SceneFader.FadeViewIn(0.5f));

		RenderSettings.skybox = defaultSkybox;
		videoPlayer.Stop();
		menuEnv.SetActive(true);
		photoViewer.SetActive(false);
		photoLoaded = false;
	}
}
