/*
 * Moves between scenes by fading to black, loading the named scene asynchronously and fading back
 * in once the sceneLoaded event confirms it; a restart fades out, hands off to the RestartDemo
 * singleton and fades back in. Both flows share IE_SceneCoroutine, so starting one stops the
 * other. The isChangingScenes and isRestarting flags drop requests made while one is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles changing scenes.
/// </summary>
public class SceneChanger : Core.Singleton<SceneChanger>
{
	public float FadeDuration = 0.5f;

	public Color DefaultPinColor;
	public Color ActivePinColor;

	[SerializeField] private Core.PlatformManager platformManager;
	private bool isChangingScenes = false;
	private bool isRestarting = false;
	private string sceneNameToLoad;
	private bool sceneLoaded = false;

	private IEnumerator ie_sceneCoroutine;
	private IEnumerator IE_SceneCoroutine
	{
		get
		{
			return ie_sceneCoroutine;
		}
		set
		{
			if (ie_sceneCoroutine == null)
			{
				ie_sceneCoroutine = value;
			}
			else
			{
				StopCoroutine(ie_sceneCoroutine);
				ie_sceneCoroutine = null;
				ie_sceneCoroutine = value;
			}
		}
	}

	private void OnEnable()
	{
		// Kept across loads so that the change coroutine survives the scene it started in.
		DontDestroyOnLoad(transform);
		SceneManager.sceneLoaded += SceneManager_sceneLoaded;
	}

	private void OnDisable()
	{
		SceneManager.sceneLoaded -= SceneManager_sceneLoaded;
	}

	public void ChangeScenes(string sceneName)
	{
		if (sceneName == SceneManager.GetActiveScene().name)
			return;

		if (isRestarting == false && isChangingScenes == false)
		{
			sceneNameToLoad = sceneName;
			IE_SceneCoroutine = ChangeSceneRoutine();
			StartCoroutine(IE_SceneCoroutine);
		}
	}

	public void RestartExperience()
	{
		// Only isRestarting is checked, so a restart replaces a scene change that is in progress.
		if (isRestarting == false)
		{
			IE_SceneCoroutine = RestartRoutine();
			StartCoroutine(IE_SceneCoroutine);
		}
	}

	private IEnumerator RestartRoutine()
	{
		isRestarting = true;

		yield return new WaitForSeconds(0.35f);

		StartCoroutine(SceneFader.FadeViewOut(FadeDuration));

		yield return new WaitForSeconds(FadeDuration + 0.15f);


		if(Core.Singleton<Core.RestartDemo>.Instance)
		{ 
			isRestarting = false;
			isChangingScenes = false;
			Core.Singleton<Core.RestartDemo>.Instance.ManualRestart();
			StartCoroutine(SceneFader.FadeViewIn(FadeDuration));
		}
	}

	private IEnumerator ChangeSceneRoutine()
	{
		isChangingScenes = true;
		sceneLoaded = false;

		yield return new WaitForSeconds(0.4f);

		StartCoroutine(SceneFader.FadeViewOut(FadeDuration));

		// With FadeDuration at 0.5 this waits 0.65 seconds, past the end of the fade-out, before
		// loading.
		yield return new WaitForSeconds(FadeDuration + 0.15f);

		SceneManager.LoadSceneAsync(sceneNameToLoad);

		// sceneLoaded is reset at the start of the routine and set only by the load event for
		// sceneNameToLoad.
		yield return new WaitUntil(() => sceneLoaded);

		//Modify resolution scale for new scene
		if (platformManager)
		{
			// Scenes not listed here keep their current resolution scale.
			switch (sceneNameToLoad)
			{
				case "MainScene":
					platformManager.SetResolutionScale(1.2f);
					break;
				case "SequimScene":
					platformManager.SetResolutionScale(1.2f);
					break;

			}
		}

		StartCoroutine(SceneFader.FadeViewIn(FadeDuration));

		isChangingScenes = false;
	}

	private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
	{
		if (arg0.name == sceneNameToLoad)
		{
			// Forcing the fade image to black hides the new scene until FadeViewIn runs.
			Core.Singleton<Core.Player>.Instance.FadeImage.color = Color.black;
			sceneLoaded = true;
		}
	}


}
