/*
 * Holds the global defaults of the RPC components. Each RPC component copies the values of its
 * kind from here when it is enabled (RPC_Physics at Start), unless that component's OverrideGlobal
 * is set. The defaults are the same as the components' own.
 */
using UnityEngine;

namespace Core.RapidPrototype
{
    /// <summary>
    /// Holds one shared set of serialized defaults, grouped under Inspector headers for pickup,
    /// highlight, force feedback, camera tracking, sound effects and physics. It has no methods or
    /// runtime logic; every member is a public field whose initializer is the default a new scene
    /// starts with, and values edited in the Inspector are saved with the scene. Fields without an
    /// initializer take their type's default: false, zero, null, or the enum member whose value is
    /// zero.
    /// </summary>
    public class RPCManager : Singleton<RPCManager>
    {
        #region Pickup
        /// <summary>
        /// Defaults to false, so a released object ends up with no parent unless this is turned on.
        /// </summary>
        [Header("Pickup")]
        [Tooltip("When we release an object, does it reparent under it's original parent, or get parented under the world (no parent).")]
        [SerializeField] public bool ReParentOnRelease;
        [Tooltip("Objects should highlight the controllers, indicating they can be grabbed, when the grab condition is met.")]
        [SerializeField] public bool ShouldHighlight = true;
        [Tooltip("When the controller is highlighted, the object should highlight self as well.")]
        [SerializeField] public bool SelfHighlight;
        [Tooltip("Method to use to pickup objects. In order of fastest to slowest performance: Overlap, PointAt, Distance.")]
        [SerializeField] public GrabType GrabType = GrabType.Overlap;
        /// <summary>
        /// With no initializer this is Instant, the GrabMotion member at zero. SnapSpeed below sets
        /// how long Interpolate takes.
        /// </summary>
        [Tooltip("When picked up, should objects attach to the hand instantly, or smoothly snap to the hand via interpolation.")]
        [SerializeField] public GrabMotion GrabMotion;
        [Tooltip("The maximum distance that distance-activated interaction/grab will work.")]
        [SerializeField] public float DistanceThreshold = 0.3f;
        /// <summary>
        /// Defaults to SnapBack, so released objects return to where they were picked up unless
        /// this is set to StayPut. SimulateOnRelease under Physics applies in either case.
        /// </summary>
        [Tooltip("When released, should objects stay where they are, or snap back to their original position.")]
        [SerializeField] public ReleaseType ReleaseType = ReleaseType.SnapBack;
        /// <summary>
        /// This is a duration rather than a rate, so a larger value makes interpolation and
        /// snapping slower. At 0.75, each snap takes three quarters of a second.
        /// </summary>
        [Tooltip("How quickly should any interpolating/snapping happen (in seconds).")]
        [SerializeField] public float SnapSpeed = 0.75f;
        [Tooltip("When picked up, should objects keep their offset from the hand, or take the position of the hand.")]
        [SerializeField] public GrabAttachment GrabAttachment = GrabAttachment.KeepOffset;
        #endregion

        #region Highlight
        [Header("Highlight")]
        [Tooltip("Highlight outline color.")] [SerializeField] public Color HighlightColor = Color.white;
        /// <summary>
        /// With no initializer, this starts at the Outline.Mode value zero until a mode is chosen
        /// in the Inspector.
        /// </summary>
        [Tooltip("Highlight outline mode when an object is highlighted.")] [SerializeField] public Outline.Mode HighlightMode;
        /// <summary>
        /// Range limits the Inspector slider to 0 through 15. A value assigned from code is not
        /// clamped by it.
        /// </summary>
        [Tooltip("Highlight outline line width.")] [SerializeField] [Range(0, 15)] public float HighlightWidth = 8;
        #endregion

        #region Force Feedback
        /// <summary>
        /// Each of the four events below has a flag, a force and a duration. Grab and highlight
        /// default to force 75 and release and unhighlight to 50, so letting go pulses more weakly
        /// than taking hold.
        /// </summary>
        [Header("Force Feedback")]
        [Tooltip("Play Force Feedback on interaction/grabbing of object")]
        [SerializeField] public bool OnGrab = true;
        /// <summary>
        /// Range keeps the Inspector value between 1 and 100, so a pulse cannot be set to zero
        /// force there. Use OnGrab to turn it off instead.
        /// </summary>
        [Tooltip("Feedback force amount")]
        [Range(1, 100)]
        [SerializeField] public int GrabForce = 75;
        [Tooltip("Feedback duration. Leave at 0 for quick pulse")]
        [SerializeField] public float GrabDuration = 0f;
        [Tooltip("Play Force Feedback on end interaction/release of object")]
        [SerializeField] public bool OnRelease = true;
        [Tooltip("Feedback force amount")]
        [Range(1, 100)]
        [SerializeField] public int ReleaseForce = 50;
        [Tooltip("Feedback duration. Leave at 0 for quick pulse")]
        [SerializeField] public float ReleaseDuration = 0f;
        [Tooltip("Play Force Feedback on Highlight of interactable object")]
        [SerializeField] public bool OnHighlight = true;
        [Tooltip("Feedback force amount")]
        [Range(1, 100)]
        [SerializeField] public int HighlightForce = 75;
        [Tooltip("Feedback duration. Leave at 0 for quick pulse")]
        [SerializeField] public float HighlightDuration = 0f;
        [Tooltip("Play Force Feedback on Un-Highlight of interactable object")]
        [SerializeField] public bool OnUnHighlight = true;
        [Tooltip("Feedback force amount")]
        [Range(1, 100)]
        [SerializeField] public int UnHighlightForce = 50;
        [Tooltip("Feedback duration. Leave at 0 for quick pulse")]
        [SerializeField] public float UnHighlightDuration = 0f;
        #endregion

