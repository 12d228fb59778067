/*
 * Runs a step-by-step controls help window. While it is open, it pauses hands, teleport and
 * restarting. ShowControlsWindow starts a coroutine that shows each entry of controlsImages in
 * turn. For each entry it scales the text window up, then waits for any input reported by
 * InputManager, then scales the window down. The input handler and the coroutine share the
 * listenForInput and inputMade flags, so only the first input after each step's scale-up counts.
 * The controlsVisible flag blocks a second sequence until the current one finishes and re-enables
 * the player's systems.
 */
using Core;
using Core.Input;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlsManager : Singleton<ControlsManager>
{
    [SerializeField]
    public float UIAnimSpeed = 0.45f;

    [SerializeField]
    private List<GameObject> controlsImages = new List<GameObject>();

    [SerializeField]
    private GameObject textWindow;

    [SerializeField]
    private Image controlsImage;
    [SerializeField]
    private Sprite oculusGoControlsSprite;

    [SerializeField]
    private Sprite viveControlsSprite;

    [SerializeField]
    private Image interactionImage;
    [SerializeField]
    private Sprite oculusGoInteractionSprite;

    [SerializeField]
    private Sprite viveInteractionSprite;

    [SerializeField]
    private Image teleportImage;
    [SerializeField]
    private Sprite oculusGoTeleportSprite;

    [SerializeField]
    private Sprite viveTeleportSprite;

    private SoundManager soundManager;
    
    private UIScaler uiScaler;

    private bool inputMade;
    private bool listenForInput;

    private bool controlsVisible;

    private IEnumerator ie_controlsCoroutine;
    /// <summary>
    /// Assigning a new coroutine stops the stored one first, if there is one; the first assignment
    /// only stores it.
    /// </summary>
    private IEnumerator IE_ControlsCoroutine
    {
        get { return ie_controlsCoroutine; }
        set
        {
            if (ie_controlsCoroutine == null)
            {
                ie_controlsCoroutine = value;
                return;
            }

            StopCoroutine(ie_controlsCoroutine);
            ie_controlsCoroutine = null;
            ie_controlsCoroutine = value;
        }
    }

    private void OnEnable()
    {
        soundManager = SoundManager.Instance;

        // The Oculus Go sprites are applied only when all three Image references are assigned.
        if (controlsImage != null && interactionImage != null && teleportImage != null)
        {
            controlsImage.sprite = oculusGoControlsSprite;
            interactionImage.sprite = oculusGoInteractionSprite;
            teleportImage.sprite = oculusGoTeleportSprite;
        }

        // The text window needs a UIScaler component, because ControlsSequence calls it on every
        // step.
        uiScaler = textWindow.gameObject.GetComponent<UIScaler>();

        textWindow.SetActive(false);

        foreach (var controlsImage in controlsImages)
        {
            controlsImage.SetActive(false);
        }
        
        inputMade = false;
        listenForInput = false;

        controlsVisible = false;

        // Subscribing after the flags are reset means no stale input can finish a step.
        InputManager.AnyInputMade += InputManager_AnyInputMade;
    }

    private void OnDisable()
    {
        InputManager.AnyInputMade -= InputManager_AnyInputMade;
    }

    private void InputManager_AnyInputMade()
    {
        if (listenForInput)
        {
            // Only the first input per step counts and plays the click; further presses are
            // ignored until the next step resets the flag.
            if (inputMade == false)
            {
                inputMade = true;

                soundManager.PlayTextWindowClickSFX(0.2f); 
            }
        }
    }

    public void ShowControlsWindow()
    {
        // While a sequence is running, further calls do nothing.
        if (controlsVisible == false)
        {
            IE_ControlsCoroutine = ControlsSequence();
            StartCoroutine(IE_ControlsCoroutine);
        }
    }

    private IEnumerator ControlsSequence()
    {
        controlsVisible = true;

        //Turn off input on the player and other systems
        HandManager.Instance.DisableHands();
        TeleportManager.Instance.DisableTeleport();
        RestartDemo.Instance.DisableRestarting();

        // The 0.35 s delay comes before the open sound.
        yield return new WaitForSeconds(0.35f);

        //Play initial window open sound
        soundManager.PlayWindowOpenSFX(0.4f); 

        for (int currText = 0; currText < controlsImages.Count; currText++)
        {
            controlsImages[currText].SetActive(true);
            textWindow.SetActive(true);
            uiScaler.ScaleUIUp();
            

            //Wait for the first part of text first scale
            yield return new WaitForSeconds(UIAnimSpeed + 0.1f);

            listenForInput = true;
            inputMade = false;

            //Wait until input is made
            yield return new WaitUntil(() => inputMade);

            //disable internal input 
            listenForInput = false;
            inputMade = false;

            uiScaler.ScaleUIDown();

            // Only the last step plays the closing sound.
            if (currText == controlsImages.Count - 1)
            {
                //Play window closing sound
                soundManager.PlayWindowCloseSFX(0.4f); 
            }

            // With default settings this wait is 0.7 s, which keeps the image visible until
            // scale-down ends.
            yield return new WaitForSeconds(UIAnimSpeed + 0.25f);

            controlsImages[currText].SetActive(false);
        }

        // These calls restore what the start of ControlsSequence disabled.
        HandManager.Instance.EnableHands();
        TeleportManager.Instance.EnableTeleport();
        RestartDemo.Instance.EnableRestarting();
        textWindow.SetActive(false);

        listenForInput = false;
        controlsVisible = false;
    }
}
