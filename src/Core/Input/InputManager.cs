/*
 * Polls one XInput gamepad and the OVRInput controllers once per frame and turns their state
 * changes into static C# events that the rest of the application subscribes to. Update first runs
 * the gamepad section, but only when gamepad input is allowed on a tethered platform or the
 * platform is not VR. That section picks a connected pad, compares the previous and current
 * GamePadState to find press and release edges, and raises one event per edge, rerouting the
 * configured interaction button to GamepadInteractionPress when not in VR. It then refreshes
 * OVRInput, reports changes of the active controller and of tracked-remote connection, and polls
 * either the touchpad or the tracked remotes depending on whether a remote is tracking. A press
 * and its release go through the same event, told apart by InputArgs.IsPressed, and only presses
 * raise AnyInputMade.
 */
using UnityEngine;
using UnityEngine.XR;
using XInputDotNetPure;

namespace Core.Input
{
    /// <summary>
    /// Input manager singleton for registering input events across devices/platforms
    /// </summary>
    public class InputManager : Singleton<InputManager>
    {

        /// <summary>
        /// Ray Distance for controller pointers. Objects beyond this distance will not register a hit when pointed at.
        /// </summary>
        [Tooltip("Ray Distance for controller pointers. Objects beyond this distance will not register a hit when pointed at.")]
        [SerializeField]
        private float controllerRayDistance = 20f;

        /// <summary>
        /// Set to true to allow inputs from a gamepad. Automatically true when platform is set to 'Desktop'.
        /// </summary>
        [Tooltip("Set to true to allow inputs from a gamepad. Automatically true when platform is set to 'Desktop'.")]
        [SerializeField]
        bool AllowGamepadInputs;

        /// <summary>
        /// The default button to press for Interacting with Objects
        /// </summary>
        [Tooltip("The default button to press for Interacting with Objects")]
        [SerializeField]
        Buttons defaultInteractionButton;

        /// <summary>
        /// The hand(s) used for Interacting with Objects
        /// </summary>
        [Tooltip("The hand(s) used for Interacting with Objects")]
        [SerializeField]
        Handedness defaultInteractionHand;

        /// <summary>
        /// Unselected layers will be ignored by controller point-at, selected layers will react to controller point-at.
        /// </summary>
        [Tooltip("Unselected layers will be ignored by controller point-at, selected layers will react to controller point-at.")]
        [SerializeField]
        public LayerMask InteractionLayerMask;

        /// <summary>
        /// Default button to press for interacting with objects on a gamepad.
        /// </summary>
        [Header("Gamepad Inputs")]
        [Tooltip("Default button to press for interacting with objects on a gamepad.")]
        [SerializeField]
        GamepadButtons defaultGamepadInteractionButton;

        #region Floats

        public float TriggerRAxis { get; private set; }
        public float TriggerLAxis { get; private set; }
        public float GripRAxis { get; private set; }
        public float GripLAxis { get; private set; }

        // 2d Axis
        public Vector2 JoystickRAxis { get; private set; }
        public Vector2 JoystickLAxis { get; private set; }

        // Gamepad Axes
        public float GPTriggerRAxis { get; private set; }
        /// <summary>
        /// Refreshed only inside the gamepad section of Update, after a pad has been found. When
        /// that section is skipped, as on VR without the tethered gamepad override, these hold
        /// their last written values, which are zero until the first write.
        /// </summary>
        public float GPTriggerLAxis { get; private set; }
        public Vector2 GPJoystickRAxis { get; private set; }
        public Vector2 GPJoystickLAxis { get; private set; }

        #endregion

        #region Tracking Status

        /// <summary>
        /// Holds what OVRInput.GetActiveController returned on the latest frame; it is compared
        /// with previousActiveMobileController so that ActiveControllerChanged fires only on the
        /// frame the value differs.
        /// </summary>
        public OVRInput.Controller ActiveMobileController { get; private set; }
        OVRInput.Controller previousActiveMobileController;