        #region Camera Tracking
        /// <summary>
        /// Both camera features below start off. FaceCamera governs rotation and KeepInView governs
        /// placement, and each has its own interpolation switch and time.
        /// </summary>
        [Header("Face Camera")]
        [Tooltip("Set to true and objects will always face the camera.")]
        [SerializeField] public bool FaceCamera = false;
        [Tooltip("Set to true for an interpolation effect on the camera follow. Set to false for 1:1 camera follow.")]
        [SerializeField] public bool FaceCameraInterpolate = false;
        [Tooltip("The time it takes to interpolate to the target. Lower is faster.")]
        [SerializeField] public float FaceCameraInterpolationTime = 0.25f;
        [Tooltip("Constrain Y axis of rotation (no up/down rotation, only side to side).")]
        [SerializeField] public bool ConstrainY = false;
        [Tooltip("Use -Z as forward direction instead of +Z")]
        [SerializeField] public bool FlipZForward = false;
        [Header("Stay In View")]
        [Tooltip("Set to true and objects will always stay in view of the camera.")]
        [SerializeField] public bool KeepInView = false;
        /// <summary>
        /// Unlike FaceCameraInterpolate, this defaults to true, so a newly enabled KeepInView
        /// follows the camera smoothly over 0.25 seconds.
        /// </summary>
        [Tooltip("Set to true for an interpolation effect on keeping objects in view. Set to false for 1:1 camera tracking.")]
        [SerializeField] public bool InViewInterpolate = true;
        [Tooltip("The time it takes to interpolate to the target. Lower is faster.")]
        [SerializeField] public float InViewInterpolationTime = 0.25f;
        [Tooltip("The distance to keep objects from the camera, in meters.")]
        [SerializeField] public float DistanceFromCamera = 1f;
        /// <summary>
        /// Zero keeps objects centred in view, one meter from the camera with the default
        /// DistanceFromCamera.
        /// </summary>
        [Tooltip("Offset from center of the camera to apply to objects - Up/Down/Left/Right")]
        [SerializeField] public Vector2 OffsetFromCenter = Vector2.zero;
        #endregion

        #region SFX
        /// <summary>
        /// Select and unselect sounds start off, while highlight and unhighlight sounds start on.
        /// Each clip is null until assigned, and IgnoreInteractions silences all four.
        /// </summary>
        [Header("SFX")]
        [Tooltip("If set to true, interactions will not fire any SFX.")]
        [SerializeField] public bool IgnoreInteractions = false;
        [Tooltip("Play SFX on Interactable Selection/Grab")]
        [SerializeField] public bool PlaySelectSFX;
        [Tooltip("Volume")]
        [SerializeField] public float SelectVolume = 1f;
        [Tooltip("SFX to play")]
        [SerializeField] public AudioClip SelectSFX;
        [Tooltip("Play SFX on Interactable Unselection/Release")]
        [SerializeField] public bool PlayUnSelectSFX;
        [Tooltip("Volume")]
        [SerializeField] public float UnSelectVolume = 1f;
        [Tooltip("SFX to play")]
        [SerializeField] public AudioClip UnSelectSFX;
        [Tooltip("Play SFX on Interactable highlight")]
        [SerializeField] public bool PlayHighlightSFX = true;
        [Tooltip("Volume")]
        [SerializeField] public float HighlightVolume = 1f;
        [Tooltip("SFX to play")]
        [SerializeField] public AudioClip HighlightSFX;
        [Tooltip("Play SFX on Interactable Unhighlight")]
        [SerializeField] public bool PlayUnHighlightSFX = true;
        [Tooltip("Volume")]
        [SerializeField] public float UnHighlightVolume = 1f;
        [Tooltip("SFX to play")]
        [SerializeField] public AudioClip UnHighlightSFX;
        /// <summary>
        /// With 0.25, a sound requested 0.1 seconds after the last one falls inside the buffer and
        /// may not play.
        /// </summary>
        [Tooltip("Seconds to wait after a sound before the next one may play.")]
        [SerializeField] public float PlaybackBuffer = 0.25f;
        #endregion

        #region Physics
        /// <summary>
        /// SimulateOnRelease starts on, while SimulateOnPlay and SimulateOnCollision start off.
        /// </summary>
        [Header("Physics")]
        [Tooltip("Simulate physics on release, regardless of whether release type is Stay Put or Snap Back.")]
        [SerializeField] public bool SimulateOnRelease = true;
        [Tooltip("Set to true to begin simulating physics components as soon as play begins.")]
        [SerializeField] public bool SimulateOnPlay;
        [Tooltip("If a stationary physics object which has not been simulated yet, is hit by a moving physics object, turn on physics and respond to the collision.")]
        [SerializeField] public bool SimulateOnCollision;
        #endregion
    }
}
