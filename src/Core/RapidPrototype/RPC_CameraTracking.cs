/*
 * Keeps an object turned toward the main camera, held at a set distance in front of it, or both.
 * OnEnable takes the shared settings from rpcManager unless OverrideGlobal is set, registers with
 * RPCUpdateManager, caches the camera and precomputes the axis weights. ManagedUpdate then applies
 * the facing and positioning each time it is called. Settings are read only on enable, so later
 * changes to the shared values take effect at the next enable.
 */
using UnityEngine;



namespace Core.RapidPrototype
{
    public class RPC_CameraTracking : RPC_Base
    {
        [Tooltip("Override global Camera Tracking values.")]
        [SerializeField] private bool OverrideGlobal = false;


        #region Face Camera
        [Header("Face Camera")]
        [Tooltip("Set to true and this object will always face the camera.")]
        [SerializeField] private bool faceCamera = false;
        [Tooltip("Set to true for an interpolation effect on the camera follow. Set to false for 1:1 camera follow.")]
        [SerializeField] private bool faceCameraInterpolate = false;
        [Tooltip("The time it takes to interpolate to the target. Lower is faster.")]
        [SerializeField] private float faceCameraInterpolationTime = 0.25f;
        [Tooltip("Constrain Y axis of rotation (no up/down rotation, only side to side).")]
        [SerializeField] private bool constrainY = false;
        [Tooltip("Use -Z as forward direction instead of +Z")]
        [SerializeField] private bool flipZForward = false;
        #endregion


        #region In View
        [Header("Stay In View")]
        [Tooltip("Set to true and this object will always stay in view of the camera.")]
        [SerializeField] private bool keepInView = false;
        [Tooltip("Set to true for an interpolation effect on keeping the object in view. Set to false for 1:1 camera tracking.")]
        [SerializeField] private bool inViewInterpolate = true;
        [Tooltip("The time it takes to interpolate to the target. Lower is faster.")]
        [SerializeField] private float inViewInterpolationTime = 0.25f;
        [Tooltip("The distance to keep the object from the camera, in meters.")]
        [SerializeField] private float distanceFromCamera = 1f;
        [Tooltip("Offset from center of the camera to apply to the object - Up/Down/Left/Right")]
        [SerializeField] private Vector2 offsetFromCenter = Vector2.zero;
        #endregion


        /// <summary>
        /// SmoothDamp velocities persist between calls; resetting them each frame would restart the
        /// smoothing.
        /// </summary>
        private Vector3 faceCameraFwd = Vector3.zero;
        private Vector3 faceCameraVel = Vector3.zero;


        private Vector3 inViewFwd = Vector3.zero;
        private Vector3 inViewVel = Vector3.zero;


        private Vector3 adjustedOffset = Vector3.zero;
        /// <summary>
        /// Multipliers set in OnEnable. A constrainYWeight of 0 removes the vertical part of the
        /// facing direction, and a flipZForwardWeight of -1 turns the object's +Z away from the
        /// camera.
        /// </summary>
        private int constrainYWeight;
        private int flipZForwardWeight;
        private Transform cameraTransform;
        