        /// <summary>
        /// True from the frame a tracked remote is seen connected until the first frame neither
        /// remote is. Update uses it both to raise MobileControllerTrackingUpdated on each flip and
        /// to choose between the touchpad section and the tracked-remote section.
        /// </summary>
        public bool MobileControllerIsTracking { get; private set; }
        /// <summary>
        /// Set only on the not-tracking to tracking transition and never cleared, so after a
        /// disconnect it still names the last remote. If the connection moves from the right remote
        /// to the left with no frame in which neither is connected, it keeps reading
        /// RTrackedRemote.
        /// </summary>
        public OVRInput.Controller ConnectedGearVRController { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// The default button to press for Interacting with Objects
        /// </summary>
        public Buttons DefaultGrabButton {
            get {
                return defaultInteractionButton;
            }
        }

        /// <summary>
        /// The hand(s) to use for Interacting with Objects
        /// </summary>
        public Handedness DefaultGrabHand {
            get {
                return defaultInteractionHand;
            }
        }

        public float ControllerRayDistance {
            get {
                return controllerRayDistance;
            }
        }

        public GamepadButtons DefaultGamepadInteractionButton {
            get {
                return defaultGamepadInteractionButton;
            }
        }

        public int ViveLeftDeviceIndex {
            get {
                return viveLeftDeviceIndex;
            }
        }

        public int ViveRightDeviceIndex {
            get {
                return viveRightDeviceIndex;
            }
        }

        #endregion

        private int viveLeftDeviceIndex = -1;
        private int viveRightDeviceIndex = -1;

        /// <summary>
        /// Stays false until the scan in Update finds a connected pad, and nothing sets it back.
        /// Once a pad has been found, the gamepad events keep being evaluated against whatever
        /// state GetState returns for GamepadIndex, even after that pad disconnects.
        /// </summary>
        private bool gamepadIndexSet = false;
        /// <summary>
        /// Scratch vectors filled one component at a time from the XInput thumbstick readings, then
        /// assigned to GPJoystickLAxis and GPJoystickRAxis.
        /// </summary>
        private Vector2 gamepadJoystickLeft = Vector2.zero;
        private Vector2 gamepadJoystickRight = Vector2.zero;

        /// <summary>
        /// The GamePadState. Used for gamepad inputs.
        /// </summary>
        private GamePadState gpState;

        /// <summary>
        /// The previous GamePadState. Used for gamepad inputs.
        /// </summary>
        private GamePadState gpPrevState;

        /// <summary>
        /// The Gamepad Index. Used to control which gamepad we are receiving inputs from.
        /// </summary>
        public PlayerIndex GamepadIndex { get; private set; }

        /// <summary>
        /// Bool flags to determine if the left trigger is down. Used for gamepad trigger inputs.
        /// </summary>
        private bool gpTriggerLDown;

        /// <summary>
        /// Bool flags to determine if the right trigger is down. Used for gamepad trigger inputs.
        /// </summary>
        private bool gpTriggerRDown;

        /// <summary>
        /// Assigned in Start; Update reads IsTethered and IsVR from it every frame, so Update
        /// depends on Start having run first.
        /// </summary>
        private PlatformManager platformManager;

        /// <summary>
        /// Shared by every gamepad event and by the untracked touchpad events. Each raise first
        /// sets both IsPressed and InputSource, so values left by a different button never reach a
        /// handler.
        /// </summary>
        private InputArgs inputArgs;
        /// <summary>
        /// Per-input args for the tracked-remote section. Besides carrying the event data, the
        /// IsPressed of each of these fields is the latch that remembers whether that input was
        /// down on the previous frame, because that section polls held state with OVRInput.Get
        /// rather than edge queries.
        /// </summary>
        private InputArgs R_trigInputArgs;
        private InputArgs R_gripInputArgs;
        private InputArgs R_menuInputArgs;
        private InputArgs R_joyInputArgs;
        private InputArgs R_backInputArgs;
        private InputArgs R_joyTouchInputArgs;
        private InputArgs L_trigInputArgs;
        private InputArgs L_gripInputArgs;
        private InputArgs L_menuInputArgs;
        private InputArgs L_joyInputArgs;
        private InputArgs L_backInputArgs;
        private InputArgs L_joyTouchInputArgs;
        private InputArgs A_InputArgs;
        private InputArgs B_InputArgs;
        private InputArgs X_InputArgs;
        private InputArgs Y_InputArgs;

        #region Delegates
        //Vive Events
        public delegate void PressEvent(InputArgs InputArgs);
        /// <summary>
        /// Every event starts with an empty delegate, so it can be invoked without a null check
        /// even when nothing has subscribed. The events are static, so handlers subscribe on the
        /// type and stay registered until removed; each PressEvent is raised for both press and
        /// release.
        /// </summary>
        public static event PressEvent TriggerRPress = delegate { };
        public static event PressEvent TriggerLPress = delegate { };

        /// <summary>
        /// The gamepad Start button raises MenuPress and then MenuRPress, for the press and for the
        /// release alike.
        /// </summary>
        public static event PressEvent MenuRPress = delegate { };
        public static event PressEvent MenuLPress = delegate { };
        public static event PressEvent MenuPress = delegate { };

        public static event PressEvent GripRPress = delegate { };
        public static event PressEvent GripLPress = delegate { };

        public static event PressEvent JoystickRPress = delegate { };
        public static event PressEvent JoystickLPress = delegate { };

        /// <summary>
        /// A and B are raised by the gamepad face buttons and by the touchpad while no remote is
        /// tracking; B is also raised by either tracked remote's Back button. Handlers tell these
        /// apart by InputSource, which is Gamepad or VR.
        /// </summary>
        public static event PressEvent APress = delegate { };
        public static event PressEvent BPress = delegate { };
        public static event PressEvent XPress = delegate { };
        public static event PressEvent YPress = delegate { };

        // Gamepad Events
        public static event PressEvent DpadUpPress = delegate { };
        public static event PressEvent DpadDownPress = delegate { };
        public static event PressEvent DpadLeftPress = delegate { };
        public static event PressEvent DpadRightPress = delegate { };

        public static event PressEvent ShoulderRPress = delegate { };
        public static event PressEvent ShoulderLPress = delegate { };

        /// <summary>
        /// Raised instead of a button's own event when that button equals
        /// DefaultGamepadInteractionButton and the platform is not VR. It carries both the press
        /// and the release, with IsPressed set accordingly.
        /// </summary>
        public static event PressEvent GamepadInteractionPress = delegate { };

        /// <summary>
        /// Touch events report a finger arriving on (IsPressed true) and leaving (false) a tracked
        /// remote's touchpad; neither transition raises AnyInputMade.
        /// </summary>
        public delegate void TouchEvent(InputArgs InputArgs);
        public static event TouchEvent JoystickRTouch = delegate { };
        public static event TouchEvent JoystickLTouch = delegate { };

        public delegate void InputEvent();
        /// <summary>
        /// Raised once per new press of a gamepad button or trigger, a touchpad touch or
        /// Button.Two, or a tracked remote's touchpad click or trigger. It is never raised on a
        /// release, on a touch event, or on a remote's Back button.
        /// </summary>
        public static event InputEvent AnyInputMade = delegate { };

        // Tracking Event
        public delegate void TrackingEvent(bool TrackedStatus);
        /// <summary>
        /// Raised with false once from Start, then each time MobileControllerIsTracking flips in
        /// Update.
        /// </summary>
        public static event TrackingEvent MobileControllerTrackingUpdated = delegate { };

        public delegate void ControllerEvent(OVRInput.Controller NewActiveController);

        /// <summary>
        /// Receives the new ActiveMobileController whenever it differs from the value on the
        /// previous frame.
        /// </summary>
        public static event ControllerEvent ActiveControllerChanged = delegate { };

        #endregion

        /// <summary>
        /// Unity runs this before the first Update. It reports the untracked state once so that
        /// existing subscribers start from a known value, and it selects PlayerIndex.One as the
        /// default pad, which the scan in Update may later replace.
        /// </summary>
        void Start()
        {
            // PlatformManager must already have an instance by now. If this were null, every
            // Update would throw on its IsTethered and IsVR checks.
            platformManager = PlatformManager.Instance;
            MobileControllerIsTracking = false;
            // Handlers that subscribe after Start miss this call; they see the tracking state only
            // on its next change.
            MobileControllerTrackingUpdated(MobileControllerIsTracking);

            GamepadIndex = PlayerIndex.One;
        }

        // Update is called once per frame
        void Update()
        {
            //if Gamepad override is enabled and the platform is tethered, or we are on a desktop...
            if ((AllowGamepadInputs && platformManager.IsTethered) || !platformManager.IsVR) {

                // Only set the index once, or if another Gamepad is connected.
                if (!gamepadIndexSet || gpPrevState.IsConnected == false)
                {
                    // Check each gamepad index.
                    for (int i = 0; i < 4; i++)
                    {
                        // All four XInput slots are tested and the loop does not break, so the
                        // highest connected slot wins. With pads in slots 0 and 2, GamepadIndex
                        // ends as PlayerIndex.Three. The scan repeats every frame until a pad is
                        // found. It also repeats whenever gpPrevState shows a disconnected pad;
                        // because gpPrevState is read here before it is refreshed below, it holds
                        // the state read two passes earlier.
                        PlayerIndex testingIndex = (PlayerIndex)i;
                        if (GamePad.GetState(testingIndex).IsConnected)
                        {
                            GamepadIndex = testingIndex;
                            gamepadIndexSet = true;
                        }
                    }

                }

                // Update the Gamepad state
                gpPrevState = gpState;
                // The whole gamepad section runs only when AllowGamepadInputs is set on a tethered
                // platform, or when the platform is not VR, in which case AllowGamepadInputs is
                // ignored. Moving the current state into gpPrevState before reading the new one is
                // what lets the Released-versus-Pressed comparisons below see edges. Swapping
                // these two lines would compare a state with itself, and no button event would
                // ever fire.
                gpState = GamePad.GetState(GamepadIndex);

                // Gamepad Input processing
                if (gamepadIndexSet)
                {
                    // Gamepad Joystick Updates
                    gamepadJoystickLeft.x = gpState.ThumbSticks.Left.X;
                    // Stick values are copied exactly as XInputDotNetPure reports them; this class
                    // applies no dead zone or scaling.
                    gamepadJoystickLeft.y = gpState.ThumbSticks.Left.Y;

                    gamepadJoystickRight.x = gpState.ThumbSticks.Right.X;
                    gamepadJoystickRight.y = gpState.ThumbSticks.Right.Y;

                    GPJoystickLAxis = gamepadJoystickLeft;
                    GPJoystickRAxis = gamepadJoystickRight;

                    // Gamepad Trigger Updates
                    GPTriggerLAxis = gpState.Triggers.Left;
                    GPTriggerRAxis = gpState.Triggers.Right;

                    // Trigger L Events //
                    if (GPTriggerLAxis >= 0.95f)
                    {
                        // Triggers are analog, so a press means the axis has reached 0.95, and
                        // gpTriggerLDown latches it so the event fires once per crossing. For
                        // example, readings of 0.5, 0.97, 0.99 and 0.94 raise a press on the
                        // second frame, nothing on the third and a release on the fourth. Press
                        // and release share one threshold, so a value hovering around 0.95 can
                        // fire repeatedly.
                        if (!gpTriggerLDown)
                        {
                            gpTriggerLDown = true;

                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            // Every gamepad input below follows this routing rule. If the input is
                            // the configured interaction button and the platform is not VR, only
                            // GamepadInteractionPress is raised; otherwise only the input's own
                            // event is. Whenever IsVR is true, the configured button raises its
                            // normal event like any other input.
                            if (DefaultGamepadInteractionButton == GamepadButtons.LeftTrigger
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                TriggerLPress(inputArgs);
                            }

                            // AnyInputMade is raised after the specific event, so its handlers run
                            // after the button's own handlers.
                            AnyInputMade();
                        }
                    }
                    else if (gpTriggerLDown)
                    {
                        // The release takes the same routing as the press, so whichever event
                        // received IsPressed true later receives the matching false. This holds as
                        // long as DefaultGamepadInteractionButton and IsVR did not change between
                        // those two frames.
                        gpTriggerLDown = false;

                        inputArgs.IsPressed = false;
                        inputArgs.InputSource = InputType.Gamepad;

                        if (DefaultGamepadInteractionButton == GamepadButtons.LeftTrigger
                                && !platformManager.IsVR)
                        {
                            GamepadInteractionPress(inputArgs);
                        }
                        else
                        {
                            TriggerLPress(inputArgs);
                        }
                    }

                    // Trigger R Events //
                    if (GPTriggerRAxis >= 0.95f)
                    {
                        // Same latch and 0.95 threshold as the left trigger, using gpTriggerRDown
                        // as the latch and RightTrigger as the interaction match.
                        if (!gpTriggerRDown)
                        {
                            gpTriggerRDown = true;

                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.RightTrigger
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                TriggerRPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    else if (gpTriggerRDown)
                    {
                        gpTriggerRDown = false;

                        inputArgs.IsPressed = false;
                        inputArgs.InputSource = InputType.Gamepad;

                        if (DefaultGamepadInteractionButton == GamepadButtons.RightTrigger
                                && !platformManager.IsVR)
                        {
                            GamepadInteractionPress(inputArgs);
                        }
                        else
                        {
                            TriggerRPress(inputArgs);
                        }
                    }

                    // Gamepad Button Updates
                    // --- Joysticks

                    // Right Joystick Button Events //
                    if (gpPrevState.Buttons.RightStick == ButtonState.Released)
                    {
                        // Digital buttons need no latch. A press is Released in gpPrevState and
                        // Pressed in gpState, and a release is the reverse, so each transition
                        // fires once. The press and release checks are separate ifs, but at most
                        // one of them can match any pair of states.
                        if (gpState.Buttons.RightStick == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.RightJoystick
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                JoystickRPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.RightStick == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.RightStick == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.RightJoystick
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                JoystickRPress(inputArgs);
                            }
                        }
                    }

                    // Left Joystick Button Events //
                    if (gpPrevState.Buttons.LeftStick == ButtonState.Released)
                    {
                        // The left stick click uses the same edge test, with LeftJoystick as the
                        // interaction match and JoystickLPress as its own event.
                        if (gpState.Buttons.LeftStick == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.LeftJoystick
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                JoystickLPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.LeftStick == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.LeftStick == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.LeftJoystick
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                JoystickLPress(inputArgs);
                            }
                        }
                    }


                    // --- D-Pad

                    // DPAD Up Events //
                    if (gpPrevState.DPad.Up == ButtonState.Released)
                    {
                        // Each of the four D-pad directions uses the same Released/Pressed edge
                        // test on gpState.DPad, with its own event and its own PadUp, PadDown,
                        // PadLeft or PadRight interaction match.
                        if (gpState.DPad.Up == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.PadUp
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                DpadUpPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.DPad.Up == ButtonState.Pressed)
                    {
                        if (gpState.DPad.Up == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.PadUp
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                DpadUpPress(inputArgs);
                            }
                        }
                    }

                    // DPAD Down Events //
                    if (gpPrevState.DPad.Down == ButtonState.Released)
                    {
                        if (gpState.DPad.Down == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.PadDown
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                DpadDownPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.DPad.Down == ButtonState.Pressed)
                    {
                        if (gpState.DPad.Down == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.PadDown
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                DpadDownPress(inputArgs);
                            }
                        }
                    }

                    // DPAD Left Events //
                    if (gpPrevState.DPad.Left == ButtonState.Released)
                    {
                        if (gpState.DPad.Left == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.PadLeft
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                DpadLeftPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.DPad.Left == ButtonState.Pressed)
                    {
                        if (gpState.DPad.Left == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.PadLeft
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                DpadLeftPress(inputArgs);
                            }
                        }
                    }

                    // DPAD Right Events //
                    if (gpPrevState.DPad.Right == ButtonState.Released)
                    {
                        if (gpState.DPad.Right == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.PadRight
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                DpadRightPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.DPad.Right == ButtonState.Pressed)
                    {
                        if (gpState.DPad.Right == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.PadRight
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                DpadRightPress(inputArgs);
                            }
                        }
                    }

                    // --- Shoulders

                    // Shoulder R Events //
                    if (gpPrevState.Buttons.RightShoulder == ButtonState.Released)
                    {
                        // The shoulder buttons raise ShoulderRPress and ShoulderLPress. In this
                        // class only the gamepad raises these two events.
                        if (gpState.Buttons.RightShoulder == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.RightShoulder
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                ShoulderRPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.RightShoulder == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.RightShoulder == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.RightShoulder
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                ShoulderRPress(inputArgs);
                            }
                        }
                    }

                    // Left Shoulder Events //
                    if (gpPrevState.Buttons.LeftShoulder == ButtonState.Released)
                    {
                        if (gpState.Buttons.LeftShoulder == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.LeftShoulder
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                ShoulderLPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.LeftShoulder == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.LeftShoulder == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.LeftShoulder
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                ShoulderLPress(inputArgs);
                            }
                        }
                    }

                    // --- Special Buttons

                    // Start Events //
                    if (gpPrevState.Buttons.Start == ButtonState.Released)
                    {
                        // The Start button is matched against GamepadButtons.Menu. When it is not
                        // rerouted, both MenuPress and MenuRPress are raised, in that order.
                        if (gpState.Buttons.Start == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.Menu
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                MenuPress(inputArgs);
                                MenuRPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.Start == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.Start == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.Menu
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                MenuPress(inputArgs);
                                MenuRPress(inputArgs);
                            }
                        }
                    }


                    // --- ABXY Buttons

                    // A Button Events //
                    if (gpPrevState.Buttons.A == ButtonState.Released)
                    {
                        // The face buttons raise the same APress to YPress events that the
                        // touchpad and the remotes use. InputSource is Gamepad here and VR there,
                        // which is the only field that separates the sources.
                        if (gpState.Buttons.A == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.A
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                APress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.A == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.A == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.A
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                APress(inputArgs);
                            }
                        }
                    }

