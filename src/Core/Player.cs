/*
 * Holds references that other scripts share through the player, and gives camera-based positions.
 * On enable it gets the PlatformManager singleton. When the platform is neither tethered nor Quest
 * and a Reticle exists, it registers with that Reticle. It then lifts the main camera's parent to
 * MobileOffset. While TogglePlayerRay has turned the ray on, each frame casts from the camera
 * forward, up to RayCastDistance, and stores the hit that RayHitInfo returns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;
using Core.Input;

namespace Core{
    /// <summary>
    /// The horizontal helpers scale by yZero, so a camera at (2, 1.7, -3) gives CameraZero (2, 0,
    /// -3); CameraFeet keeps the camera's x and z but takes this object's own y.
    /// </summary>
    public class Player : Singleton<Player>{

        /// <summary>
        /// Maximum distance to cast a ray from the camera. Distance directly affects performance.
        /// </summary>
        [Tooltip("Maximum distance to cast a ray from the camera. Distance directly affects performance.")]
        [SerializeField] private float RayCastDistance = 20f;

        /// <summary>
        /// Reference to the Fade image that is used for fade to black transitions.
        /// </summary>
        [SerializeField] public Image FadeImage;

        /// <summary>
        /// Reference to the Sound FX Audio Source.
        /// </summary>
        [SerializeField] public AudioSource SFXAudioSource;

        /// <summary>
        /// Reference to an object to use as a fixed grab location if using the desktop interface.
        /// </summary>
        [SerializeField] public Transform DesktopGrabAnchor;


        /// <summary>
        /// Reference to the PlatformManager instance.
        /// </summary>
        private PlatformManager platformManager;

        /// <summary>
        /// Vector that keeps only the horizontal axes.
        /// </summary>
        private Vector3 yZero = new Vector3(1,0,1);

        /// <summary>
        /// If true, casts a ray from the camera foward.
        /// </summary>
        private bool RaycastOn;
        
        /// <summary>
        /// The raycast hit information.
        /// </summary>
        private RaycastHit hit;
        
        /// <summary>
        /// Hit information from the raycast.
        /// </summary>
        public RaycastHit RayHitInfo { get { return hit; } }


        /// <summary>
        /// Register with the reticle and apply the camera height offset.
        /// </summary>
        private void OnEnable(){
            platformManager = Singleton<PlatformManager>.Instance;
            // Registration happens only on the mobile path; the Reticle singleton may be absent
            // and is checked before use.
            if(!platformManager.IsTethered && !platformManager.IsQuest && Singleton<Reticle>.Instance != null){
                Singleton<Reticle>.Instance.RegisterPlayer(this);
            }
            // Uses the platform's MobileOffset, so the default 1.6 puts the camera parent at local
            // height 1.6; the main camera must have a parent transform.
            Camera.main.transform.parent.localPosition = new Vector3(0.0f, platformManager.MobileOffset, 0.0f);
        }

        /// <summary>
        /// Camera position at the height of the player.
        /// </summary>
        public Vector3 CameraFeet{ get{ return new Vector3(CameraTransform.position.x, transform.position.y, CameraTransform.position.z); } }
        /// <summary>
        /// Camera position with the vertical axis set to zero.
        /// </summary>
        public Vector3 CameraZero{ get{ return Vector3.Scale(Camera.main.transform.position, yZero); } }
        /// <summary>
        /// Player position with the vertical axis set to zero.
        /// </summary>
        public Vector3 PlayerZero{ get{ return Vector3.Scale(transform.position, yZero); } }
        /// <summary>
        /// Quick access to camera transform.
        /// </summary>
        public Transform CameraTransform { get { return Camera.main.transform; } }

        /// <summary>
        /// Sets the flag for this.Update to send a raycast. 
        /// </summary>
        /// <param name="RayOn">If true, cast a ray.</param>
        public void TogglePlayerRay(bool RayOn){
            // Only the flag changes here; the next Update starts or stops casting.
            if(RayOn){
                RaycastOn = true;
            }else{
                RaycastOn = false;
            }
        }
       
        /// <summary>
        /// Raycast from the camera, forward.
        /// </summary>
        private void Update(){
            if(RaycastOn){
                // On a miss the out parameter is set to an empty hit, so RayHitInfo.collider is
                // null; while the ray is off, hit keeps the last result.
                Physics.Raycast(CameraTransform.position, CameraTransform.forward, out hit, RayCastDistance);
            }
        }
    }
}
