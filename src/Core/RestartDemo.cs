/*
 * Restarts the demo by reloading the play scene after the chosen restart buttons are held
 * together, showing a bar that fills during the countdown. OnEnable hooks Button01Input and
 * Button02Input to the InputManager press events picked by restartButton01 and restartButton02,
 * and OnDisable removes the same ones, so the button settings must not change while the component
 * is enabled. Each press or release updates a held flag and calls TryRestart, which starts,
 * cancels or leaves the RestartCountdown coroutine. On non-tethered platforms, while controller
 * tracking is reported lost, the A button alone drives restarting through MobileButtonInput.
 * ManualRestart reloads at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Core.Input;

namespace Core{
    public class RestartDemo : Singleton<RestartDemo>{

        /// <summary>
        /// Flag to indicate the demo data wants to skip the intros of the demo when played again.
        /// </summary>
        public bool SkipIntros {get; private set;}

        /// <summary>
        /// Reference to the restart parent GameObject.
        /// </summary>
        [SerializeField] private GameObject restartParent;

        /// <summary>
        /// Reference to the restart scaler object.
        /// </summary>
        [SerializeField] private Transform restartScaler;

        /// <summary>
        /// Restart Button 1
        /// </summary>
        [Tooltip("Restart Button 1")]
        [SerializeField] private Buttons restartButton01 = Buttons.Joystick;
        /// <summary>
        /// Restart Button 2
        /// </summary>
        [Tooltip("Restart Button 2")]
        [SerializeField] private Buttons restartButton02;

        /// <summary>
        /// How long the restart buttons must be held down to force a restart.
        /// </summary>
        [Tooltip("How long the restart buttons must be held down to force a restart.")]
        [SerializeField] private float restartTime = 2.0f;
        
        /// <summary>
        /// Since mobile headsets may not have the combination of buttons needed for a restart, this number
        /// is how long the player must press and hold on the touchpad/button before the countdown begins.
        /// </summary>
        [Tooltip("Since mobile headsets may not have the combination of buttons needed for a restart, this number is how long the player must press and hold on the touchpad/button before the countdown begins.")]
        [SerializeField] private float mobileRestartDelay = 2.0f;

        /// <summary>
        /// If an experience has an introduction script or some kind of intro sequence, you can use this to skip intros for quick re-plays.
        /// </summary>
        [Tooltip("If an experience has an introduction script or some kind of intro sequence, you can use this to skip intros for quick re-plays.")]
        [SerializeField] public bool SkipIntrosOnHardRestart;

        private PlatformManager platformManager;
        private Reticle reticle;
        /// <summary>
        /// Latest pressed state of each restart button; TryRestart treats a button set to None as
        /// always held.
        /// </summary>
        private bool button01IsDown;
        private bool button02IsDown;
        /// <summary>
        /// While false on a non-tethered, non-Quest platform, the countdown first waits
        /// mobileRestartDelay and hides the reticle.
        /// </summary>
        private bool mobileControllerTracking;
        /// <summary>
        /// Set when a countdown starts and cleared when it is cancelled or finishes, so repeated
        /// presses don't start a second countdown.
        /// </summary>
        private bool isRestarting;
        /// <summary>
        /// Bar progress from 0 to 1; the bar's x scale follows it.
        /// </summary>
        private float t;
        /// <summary>
        /// Makes the input handlers ignore presses; set by DisableRestarting and when a countdown
        /// finishes.
        /// </summary>
        private bool temporarilyDisableRestart;
        private Vector3 restartBarNewScale = new Vector3(0.0f, 1.0f, 1.0f);
        private IEnumerator ie_countdownCoroutine;
        /// <summary>
        /// The setter stops any coroutine already stored before keeping the new one, so assigning a
        /// new countdown stops the previous one.
        /// </summary>
        private IEnumerator IE_CountdownCoroutine { get { return ie_countdownCoroutine; } set{ if(ie_countdownCoroutine == null){ ie_countdownCoroutine = value; }else {StopCoroutine(ie_countdownCoroutine); ie_countdownCoroutine = null; ie_countdownCoroutine = value; }} }
        
        /// <summary>
        /// Setup.
        /// </summary>
        private void OnEnable(){
            // The singletons are fetched on each enable; PlatformManager is read below without a
            // null check, so it must exist.
            platformManager = Singleton<PlatformManager>.Instance;
            reticle = Singleton<Reticle>.Instance;
            button01IsDown = false;
            button02IsDown = false;
            isRestarting = false;
            t = 0.0f;
            // The bar stays hidden until a countdown starts.
            restartParent.SetActive(false); 
            restartBarNewScale = new Vector3(0.0f, 1.0f, 1.0f);

            // Touchpad and Joystick both bind joystick presses. Trigger, Grip, Joystick and Menu
            // listen on both hands, while A, B, X and Y each bind one event. None binds nothing.
            switch(restartButton01){
                case Buttons.Trigger:
                InputManager.TriggerRPress += Button01Input;
                    InputManager.TriggerLPress += Button01Input;
                    break;
                case Buttons.Grip:
                InputManager.GripRPress += Button01Input;
                    InputManager.GripLPress += Button01Input;
                    break;
                    case Buttons.Touchpad:
                    InputManager.JoystickRPress += Button01Input;
                    InputManager.JoystickLPress += Button01Input;
                    break;
                case Buttons.Joystick:
                    InputManager.JoystickRPress += Button01Input;
                    InputManager.JoystickLPress += Button01Input;
                    break;
                case Buttons.Menu:
                    InputManager.MenuRPress += Button01Input;
                    InputManager.MenuLPress += Button01Input;
                    break;
                case Buttons.A:
                    InputManager.APress += Button01Input;
                    break;
                case Buttons.B:
                    InputManager.BPress += Button01Input;
                    break;
                case Buttons.X:
                    InputManager.XPress += Button01Input;
                    break;
                case Buttons.Y:
                    InputManager.YPress += Button01Input;
                    break;
                case Buttons.None:
                    break;
            }

            // Same mapping for the second button; if both settings name the same button, one press
            // updates both held flags.
            switch(restartButton02){
                case Buttons.Trigger:
                    InputManager.TriggerRPress += Button02Input;
                    InputManager.TriggerLPress += Button02Input;
                    break;
                case Buttons.Grip:
                    InputManager.GripRPress += Button02Input;
                    InputManager.GripLPress += Button02Input;
                    break;
                    case Buttons.Touchpad:
                    InputManager.JoystickRPress += Button02Input;
                    InputManager.JoystickLPress += Button02Input;
                    break;
                case Buttons.Joystick:
                    InputManager.JoystickRPress += Button02Input;
                    InputManager.JoystickLPress += Button02Input;
                    break;
                case Buttons.Menu:
                    InputManager.MenuRPress += Button02Input;
                    InputManager.MenuLPress += Button02Input;
                    break;
                case Buttons.A:
                    InputManager.APress += Button02Input;
                    break;
                case Buttons.B:
                    InputManager.BPress += Button02Input;
                    break;
                case Buttons.X:
                    InputManager.XPress += Button02Input;
                    break;
                case Buttons.Y:
                    InputManager.YPress += Button02Input;
                    break;
                case Buttons.None:
                    break;
            }

            // Mobile tracking updates are followed only when not tethered; tethered runs keep
            // mobileControllerTracking false.
            if(!platformManager.IsTethered){
                InputManager.MobileControllerTrackingUpdated += InputManager_MobileControllerTrackingUpdated;
            }else{
                mobileControllerTracking = false;
            }
        }

        private void OnDisable(){
            switch(restartButton01){
                case Buttons.Trigger:
                    InputManager.TriggerRPress -= Button01Input;
                    InputManager.TriggerLPress -= Button01Input;
                    break;
                case Buttons.Grip:
                    InputManager.GripRPress -= Button01Input;
                    InputManager.GripLPress -= Button01Input;
                    break;
                case Buttons.Touchpad:
                    InputManager.JoystickRPress -= Button01Input;
                    InputManager.JoystickLPress -= Button01Input;
                    break;
                case Buttons.Joystick:
                    InputManager.JoystickRPress -= Button01Input;
                    InputManager.JoystickLPress -= Button01Input;
                    break;
                case Buttons.Menu:
                    InputManager.MenuRPress -= Button01Input;
                    InputManager.MenuLPress -= Button01Input;
                    break;
                case Buttons.A:
                    InputManager.APress -= Button01Input;
                    break;
                case Buttons.B:
                    InputManager.BPress -= Button01Input;
                    break;
                case Buttons.X:
                    InputManager.XPress -= Button01Input;
                    break;
                case Buttons.Y:
                    InputManager.YPress -= Button01Input;
                    break;
                case Buttons.None:
                    break;
            }
            switch(restartButton02){
                case Buttons.Trigger:
                    InputManager.TriggerRPress -= Button02Input;
                    InputManager.TriggerLPress -= Button02Input;
                    break;
                case Buttons.Grip:
                    InputManager.GripRPress -= Button02Input;
                    InputManager.GripLPress -= Button02Input;
                    break;
                    case Buttons.Touchpad:
                    InputManager.JoystickRPress -= Button02Input;
                    InputManager.JoystickLPress -= Button02Input;
                    break;
                case Buttons.Joystick:
                    InputManager.JoystickRPress -= Button02Input;
                    InputManager.JoystickLPress -= Button02Input;
                    break;
                case Buttons.Menu:
                    InputManager.MenuRPress -= Button02Input;
                    InputManager.MenuLPress -= Button02Input;
                    break;
                case Buttons.A:
                    InputManager.APress -= Button02Input;
                    break;
                case Buttons.B:
                    InputManager.BPress -= Button02Input;
                    break;
                case Buttons.X:
                    InputManager.XPress -= Button02Input;
                    break;
                case Buttons.Y:
                    InputManager.YPress -= Button02Input;
                    break;
                case Buttons.None:
                    break;
            }
            
            // Uses the same condition as the subscription in OnEnable; the A press that lost
            // tracking hooked goes with it.
            if(!platformManager.IsTethered){
                InputManager.MobileControllerTrackingUpdated -= InputManager_MobileControllerTrackingUpdated;
                InputManager.APress -= MobileButtonInput;
            }
        }

        /// <summary>
        /// Hooks MobileButtonInput to the A press when tracking is lost and unhooks it when
        /// tracking returns, so a false followed by true leaves no A-button handler.
        /// </summary>
        private void InputManager_MobileControllerTrackingUpdated(bool TrackedStatus){
            mobileControllerTracking = TrackedStatus;
            if(!mobileControllerTracking){
                InputManager.APress += MobileButtonInput;
            }else{
                InputManager.APress -= MobileButtonInput;
            }
        }
        
        #region Button Binding Command Listeners

        /// <summary>
        /// Listen for button input to determine restart
        /// </summary>
        /// <param name="inputArgs"></param>
        private void Button01Input(InputArgs inputArgs){
            // While restarting is disabled the press is dropped entirely, so the held flag keeps
            // the value that DisableRestarting or EnableRestarting set.
            if(!temporarilyDisableRestart){
                button01IsDown = inputArgs.IsPressed;
                TryRestart();
            }
        }

        private void Button02Input(InputArgs inputArgs){
            if(!temporarilyDisableRestart){
                button02IsDown = inputArgs.IsPressed;
                TryRestart();
            }
        }

        #endregion

        
        /// <summary>
        /// Execute restart on valid input.
        /// </summary>
        private void TryRestart(){
            // A button set to None counts as held, so a single configured button is enough to
            // start the countdown.
            if(restartButton01 == Buttons.None){
                button01IsDown = true;
            }
            if(restartButton02 == Buttons.None){
                button02IsDown = true;
            }

            // Both held: teleport and hands are disabled once and the countdown starts;
            // isRestarting keeps later presses from starting it again.
            if(button01IsDown && button02IsDown){
                if(!isRestarting){
                    if(TeleportManager.Instance != null){
                        Singleton<TeleportManager>.Instance.DisableTeleport();
                    }
                    if(HandManager.Instance != null){
                        Singleton<HandManager>.Instance.DisableHands();
                    }
                    isRestarting = true;
                    IE_CountdownCoroutine = RestartCountdown();
                    StartCoroutine(IE_CountdownCoroutine);
                }
            }else if(!button01IsDown && !button02IsDown){
                // Both released: teleport and hands are enabled only when their managers report
                // TeleportingDisabled or HandsDisabled as false.
                if(TeleportManager.Instance != null && !TeleportManager.Instance.TeleportingDisabled ){
                    Singleton<TeleportManager>.Instance.EnableTeleport();
                }
                if(HandManager.Instance != null && !HandManager.Instance.HandsDisabled){
                    Singleton<HandManager>.Instance.EnableHands();
                }
            }else if(isRestarting){
                // Exactly one button is still held during a countdown, so the countdown is
                // cancelled and hands and teleport are restored without checking their disabled
                // flags, and the reticle too where the countdown hid it.
                isRestarting = false;
                if(HandManager.Instance != null){
                    Singleton<HandManager>.Instance.EnableHands();
                }

                if(TeleportManager.Instance != null){
                    Singleton<TeleportManager>.Instance.EnableTeleport();
                }

                if(IE_CountdownCoroutine != null){
                    // The bar is hidden before the coroutine stops, so it does not stay on screen
                    // at a partial width.
                    restartParent.SetActive(false);
                    StopCoroutine(IE_CountdownCoroutine);
                }
                if(!platformManager.IsTethered && !platformManager.IsQuest && !mobileControllerTracking){
                    reticle.EnableReticle();
                }
            }
        }

        /// <summary>
        /// Execute restart on valid input.
        /// </summary>
        private void MobileButtonInput(InputArgs inputArgs){
            if(!temporarilyDisableRestart){
                // A press starts the countdown, and a release before it ends cancels it and shows
                // the reticle again; this path never touches teleport or hands.
                if(inputArgs.IsPressed){
                    if(!isRestarting){
                        isRestarting = true;
                        IE_CountdownCoroutine = RestartCountdown();
                        StartCoroutine(IE_CountdownCoroutine);
                    }
                }else if(isRestarting){
                    isRestarting = false;
                    if(IE_CountdownCoroutine != null){
                        reticle.EnableReticle();
                        restartParent.SetActive(false);
                        StopCoroutine(IE_CountdownCoroutine);
                    }
            }
        }
        }

        /// <summary>
        /// Force the application to reload, like when an unrecoverable error occurs.
        /// </summary>
        public void ManualRestart(){
            // SkipIntros takes the inspector option here, while a restart by held buttons always
            // clears it.
            SkipIntros = SkipIntrosOnHardRestart;
            SceneManager.LoadScene(Singleton<ApplicationManager>.Instance.SceneToLoadOnPlay);
        }
        
        /// <summary>
        /// Set a flag to indicate the RestartDemo shouldn't evaluate inputs.
        /// </summary>
        public void DisableRestarting(){
            // Clearing both flags means the button states start as released once EnableRestarting
            // runs.
            temporarilyDisableRestart = true;
            button01IsDown = false;
            button02IsDown = false;
            // A countdown already running stops too, since its release would now be dropped.
            if(isRestarting){
                isRestarting = false;
                restartParent.SetActive(false);
                StopCoroutine(IE_CountdownCoroutine);
            }
        }

        /// <summary>
        /// Remove the above flag.
        /// </summary>
        public void EnableRestarting(){
            temporarilyDisableRestart = false;
            button01IsDown = false;
            button02IsDown = false;
        }

        /// <summary>
        /// If the inputs are held down, begin the countdown for restarting.
        /// </summary>
        private IEnumerator RestartCountdown(){
            // Mobile without a tracked controller waits before the bar appears: a 2 s delay, then
            // 0.5 s, then restartTime 2 s makes about 4.5 s of holding, against 2.5 s elsewhere.
            if(!platformManager.IsTethered && !platformManager.IsQuest && !mobileControllerTracking){
                yield return new WaitForSeconds(mobileRestartDelay);
                reticle.DisableReticle();
            }
            t = 0.0f;
            restartScaler.localScale = new Vector3(0.0f, 1.0f, 1.0f);
            restartParent.SetActive(true); 
            // The bar shows empty for half a second before it starts filling.
            yield return new WaitForSeconds(0.5f);
            while(t < 1.0f){
                // t grows by frame time divided by restartTime and reaches 1 after about
                // restartTime seconds; at 60 fps with 2 s it adds about 0.0083 a frame, about 120
                // frames.
                t += Time.deltaTime/restartTime;
                restartBarNewScale = new Vector3(t ,1, 1);
                restartScaler.localScale = restartBarNewScale;
                yield return null;
            }
            

            // State is reset before the reload; temporarilyDisableRestart blocks input until the
            // delayed re-enable below.
            SkipIntros = false;
            button01IsDown = false;
            button02IsDown = false;
            isRestarting = false;
            temporarilyDisableRestart = true;
            if(HandManager.Instance != null){
                Singleton<HandManager>.Instance.EnableHands();
            }
            if(TeleportManager.Instance != null){
                Singleton<TeleportManager>.Instance.EnableTeleport();
            }
            t = 0.0f;
            restartParent.SetActive(false); 
            restartBarNewScale = new Vector3(0.0f, 1.0f, 1.0f);
            if(!platformManager.IsTethered && !platformManager.IsQuest && !mobileControllerTracking){
                reticle.EnableReticle();
            }

            // LoadScene finishes on the next frame, so the coroutine goes on to the wait below.
            SceneManager.LoadScene(Singleton<ApplicationManager>.Instance.SceneToLoadOnPlay);
            yield return new WaitForSeconds(1.0f);
            // Runs only if this object still exists one second after the load, because coroutines
            // stop when their object is destroyed.
            temporarilyDisableRestart = false;
        }
    }
}
