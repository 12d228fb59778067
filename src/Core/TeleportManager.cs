/*
 * Runs the aim-and-release teleport: a press on the configured button claims a hand, reveals the
 * registered teleport areas and shows the arc. Each frame, Update casts the arc from that hand,
 * highlights the area it hits and places either the destination marker or the invalid marker. On
 * release everything is hidden and, if an area was under the arc, a coroutine fades to black,
 * moves the player root, raises PlayerTeleported and fades back in. Areas join through
 * AddTeleportArea and are shown, faded or hidden according to PlatformManager's platform flags.
 * The two VRController hands register through LeftHand and RightHand, which Update needs before
 * any press arrives.
 */
using Core.Input;
using Core.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    public class TeleportManager : Singleton<TeleportManager>
    {
        #region Public Variable Declarations
        /// <summary>
        /// Seconds for each of the two screen fades in InitializeTeleport; at 0.1 and 60 frames per
        /// second each frame adds about 0.17 to the fade, so one fade takes about six frames.
        /// </summary>
        public float TeleportFadeTime = 0.1f;
        /// <summary>
        /// Seconds for UpdateTeleportColors to ramp area alpha from 0 to 1 after areas are shown on
        /// tethered or Quest platforms; 0.2 at 60 frames per second is about twelve frames.
        /// </summary>
        public float MeshFadeTime = 0.2f;
        [Tooltip("The invalid teleport marker will orient itself to the normal of the object it's hitting.")]
        public bool OrientToFace = true;
        [Tooltip("The invalid teleport marker will get larger as it's further from the player.")]
        public bool DynamicScaling = true;

        /// <summary>
        /// Update positions this arc from the active hand and casts it each frame; TeleportInput
        /// and DisableTeleport show and hide it.
        /// </summary>
        [SerializeField]
        private TeleportArc teleportArc = null;

        /// <summary>
        /// Decides which listeners may act: Right or Both lets ListenForInput_R act, and Left or
        /// Both lets ListenForInput_L act.
        /// </summary>
        [SerializeField]
        private Handedness TeleportHandedness = Handedness.Left;
        [SerializeField]
        private Buttons ViveTeleportButton;
        [SerializeField]
        private Buttons OculusTeleportButton;
        [SerializeField]
        private Buttons QuestTeleportButton;
        /// <summary>
        /// OnEnable copies the field of the platform it runs on into teleportButtonToUse, which
        /// decides which input events are subscribed: Quest, a tethered Rift, another tethered
        /// headset (Vive), else this one.
        /// </summary>
        [SerializeField]
        private Buttons MobileTeleportButton;

        /// <summary>
        /// Arc tint while an area is under it; Update applies it before each cast, then switches to
        /// ArcInvalidColor when nothing is hit.
        /// </summary>
        public Color ArcValidColor;
        public Color ArcInvalidColor;
        /// <summary>
        /// Area materials come in tethered and mobile pairs; TeleportZone picks between them with
        /// PlatformManager.IsTethered, and OnEnable does the same for the two markers using the
        /// hotspot highlighted and invalid pair.
        /// </summary>
        public Material ZoneVisibleMaterial;
        public Material ZoneMobileVisibleMaterial;
        public Material ZoneHighlightedMaterial;
        public Material ZoneMobileHighlightedMaterial;
        public Material HotspotVisibleMaterial;
        public Material HotspotMobileVisibleMaterial;
        public Material HotspotHighlightedMaterial;
        public Material HotspotMobileHighlightedMaterial;
        public Material HotspotInvalidMaterial;
        public Material HotspotMobileInvalidMaterial;

        /// <summary>
        /// Both markers are moved to pointedAtPosition on every aiming frame; the destination
        /// marker shows only when an area is hit and allows it, and the invalid marker shows only
        /// when nothing is hit.
        /// </summary>
        public Transform DestinationMarker;
        public Transform InvalidMarker;

        public delegate void TeleportEvent();
        /// <summary>
        /// Starting with an empty handler lets InitializeTeleport raise the event without a null
        /// check even when nothing has subscribed.
        /// </summary>
        public static event TeleportEvent PlayerTeleported = () => { return; };

        public delegate void TeleportInfoEvent(bool isActive);
        /// <summary>
        /// Raised with true when aiming starts and with false when a release ends it;
        /// DisableTeleport clears aiming without raising it.
        /// </summary>
        public static event TeleportInfoEvent TeleportVisualActive = (bool b) => { return; };
        #endregion

        #region Private Variable Declarations
        /// <summary>
        /// OnDisable switches on this same value, so it removes exactly the handlers that OnEnable
        /// added.
        /// </summary>
        private Buttons teleportButtonToUse;

        private TeleportAreaBase hitTeleportArea;
        /// <summary>
        /// Area under the arc on the previous Update. HighlightSelectedArea compares against it to
        /// unhighlight the old area, and release teleports to it, so a release on a frame where the
        /// arc hit nothing does not move the player.
        /// </summary>
        private TeleportAreaBase lastHitTeleportArea;

        /// <summary>
        /// Updated only on a hit, so when the arc misses, the markers stay at the previous hit
        /// point.
        /// </summary>
        private Vector3 pointedAtPosition;
        private Vector3 positionToTeleportTo;
        /// <summary>
        /// Captured at the start of each teleport and added to the target, so the player root is
        /// placed at this offset from the destination.
        /// </summary>
        private Vector3 cameraOffset;

        // Cached References
        private Player player;
        private PlatformManager platformManager;
        private Core.Input.InputManager inputManager;
        private Reticle reticle;

        /// <summary>
        /// The distance bounds 0.4 and 10 and the scale bounds 0.35 and 0.75 size the invalid
        /// marker in Update; Start replaces invalidMarkerCurrentScale with the marker's own x
        /// scale.
        /// </summary>
        private float invalidMarkerDistFromPlayer;
        private float invalidMarkerCurrentScale = 0.5f;
        private float invalidMarkerMinScale = 0.35f;
        private float invalidMarkerMaxScale = 0.75f;
        private float invalidMarkerMinScaleDistance = 0.4f;
        private float invalidMarkerMaxScaleDistance = 10f;

        /// <summary>
        /// Fade progress from 0 to 1, passed to each area's SetAlpha while meshFading is set.
        /// </summary>
        private float meshFadeAmount;

        // Controls
        private bool meshFading;
        /// <summary>
        /// True between a claimed press and its release; it stops a second hand from claiming and
        /// drives the per-frame work in Update.
        /// </summary>
        private bool teleportActive;
        /// <summary>
        /// Set by DisableTeleport; the input listeners ignore presses and releases while it is set,
        /// but ManualTeleport and ReticleHotspotTeleport do not check it.
        /// </summary>
        private bool teleportingDisabled;
        /// <summary>
        /// Handle of the running or most recently started InitializeTeleport, so
        /// BeginTeleportCoroutine can stop it before starting another.
        /// </summary>
        private IEnumerator teleportCoroutine;
        private Vector3 invalidMarkerScale = Vector3.one;
        private Quaternion invalidMarkerTargetRotation = Quaternion.identity;

        private List<TeleportAreaBase> teleportAreas = new List<TeleportAreaBase>();
        #endregion

        #region Active Hands
        /// <summary>
        /// Controller that claimed the current teleport; releases from the other controller are
        /// ignored. It keeps its value after release until the next claim.
        /// </summary>
        private Controller ActiveTeleportHand;
        /// <summary>
        /// VRController whose transform the arc is cast from, copied from LeftHand or RightHand
        /// when a press is claimed; it is null if that hand has not registered.
        /// </summary>
        private VRController ActiveHand;

        #endregion

        #region Public Properties
        /// <summary>
        /// Set by VRController.OnEnable for the left XR node and read only when a left press claims
        /// the teleport.
        /// </summary>
        public VRController LeftHand { get; set; }

        public VRController RightHand { get; set; }

        public bool TeleportActive
        {
            get { return teleportActive; }
        }

        public bool TeleportingDisabled
        {
            get { return teleportingDisabled; }
        }

        /// <summary>
        /// True from the start of the fade-out until the player has been moved; a new press cannot
        /// start aiming while it is set.
        /// </summary>
        public bool IsTeleporting { get; private set; }
        #endregion

        #region Initialization
        /// <summary>
        /// Caches the singletons, picks marker materials by platform and subscribes the input
        /// listeners. On mobile VR other than Quest the reticle gets a reference back, so gaze can
        /// trigger ReticleHotspotTeleport.
        /// </summary>
        private void OnEnable()
        {
            player = Singleton<Player>.Instance;
            inputManager = Singleton<Core.Input.InputManager>.Instance;
            platformManager = Singleton<PlatformManager>.Instance;
            reticle = Singleton<Reticle>.Instance;
            teleportingDisabled = false;

            if (platformManager != null)
            {
                if (platformManager.IsTethered)
                {
                    DestinationMarker.GetComponent<MeshRenderer>().material = HotspotHighlightedMaterial;
                    InvalidMarker.GetComponent<MeshRenderer>().material = HotspotInvalidMaterial;
                }
                else
                {
                    DestinationMarker.GetComponent<MeshRenderer>().material = HotspotMobileHighlightedMaterial;
                    InvalidMarker.GetComponent<MeshRenderer>().material = HotspotMobileInvalidMaterial;

                    if (!platformManager.IsQuest)
                        if (reticle)
                            reticle.RegisterTeleportManager(this);
                }
            }
            
            // Assigned on every enable from the platform's own button field.
            teleportButtonToUse = MobileTeleportButton;
            if (platformManager != null && platformManager.IsQuest)
                teleportButtonToUse = QuestTeleportButton;
            else if (platformManager != null && platformManager.IsTethered)
                teleportButtonToUse = OVRPlugin.GetSystemHeadsetType() == OVRPlugin.SystemHeadset.None
                    ? ViveTeleportButton : OculusTeleportButton;

            switch (teleportButtonToUse)
            {
                // Trigger, grip, joystick and menu feed both hands, and Touchpad uses the joystick
                // press events. A and B reach only the right listener and X and Y only the left,
                // so TeleportHandedness must include that side for those buttons to do anything.
                case Buttons.Trigger:
                    Core.Input.InputManager.TriggerRPress += ListenForInput_R;
                    Core.Input.InputManager.TriggerLPress += ListenForInput_L;
                    break;
                case Buttons.Grip:
                    Core.Input.InputManager.GripRPress += ListenForInput_R;
                    Core.Input.InputManager.GripLPress += ListenForInput_L;
                    break;
                case Buttons.Joystick:
                    Core.Input.InputManager.JoystickRPress += ListenForInput_R;
                    Core.Input.InputManager.JoystickLPress += ListenForInput_L;
                    break;
                case Buttons.Touchpad:
                    Core.Input.InputManager.JoystickRPress += ListenForInput_R;
                    Core.Input.InputManager.JoystickLPress += ListenForInput_L;
                    break;
                case Buttons.Menu:
                    Core.Input.InputManager.MenuRPress += ListenForInput_R;
                    Core.Input.InputManager.MenuLPress += ListenForInput_L;
                    break;
                case Buttons.A:
                    Core.Input.InputManager.APress += ListenForInput_R;
                    break;
                case Buttons.B:
                    Core.Input.InputManager.BPress += ListenForInput_R;
                    break;
                case Buttons.X:
                    Core.Input.InputManager.XPress += ListenForInput_L;
                    break;
                case Buttons.Y:
                    Core.Input.InputManager.YPress += ListenForInput_L;
                    break;
            }
        }

        /// <summary>
        /// Mirrors OnEnable's switch so the static InputManager events stop holding this instance's
        /// handlers once it is disabled.
        /// </summary>
        private void OnDisable()
        {
            switch (teleportButtonToUse)
            {
                case Buttons.Trigger:
                    Core.Input.InputManager.TriggerRPress -= ListenForInput_R;
                    Core.Input.InputManager.TriggerLPress -= ListenForInput_L;
                    break;
                case Buttons.Grip:
                    Core.Input.InputManager.GripRPress -= ListenForInput_R;
                    Core.Input.InputManager.GripLPress -= ListenForInput_L;
                    break;
                case Buttons.Joystick:
                    Core.Input.InputManager.JoystickRPress -= ListenForInput_R;
                    Core.Input.InputManager.JoystickLPress -= ListenForInput_L;
                    break;
                case Buttons.Touchpad:
                    Core.Input.InputManager.JoystickRPress -= ListenForInput_R;
                    Core.Input.InputManager.JoystickLPress -= ListenForInput_L;
                    break;
                case Buttons.Menu:
                    Core.Input.InputManager.MenuRPress -= ListenForInput_R;
                    Core.Input.InputManager.MenuLPress -= ListenForInput_L;
                    break;
                case Buttons.A:
                    Core.Input.InputManager.APress -= ListenForInput_R;
                    break;
                case Buttons.B:
                    Core.Input.InputManager.BPress -= ListenForInput_R;
                    break;
                case Buttons.X:
                    Core.Input.InputManager.XPress -= ListenForInput_L;
                    break;
                case Buttons.Y:
                    Core.Input.InputManager.YPress -= ListenForInput_L;
                    break;
            }
        }

        /// <summary>
        /// Runs after OnEnable has cached platformManager, which HideTeleportAreas needs. The
        /// marker's authored x scale becomes the starting scale.
        /// </summary>
        private void Start()
        {
            HideTeleportAreas();

            invalidMarkerCurrentScale = InvalidMarker.transform.localScale.x;
        }

        /// <summary>
        /// Duplicate adds are ignored, so each area is faded, shown and hidden once per pass.
        /// </summary>
        public void AddTeleportArea(TeleportAreaBase teleportAreaToAdd)
        {
            if (!teleportAreas.Contains(teleportAreaToAdd))
                teleportAreas.Add(teleportAreaToAdd);
        }

        public void RemoveTeleportArea(TeleportAreaBase teleportAreaToRemove)
        {
            if (teleportAreas.Contains(teleportAreaToRemove))
                teleportAreas.Remove(teleportAreaToRemove);
        }

        public void ClearTeleportAreas()
        {
            teleportAreas.Clear();
        }

        /// <summary>
        /// Cancels any aim in progress without teleporting and without raising
        /// TeleportVisualActive; a fade already running in the coroutine keeps going. Presses stay
        /// ignored until EnableTeleport.
        /// </summary>
        public void DisableTeleport()
        {
            teleportingDisabled = true;
            teleportActive = false;
            teleportArc.Hide();
            HideTeleportAreas();
            DestinationMarker.gameObject.SetActive(false);
            InvalidMarker.gameObject.SetActive(false);
        }

        /// <summary>
        /// Only clears the flag; nothing is shown again until the next press.
        /// </summary>
        public void EnableTeleport()
        {
            teleportingDisabled = false;
        }
        #endregion

        #region Input Listeners
        /// <summary>
        /// A press claims the teleport for the right hand only if no teleport is active, and a
        /// release counts only if the right hand holds the claim, so the left hand cannot end a
        /// right-hand aim.
        /// </summary>
        private void ListenForInput_R(InputArgs inputArgs)
        {
            if (!teleportingDisabled)
            {
                if (TeleportHandedness == Handedness.Right || TeleportHandedness == Handedness.Both)
                {
                    if (inputArgs.IsPressed)
                    {
                        if (!teleportActive)
                        {
                            ActiveTeleportHand = Controller.Right;
                            ActiveHand = RightHand;
                            TeleportInput(inputArgs.IsPressed);
                        }
                    }
                    else
                    {
                        if (ActiveTeleportHand == Controller.Right)
                            TeleportInput(inputArgs.IsPressed);
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Same rules as ListenForInput_R, applied to the left controller and LeftHand.
        /// </summary>
        private void ListenForInput_L(InputArgs inputArgs)
        {
            if (!teleportingDisabled)
            {
                if (TeleportHandedness == Handedness.Left || TeleportHandedness == Handedness.Both)
                {
                    if (inputArgs.IsPressed)
                    {
                        if (!teleportActive)
                        {
                            ActiveTeleportHand = Controller.Left;
                            ActiveHand = LeftHand;
                            TeleportInput(inputArgs.IsPressed);
                        }
                    }
                    else
                    {
                        if (ActiveTeleportHand == Controller.Left)
                            TeleportInput(inputArgs.IsPressed);
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A press starts aiming unless a teleport is already being aimed or one is in progress. A
        /// release tears down the arc, areas and markers first, then picks the target from the area
        /// under the arc on the last frame: a hotspot sends the player to the area's transform
        /// position, a zone to the exact hit point, and type None ends without moving.
        /// </summary>
        private void TeleportInput(bool IsPressed)
        {
            if (IsPressed)
            {
                if (!teleportActive && !IsTeleporting)
                {
                    teleportActive = true;
                    TeleportVisualActive(teleportActive);
                    ShowAllTeleportAreas();
                    teleportArc.Show();
                }
            }
            else
            {
                if (teleportActive)
                {
                    teleportActive = false;
                    TeleportVisualActive(teleportActive);
                    meshFading = false;
                    teleportArc.Hide();
                    HideTeleportAreas();
                    DestinationMarker.gameObject.SetActive(false);
                    InvalidMarker.gameObject.SetActive(false);

                    if (lastHitTeleportArea != null)
                    {
                        // check the area type and choose teleport method
                        switch (lastHitTeleportArea.teleportAreaType)
                        {
                            case TeleportAreaType.Hotspot:
                                positionToTeleportTo = lastHitTeleportArea.transform.position;
                                break;
                            case TeleportAreaType.Zone:
                                positionToTeleportTo = pointedAtPosition;
                                break;
                            case TeleportAreaType.None:
                                return;
                        }

                        BeginTeleportCoroutine();
                    }
                }
            }
        }
        #endregion

        #region Teleport Functionality
        /// <summary>
        /// Moves the player to a given transform through the same fade coroutine, skipping the
        /// disabled and in-progress checks of the button path.
        /// </summary>
        public void ManualTeleport(Transform targetPosition)
        {
            positionToTeleportTo = targetPosition.position;
            BeginTeleportCoroutine();
        }

        /// <summary>
        /// A teleport already running is stopped and replaced, so the latest target wins; the new
        /// coroutine starts its fade from a clear screen.
        /// </summary>
        private void BeginTeleportCoroutine()
        {
            if (teleportCoroutine != null)
            {
                StopCoroutine(teleportCoroutine);
                teleportCoroutine = null;
                teleportCoroutine = InitializeTeleport();
                StartCoroutine(teleportCoroutine);
                return;
            }

            teleportCoroutine = InitializeTeleport();
            StartCoroutine(teleportCoroutine);
        }
        #endregion

        #region Core Update Methods
        /// <summary>
        /// Per-frame aiming while a claim is active. The arc is rebuilt from the active hand's
        /// position and forward before DrawArc casts it. HighlightSelectedArea runs before
        /// lastHitTeleportArea is reassigned, so it still sees last frame's area.
        /// </summary>
        private void Update()
        {
            if (teleportActive)
            {
                // setup the arc
                teleportArc.SetArcData(ActiveHand.transform.position, ActiveHand.transform.forward, true, false);
                teleportArc.SetColor(ArcValidColor);

                // check for mesh fading
                if (meshFading)
                {
                    UpdateTeleportColors();
                }

                // Reset each frame so a miss leaves it null, even though pointedAtPosition keeps
                // the previous hit.
                hitTeleportArea = null;

                RaycastHit hitInfo;
                if (teleportArc.DrawArc(out hitInfo))
                {
                    // Searching parents lets a hit on any child collider of an area count as that
                    // area.
                    hitTeleportArea = hitInfo.collider.GetComponentInParent<TeleportAreaBase>();
                    pointedAtPosition = hitInfo.point;
                }

                HighlightSelectedArea(hitTeleportArea);

                if (hitTeleportArea != null)
                {
                    teleportArc.SetColor(ArcValidColor);
                    // If the hit area does not allow the marker, neither marker shows over a valid
                    // area.
                    DestinationMarker.gameObject.SetActive(hitTeleportArea.ShowMarkerOnHighlight);
                    InvalidMarker.gameObject.SetActive(false);
                    lastHitTeleportArea = hitTeleportArea;
                }
                else
                {
                    lastHitTeleportArea = null;

                    teleportArc.SetColor(ArcInvalidColor);
                    DestinationMarker.gameObject.SetActive(false);
                    InvalidMarker.gameObject.SetActive(true);

                    #region invalid marker orientation
                    if (OrientToFace)
                    {
                        Vector3 hitNormal;
                        hitNormal = hitInfo.normal;

                        // Surfaces within 15 degrees of up are treated as flat, so a 10 degree
                        // slope gets a level marker; steeper faces tilt the marker to their
                        // normal.
                        if (Vector3.Angle(hitInfo.normal, Vector3.up) < 15)
                            hitNormal = Vector3.up;

                        invalidMarkerTargetRotation = Quaternion.FromToRotation(Vector3.up, hitNormal);

                        // Moves a quarter of the remaining way toward the target rotation each
                        // frame, smoothing the turn at a rate that depends on frame rate.
                        InvalidMarker.transform.rotation = (Quaternion.Slerp(InvalidMarker.transform.rotation, invalidMarkerTargetRotation, 0.25f));
                    }
                    #endregion

                    #region invalid marker scaling
                    if (DynamicScaling)
                    {
                        // Distance from the camera, not from the player root, drives the scale.
                        invalidMarkerDistFromPlayer = Vector3.Distance(hitInfo.point, player.CameraTransform.position);

                        // The distance, its bounds 0.4 and 10, and the scale bounds 0.35 and 0.75
                        // go to the remap helper. The result is applied to all three axes so the
                        // marker scales uniformly.
                        invalidMarkerCurrentScale = GARTEZA_Util.RemapRangeClamped(invalidMarkerDistFromPlayer,
                            invalidMarkerMinScaleDistance, invalidMarkerMaxScaleDistance,
                            invalidMarkerMinScale, invalidMarkerMaxScale);

                        invalidMarkerScale.x = invalidMarkerCurrentScale;
                        invalidMarkerScale.y = invalidMarkerCurrentScale;
                        invalidMarkerScale.z = invalidMarkerCurrentScale;

                        InvalidMarker.localScale = invalidMarkerScale;
                    }
                    #endregion
                }

                // Both markers follow the point even when hidden, so whichever one becomes active
                // next frame is already in place.
                DestinationMarker.position = pointedAtPosition;
                InvalidMarker.position = pointedAtPosition;
            }
        }
        #endregion

        #region Core Functionality
        /// <summary>
        /// Highlights change only when the area under the arc differs from last frame's: the old
        /// area is unhighlighted and the new one highlighted. Staying on the same area makes no
        /// calls.
        /// </summary>
        private void HighlightSelectedArea(TeleportAreaBase hitTeleportArea)
        {
            if (lastHitTeleportArea != hitTeleportArea)
            {
                if (lastHitTeleportArea != null)
                    lastHitTeleportArea.Highlight(false);

                if (hitTeleportArea != null)
                    hitTeleportArea.Highlight(true);
            }
        }

        /// <summary>
        /// Called by the Reticle Manager when a hotspot is looked at and the use activates the teleport button.
        /// </summary>
        public void ReticleHotspotTeleport(TeleportAreaBase LookedAtTeleportArea)
        {
            // Uses the area's transform position, as a hotspot release does, and restarts any
            // teleport already running.
            positionToTeleportTo = LookedAtTeleportArea.transform.position;
            BeginTeleportCoroutine();
        }

        #endregion

        #region Coroutines
        /// <summary>
        /// Fade out, move, fade in. Both fades step t by deltaTime over TeleportFadeTime and stop
        /// once t passes 1; Color.Lerp clamps t, so the last step lands on full black or full
        /// clear.
        /// </summary>
        private IEnumerator InitializeTeleport()
        {
            IsTeleporting = true;

            // first fade the player out
            float t = 0;
            player.FadeImage.color = Color.clear;
            // Taken before the fade, so the offset matches the pose when the teleport began.
            cameraOffset = player.PlayerZero - player.CameraZero;

            while (t <= 1f)
            {
                t += Time.deltaTime / TeleportFadeTime;
                player.FadeImage.color = Color.Lerp(Color.clear, Color.black, t);
                yield return null;
            }

            // re-position the player
            player.transform.position = positionToTeleportTo + cameraOffset;
            lastHitTeleportArea = null;
            // Cleared before the fade back in, so a new press can start aiming while the screen is
            // still dark.
            IsTeleporting = false;

            // Raised while the screen is fully black and the player has already moved.
            PlayerTeleported();

            // On mobile VR other than Quest, only always-visible areas accepted at the new
            // position remain shown after a move.
            if (!platformManager.IsTethered && !platformManager.IsQuest)
            {
                ShowOnlyHotspots();
            }

            yield return new WaitForSeconds(0.2f); // give things a moment to catch up

            // fade back in again
            t = 0;
            while (t <= 1f)
            {
                t += Time.deltaTime / TeleportFadeTime;
                player.FadeImage.color = Color.Lerp(Color.black, Color.clear, t);
                yield return null;
            }

        }

        /// <summary>
        /// Raises meshFadeAmount by deltaTime over MeshFadeTime and passes it to every registered
        /// area; once it reaches 1, the next call turns meshFading off. TeleportZone ignores the
        /// call while highlighted, so a highlighted zone keeps its colour.
        /// </summary>
        private void UpdateTeleportColors()
        {
            if (meshFadeAmount < 1)
            {
                meshFadeAmount += Time.deltaTime / MeshFadeTime;
                meshFadeAmount = Mathf.Clamp01(meshFadeAmount);

                foreach (TeleportAreaBase tpArea in teleportAreas)
                {
                    tpArea.SetAlpha(meshFadeAmount);
                }
            }
            else
            {
                meshFading = false;
            }
        }
        #endregion

        #region Visibility States
        /// <summary>
        /// In VR, tethered and Quest platforms hide every enabled registered area, while mobile
        /// hides only those flagged ShouldHideForMobile; alpha is zeroed before deactivation so a
        /// later show starts transparent. Outside VR the registered list is ignored and every
        /// active TeleportAreaBase in the scene is deactivated.
        /// </summary>
        private void HideTeleportAreas()
        {
            if (platformManager.IsVR) // platform has VR
            {
                if (teleportAreas.Count > 0)
                {
                    foreach (TeleportAreaBase tpArea in teleportAreas)
                    {
                        if (tpArea != null)
                        {
                            if (tpArea.Enabled)
                            {
                                if (!platformManager.IsTethered && !platformManager.IsQuest) // mobile VR
                                {
                                    if (tpArea.ShouldHideForMobile)
                                    {
                                        tpArea.SetAlpha(0f); // hides the pillar in zones
                                        tpArea.gameObject.SetActive(false);
                                    }
                                }
                                else // hide on tethered
                                {
                                    tpArea.SetAlpha(0f); // hides the pillar in zones
                                    tpArea.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                }
            }
            else // player is not in VR
            {
                TeleportAreaBase[] TeleportZoneList = FindObjectsOfType<TeleportAreaBase>();

                foreach (TeleportAreaBase tpArea in TeleportZoneList)
                {
                    tpArea.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Runs after a mobile teleport: areas reporting ShouldAlwaysBeVisible stay active only if
        /// ShouldActivate accepts the camera feet position, and are unhighlighted. Other areas,
        /// such as zones, are left as they are.
        /// </summary>
        private void ShowOnlyHotspots()
        {
            foreach (TeleportAreaBase teleportArea in this.teleportAreas)
            {
                if (teleportArea != null)
                {
                    if (teleportArea.Enabled)
                    {
                        if (teleportArea.ShouldAlwaysBeVisible) // set to show only hotspots by check the teleport area
                        {
                            teleportArea.gameObject.SetActive(teleportArea.ShouldActivate(player.CameraFeet));
                            teleportArea.Highlight(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On tethered and Quest, activates each enabled area that accepts the camera feet position
        /// at zero alpha and starts the fade, so Update brings it in over MeshFadeTime; areas
        /// failing the check keep their current state. Other platforms act only while a mobile
        /// controller is tracked, activating areas that are not always visible at zero alpha
        /// without starting a fade.
        /// </summary>
        private void ShowAllTeleportAreas()
        {
            // tethered is always visible, as is GearVR/Quest
            if (platformManager.IsTethered || platformManager.IsQuest)
            {
                meshFadeAmount = 0f;
                meshFading = true;

                foreach (TeleportAreaBase teleportArea in teleportAreas)
                {
                    if (teleportArea != null)
                    {
                        if (teleportArea.Enabled)
                        {
                            if (teleportArea.ShouldActivate(player.CameraFeet))
                            {
                                teleportArea.gameObject.SetActive(true);
                                teleportArea.Highlight(false);
                                teleportArea.SetAlpha(0f);
                            }
                        }
                    }
                }
            }
            else // all other mobile platforms
            {
                if (inputManager.MobileControllerIsTracking) // this is used to detect if it's a mobile device with a controller
                {
                    foreach (TeleportAreaBase teleportArea in teleportAreas)
                    {
                        if (teleportArea != null)
                        {
                            if (teleportArea.Enabled)
                            {
                                if (!teleportArea.ShouldAlwaysBeVisible)
                                {
                                    teleportArea.gameObject.SetActive(true); // shows the pillar in zones
                                    teleportArea.Highlight(false);          // un-highlights the zone or hotspot
                                    teleportArea.SetAlpha(0f);              // hides the pillar in zones
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