        #region LifeCycle
        private void OnEnable()
        {
            
            
            
            
            
            // Global values win unless this object overrides them; with no rpcManager the
            // serialized values stay.
            if (!OverrideGlobal && rpcManager != null)
            {
                
                
                faceCamera = rpcManager.FaceCamera;
                faceCameraInterpolate = rpcManager.FaceCameraInterpolate;
                faceCameraInterpolationTime = rpcManager.FaceCameraInterpolationTime;
                
                
                
                
                
                
                
                
                keepInView = rpcManager.KeepInView;
                inViewInterpolate = rpcManager.InViewInterpolate;
                inViewInterpolationTime = rpcManager.InViewInterpolationTime;
                distanceFromCamera = rpcManager.DistanceFromCamera;
                offsetFromCenter = rpcManager.OffsetFromCenter;
                
                
                
                
                constrainY = rpcManager.ConstrainY;
                flipZForward = rpcManager.FlipZForward;
            }

            
            if (Singleton<RPCUpdateManager>.Instance != null)
            {
                
                Singleton<RPCUpdateManager>.Instance.AddCameraTrackingComponent(this);
            }


            
            // The offset is added in world axes, not the camera's. With offsetFromCenter (0.2, 0),
            // the object sits 0.2 m along world X whichever way the camera faces.
            adjustedOffset = new Vector3(offsetFromCenter.x, offsetFromCenter.y, 0);


            
            if (Camera.main != null)
            {
                cameraTransform = Camera.main.transform;
            }


            
            if (cameraTransform != null && faceCamera)
            {
                // Snaps to face the camera at once, so interpolation starts from a nearby
                // direction instead of the authored rotation.
                transform.LookAt(cameraTransform, transform.up);
            }


            
            // These must follow the settings copy above, since they read faceCamera, constrainY
            // and flipZForward.
            SetFreezes();

            
            SetDirectionFlip();
        }


        private void OnDisable()
        {
            
            if (Singleton<RPCUpdateManager>.Instance != null)
            {
                
                Singleton<RPCUpdateManager>.Instance.RemoveCameraTrackingComponent(this);
            }
        }
        #endregion


        #region Methods
        private void SetFreezes()
        {
            
            if (faceCamera)
            {
                constrainYWeight = constrainY ? 0 : 1;
            }
        }


        private void SetDirectionFlip()
        {
            if (faceCamera)
            {
                flipZForwardWeight = flipZForward ? -1 : 1;
            }
        }


        /// <summary>
        /// There is no Unity callback here, so this runs only when called. SmoothDamp uses
        /// Time.deltaTime, so it expects one call per frame. The camera is looked up again while
        /// missing, and nothing moves until one exists.
        /// </summary>
        public void ManagedUpdate()
        {
            #region Camera Tracking
            
            if (cameraTransform == null)
            {
                cameraTransform = Camera.main ? Camera.main.transform : null;
            }
            #endregion


            #region Face Camera
            if (cameraTransform != null)
            {
                
                if (faceCamera)
                {
                    if (faceCameraInterpolate)
                    {
                        // The smoothing starts from the direction written last frame, before the
                        // flip below was applied to it.
                        faceCameraFwd = Vector3.SmoothDamp(transform.forward * flipZForwardWeight, Vector3.Normalize(Camera.main.transform.position - transform.position), ref faceCameraVel, faceCameraInterpolationTime);
                    }
                    else
                    {
                        
                        faceCameraFwd = Vector3.Normalize(Camera.main.transform.position - transform.position);
                    }


                    
                    // Example: a direction of (0.6, 0.8, 0) becomes (0.6, 0, 0) with Y
                    // constrained, so the object turns only about the vertical axis.
                    faceCameraFwd = new Vector3(faceCameraFwd.x, constrainYWeight * faceCameraFwd.y, faceCameraFwd.z);


                    
                    transform.forward = faceCameraFwd * flipZForwardWeight;
                }
                #endregion


                #region On Screen
                
                if (keepInView)
                {
                    if (inViewInterpolate)
                    {
                        // Example: a camera at (0, 1.6, 0) looking along +Z, with
                        // distanceFromCamera 1 and no offset, gives a target of (0, 1.6, 1).
                        // SmoothDamp approaches it in roughly inViewInterpolationTime seconds.
                        inViewFwd = (cameraTransform.position + adjustedOffset) + (cameraTransform.forward * distanceFromCamera);
                        transform.position = Vector3.SmoothDamp(transform.position, inViewFwd, ref inViewVel, inViewInterpolationTime);
                    }
                    else
                    {
                        transform.position = (cameraTransform.position + adjustedOffset) + (cameraTransform.forward * distanceFromCamera);
                    }
                }
                #endregion
            }
        }
        #endregion
    }
}
