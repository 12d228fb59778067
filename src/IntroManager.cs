/*
 * Runs the opening sequence when this object is enabled. After a short pause it plays the intro
 * audio and logo, then shows each intro panel in a scaling text window until any input is made,
 * and finally shows the map and disables itself. Input comes through the InputManager event and
 * becomes a one-shot flag that the coroutine waits on. When skipping is chosen, by the inspector
 * flag or by the restart singleton's SkipIntros, the map is shown at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the intro sequence.
/// </summary>
public class IntroManager : Core.Singleton<IntroManager>
{
	[SerializeField] public float UIAnimSpeed = 0.45f;
	[SerializeField] private bool skipIntro = false;
	[SerializeField] private SoundManager soundManager;
	[SerializeField] private MapControl map;
	[SerializeField] private LogoControl logo;
	[SerializeField] private GameObject textWindow;
	[SerializeField] private List<GameObject> introTexts = new List<GameObject>();
	[SerializeField] private Image controlsImage;
	[SerializeField] private Sprite oculusGoControlsSprite;
	[SerializeField] private Sprite viveControlsSprite;
	[SerializeField] private Image interactionImage;
	[SerializeField] private Sprite oculusGoInteractionSprite;
	[SerializeField] private Sprite viveInteractionSprite;
	[SerializeField] private Image teleportImage;
	[SerializeField] private Sprite oculusGoTeleportSprite;
	[SerializeField] private Sprite viveTeleportSprite;
	[SerializeField] private AudioSource introAudioSource;

	private UIScaler uiScaler;

	/// <summary>
	/// Writing IE_IntroCoroutine stops any coroutine it already holds before storing the new one,
	/// so only one intro sequence runs at a time.
	/// </summary>
	private IEnumerator ie_introCoroutine;
	private IEnumerator IE_IntroCoroutine
	{
		get
		{
			return ie_introCoroutine;
		}
		set
		{
			if (ie_introCoroutine == null)
			{
				ie_introCoroutine = value;
			}
			else
			{
				StopCoroutine(ie_introCoroutine);
				ie_introCoroutine = null;
				ie_introCoroutine = value;
			}
		}
	}

	/// <summary>
	/// inputMade is raised only while listenForInput is true, so presses made during a window's
	/// scale-up or scale-down do not advance the panels.
	/// </summary>
	private bool inputMade;
	private bool listenForInput;

	private void OnEnable()
	{
		if (Core.Singleton<Core.PlatformManager>.Instance != null)
		{
			Core.Singleton<Core.PlatformManager>.Instance.SetResolutionScale(1.4f);
		}

		if (controlsImage != null && interactionImage != null && teleportImage != null)
		{
			controlsImage.sprite = oculusGoControlsSprite;
			interactionImage.sprite = oculusGoInteractionSprite;
			teleportImage.sprite = oculusGoTeleportSprite;
		}

		uiScaler = textWindow.gameObject.GetComponent<UIScaler>();

		textWindow.SetActive(false);

		foreach(GameObject showGameObject in introTexts)
			showGameObject.SetActive(false);

		inputMade = false;
		listenForInput = false;

		// Unsubscribed in OnDisable, which also fires when this object turns itself off below, so
		// a skipped intro stops listening right away.
		Core.Input.InputManager.AnyInputMade += InputManager_AnyInputMade;

		logo.HideLogo();
		map.HideMap();

		if (skipIntro == false)
		{
			if (Core.Singleton<Core.RestartDemo>.Instance.SkipIntros)
			{
				map.ShowMap();
				gameObject.SetActive(false);
				return;
			}

			IE_IntroCoroutine = Intro();
			StartCoroutine(IE_IntroCoroutine);
		}
		else
		{
			map.ShowMap();
			gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		Core.Input.InputManager.AnyInputMade -= InputManager_AnyInputMade;
	}

	private void InputManager_AnyInputMade()
	{
		// Because of the inputMade check, only the first press on each panel plays the click
		// sound.
		if (listenForInput == true && inputMade == false)
		{
			inputMade = true;
			soundManager.PlayTextWindowClickSFX(0.2f);
		}
	}

	private IEnumerator Intro()
	{
		yield return new WaitForSeconds(0.5f);

		introAudioSource.PlayDelayed(0.15f);
		logo.ShowLogo();
		// With the default logo values this waits 1 + 2 + 1.5 + 0.3 = 4.8 seconds, so the window
		// opens only after the logo has faded.
		yield return new WaitForSeconds(logo.FadeInLength + logo.DisplayLength + logo.FadeOutLength + 0.3f);
		soundManager.PlayWindowOpenSFX(0.4f);

		for (int currText = 0; currText < introTexts.Count; currText++)
		{
			introTexts[currText].SetActive(true);
			// The window must be active before ScaleUIUp, since UIScaler starts a coroutine on it
			// and deactivates it after every scale-down.
			textWindow.SetActive(true);
			uiScaler.ScaleUIUp();

			// With UIAnimSpeed at 0.45, input is ignored for the first 0.55 seconds of each panel.
			yield return new WaitForSeconds(UIAnimSpeed + 0.1f);

			listenForInput = true;
			inputMade = false;

			yield return new WaitUntil(() => inputMade);

			listenForInput = false;
			inputMade = false;

			uiScaler.ScaleUIDown();

			if (currText == introTexts.Count - 1)
			{
				soundManager.PlayWindowCloseSFX(0.4f);
			}

			// By default this is 0.7 seconds, longer than UIScaler's 0.35 second scale-down, so
			// the panel is hidden only after the window has shrunk.
			yield return new WaitForSeconds(UIAnimSpeed + 0.25f);

			introTexts[currText].SetActive(false);
		}

		yield return new WaitForSeconds(0.25f);
		map.ShowMap();

		yield return new WaitForSeconds(0.5f);
		gameObject.SetActive(false);
	}
}