                    // B Button Events //
                    if (gpPrevState.Buttons.B == ButtonState.Released)
                    {
                        if (gpState.Buttons.B == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.B
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                BPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.B == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.B == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.B
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                BPress(inputArgs);
                            }
                        }
                    }

                    // X Button Events //
                    if (gpPrevState.Buttons.X == ButtonState.Released)
                    {
                        if (gpState.Buttons.X == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.X
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                XPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.X == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.X == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.X
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                XPress(inputArgs);
                            }
                        }
                    }

                    // Y Button Events //
                    if (gpPrevState.Buttons.Y == ButtonState.Released)
                    {
                        if (gpState.Buttons.Y == ButtonState.Pressed)
                        {
                            inputArgs.IsPressed = true;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.Y
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                YPress(inputArgs);
                            }

                            AnyInputMade();
                        }
                    }
                    if (gpPrevState.Buttons.Y == ButtonState.Pressed)
                    {
                        if (gpState.Buttons.Y == ButtonState.Released)
                        {
                            inputArgs.IsPressed = false;
                            inputArgs.InputSource = InputType.Gamepad;

                            if (DefaultGamepadInteractionButton == GamepadButtons.Y
                                && !platformManager.IsVR)
                            {
                                GamepadInteractionPress(inputArgs);
                            }
                            else
                            {
                                YPress(inputArgs);
                            }
                        }
                    }
                }
            }

            // Refreshes OVRInput's controller state for this frame, which the GetActiveController,
            // IsControllerConnected, Get, GetDown and GetUp queries below all read. This part of
            // Update runs on every platform, after any gamepad events for the frame have already
            // been raised.
            OVRInput.Update();

            // Saving the old value before reading the new one lets the comparison below raise
            // ActiveControllerChanged once per switch rather than every frame.
            previousActiveMobileController = ActiveMobileController;
            ActiveMobileController = OVRInput.GetActiveController();

            if (ActiveMobileController != previousActiveMobileController)
            {
                ActiveControllerChanged(ActiveMobileController);
            }

            // The right remote is tested first, so when both remotes are connected the right one
            // is recorded. Only the untracked-to-tracked transition does any work: it records the
            // remote, recenters, and raises the tracking event once. Later frames with a remote
            // still connected change nothing here.
            if (OVRInput.IsControllerConnected(OVRInput.Controller.RTrackedRemote)) {
                if (MobileControllerIsTracking == false)
                {
                    MobileControllerIsTracking = true;
                    ConnectedGearVRController = OVRInput.Controller.RTrackedRemote;
                    // Recentering targets OVRInput.Controller.Active and happens once per
                    // connection, on the frame tracking begins.
                    OVRInput.RecenterController(OVRInput.Controller.Active);
                    MobileControllerTrackingUpdated(MobileControllerIsTracking);
                }
            }
            else if (OVRInput.IsControllerConnected(OVRInput.Controller.LTrackedRemote)) {
                // Same transition for the left remote; it is reached only on frames when the right
                // remote is not connected.
                if (MobileControllerIsTracking == false) {
                    MobileControllerIsTracking = true;
                    ConnectedGearVRController = OVRInput.Controller.LTrackedRemote;
                    OVRInput.RecenterController(OVRInput.Controller.Active);
                    MobileControllerTrackingUpdated(MobileControllerIsTracking);
                }
            }
            else
            {
                // With neither remote connected, the flag drops and listeners are told once.
                // ConnectedGearVRController keeps its last value.
                if (MobileControllerIsTracking == true)
                {
                    MobileControllerIsTracking = false;
                    MobileControllerTrackingUpdated(MobileControllerIsTracking);
                }
            }


            // The tracking flag set just above picks exactly one input section per frame: touchpad
            // edge queries when no remote is tracking, and tracked-remote polling otherwise.
            // Because the flag was updated earlier in this same Update, the section switches on
            // the very frame the connection changes.
            if (MobileControllerIsTracking == false)
            {
                #region Oculus Select & Touchpad Press Updates

                // GetDown and GetUp each report true only on the frame the state changes, so these
                // checks need no latch field and can share inputArgs. A touch on the touchpad
                // controller (Touch.One) raises APress with IsPressed true, and the end of that
                // touch raises APress with false.
                if (OVRInput.GetDown(OVRInput.Touch.One, OVRInput.Controller.Touchpad))
                {
                    inputArgs.IsPressed = true;
                    inputArgs.InputSource = InputType.VR;
                    APress(inputArgs);
                    AnyInputMade();
                }

                if (OVRInput.GetUp(OVRInput.Touch.One, OVRInput.Controller.Touchpad))
                {
                    inputArgs.IsPressed = false;
                    inputArgs.InputSource = InputType.VR;
                    APress(inputArgs);
                }

                // Button.Two on the touchpad controller drives BPress in the same way; only its
                // down edge raises AnyInputMade.
                if (OVRInput.GetDown(OVRInput.Button.Two, OVRInput.Controller.Touchpad))
                {
                    inputArgs.IsPressed = true;
                    inputArgs.InputSource = InputType.VR;
                    BPress(inputArgs);
                    AnyInputMade();
                }

                if (OVRInput.GetUp(OVRInput.Button.Two, OVRInput.Controller.Touchpad))
                {
                    inputArgs.IsPressed = false;
                    inputArgs.InputSource = InputType.VR;
                    BPress(inputArgs);
                }

                #endregion
            }
            else
            {
                #region Touch Controller Updates
                // Each remote's 2D touchpad position fills JoystickRAxis or JoystickLAxis. These
                // are written only while a remote is tracking, so after tracking stops they keep
                // the last values read.
                JoystickRAxis = OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, OVRInput.Controller.RTrackedRemote);
                JoystickLAxis = OVRInput.Get(OVRInput.Axis2D.PrimaryTouchpad, OVRInput.Controller.LTrackedRemote);

                // R Joystick Events //
                if (OVRInput.Get(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.RTrackedRemote))
                {
                    // OVRInput.Get reports held state, so R_joyInputArgs.IsPressed acts as the
                    // latch. The press is raised on the first frame the touchpad is clicked, and
                    // the release on the first frame it is not. Every tracked input below follows
                    // this pattern with its own args field, so inputs never overwrite each other's
                    // latch.
                    if (R_joyInputArgs.IsPressed == false)
                    {
                        R_joyInputArgs.IsPressed = true;
                        R_joyInputArgs.InputSource = InputType.VR;
                        JoystickRPress(R_joyInputArgs);
                        AnyInputMade();
                    }
                }
                else
                {
                    if (R_joyInputArgs.IsPressed == true)
                    {
                        R_joyInputArgs.IsPressed = false;
                        R_joyInputArgs.InputSource = InputType.VR;
                        JoystickRPress(R_joyInputArgs);
                    }
                }

                // R B Button Events //
                if (OVRInput.Get(OVRInput.Button.Back, OVRInput.Controller.RTrackedRemote))
                {
                    // The Back button raises BPress, the same event as gamepad B and the
                    // touchpad's Button.Two, but it does not raise AnyInputMade.
                    if (R_backInputArgs.IsPressed == false)
                    {
                        R_backInputArgs.IsPressed = true;
                        R_backInputArgs.InputSource = InputType.VR;
                        BPress(R_backInputArgs);
                    }
                }
                else
                {
                    if (R_backInputArgs.IsPressed == true)
                    {
                        R_backInputArgs.IsPressed = false;
                        R_backInputArgs.InputSource = InputType.VR;
                        BPress(R_backInputArgs);
                    }
                }

                // R Trigger Events //
                if (OVRInput.Get(OVRInput.Button.PrimaryIndexTrigger,
                    OVRInput.Controller.RTrackedRemote))
                {
                    // The trigger is read as a digital button through OVRInput. The gamepad
                    // trigger, by contrast, compares an analog value with 0.95.
                    if (R_trigInputArgs.IsPressed == false)
                    {
                        R_trigInputArgs.IsPressed = true;
                        R_trigInputArgs.InputSource = InputType.VR;
                        TriggerRPress(R_trigInputArgs);
                        AnyInputMade();
                    }
                }
                else
                {
                    if (R_trigInputArgs.IsPressed == true)
                    {
                        R_trigInputArgs.IsPressed = false;
                        R_trigInputArgs.InputSource = InputType.VR;
                        TriggerRPress(R_trigInputArgs);
                    }
                }

                // R Joystick Touch Events //
                if (OVRInput.Get(OVRInput.Touch.PrimaryTouchpad, OVRInput.Controller.RTrackedRemote))
                {
                    // The touch latch is separate from the click latch. A finger resting on the
                    // touchpad that then clicks raises JoystickRTouch once and JoystickRPress
                    // once.
                    if (R_joyTouchInputArgs.IsPressed == false)
                    {
                        R_joyTouchInputArgs.IsPressed = true;
                        R_joyTouchInputArgs.InputSource = InputType.VR;
                        JoystickRTouch(R_joyTouchInputArgs);
                    }
                }
                else
                {
                    if (R_joyTouchInputArgs.IsPressed == true)
                    {
                        R_joyTouchInputArgs.IsPressed = false;
                        R_joyTouchInputArgs.InputSource = InputType.VR;
                        JoystickRTouch(R_joyTouchInputArgs);
                    }
                }
                //L

                // L Joystick Events //
                if (OVRInput.Get(OVRInput.Button.PrimaryTouchpad, OVRInput.Controller.LTrackedRemote))
                {
                    // The left remote repeats the right remote's four inputs in the same order
                    // (touchpad click, Back, trigger, touch), using the L_ args fields as its
                    // latches.
                    if (L_joyInputArgs.IsPressed == false)
                    {
                        L_joyInputArgs.IsPressed = true;
                        L_joyInputArgs.InputSource = InputType.VR;
                        JoystickLPress(L_joyInputArgs);
                        AnyInputMade();
                    }
                }
                else 
                {
                    if (L_joyInputArgs.IsPressed == true)
                    {
                        L_joyInputArgs.IsPressed = false;
                        L_joyInputArgs.InputSource = InputType.VR;
                        JoystickLPress(L_joyInputArgs);
                    }
                }

                // L B Button Events //
                if (OVRInput.Get(OVRInput.Button.Back, OVRInput.Controller.LTrackedRemote))
                {
                    if (L_backInputArgs.IsPressed == false)
                    {
                        L_backInputArgs.IsPressed = true;
                        L_backInputArgs.InputSource = InputType.VR;
                        BPress(L_backInputArgs);
                    }
                }
                else
                {
                    if (L_backInputArgs.IsPressed == true)
                    {
                        L_backInputArgs.IsPressed = false;
                        L_backInputArgs.InputSource = InputType.VR;
                        BPress(L_backInputArgs);
                    }
                }

                // L Trigger Events //
                if (OVRInput.Get(OVRInput.Button.PrimaryIndexTrigger,
                    OVRInput.Controller.LTrackedRemote))
                {
                    if (L_trigInputArgs.IsPressed == false)
                    {
                        L_trigInputArgs.IsPressed = true;
                        L_trigInputArgs.InputSource = InputType.VR;
                        TriggerLPress(L_trigInputArgs);
                        AnyInputMade();
                    }
                }
                else
                {
                    if (L_trigInputArgs.IsPressed == true)
                    {
                        L_trigInputArgs.IsPressed = false;
                        L_trigInputArgs.InputSource = InputType.VR;
                        TriggerLPress(L_trigInputArgs);
                    }
                }

                // L Joystick Touch Events //
                if (OVRInput.Get(OVRInput.Touch.PrimaryTouchpad, OVRInput.Controller.LTrackedRemote))
                {
                    if (L_joyTouchInputArgs.IsPressed == false)
                    {
                        L_joyTouchInputArgs.IsPressed = true;
                        L_joyTouchInputArgs.InputSource = InputType.VR;
                        JoystickLTouch(L_joyTouchInputArgs);
                    }
                }
                else
                {
                    if (L_joyTouchInputArgs.IsPressed == true)
                    {
                        L_joyTouchInputArgs.IsPressed = false;
                        L_joyTouchInputArgs.InputSource = InputType.VR;
                        JoystickLTouch(L_joyTouchInputArgs);
                    }
                }

                #endregion
            }
        }
    }
}
