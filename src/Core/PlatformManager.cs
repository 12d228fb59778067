/*
 * Configures the headset runtime when the component is enabled and keeps platform flags that other
 * scripts read. On enable it resets the flags, sets a stationary tracking space and asks the
 * Oculus plugin whether the headset is a Go. It then adds an OVRManager, copies the inspector
 * settings onto it and applies the render scale. On a Go it also applies foveation and, if chosen,
 * the 72 Hz refresh rate. It listens for scene loads, so that when the scene named by
 * ApplicationManager.SceneToLoadOnPlay loads, it makes that scene active and places the camera
 * parent and hand manager at a height offset. Tracking events for either eye update IsTracking.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

namespace Core{
    /// <summary>
    /// Other scripts reach this component through Singleton&lt;PlatformManager&gt;.Instance and
    /// read its flags and MobileOffset from there.
    /// </summary>
    public class PlatformManager : Singleton<PlatformManager>{

        /// <summary>
        /// Reference for ApplicationManager.
        /// </summary>
        [SerializeField] public ApplicationManager ApplicationManager;
        
        /// <summary>
        /// Should the PlatformManager handle the camera offset for mobile/tethered.
        /// </summary>
        [Tooltip("Should the PlatformManager handle the camera offset for mobile/tethered.")]
        [SerializeField] private bool shouldManageOffset = true;
       
        /// <summary>
        /// Camera offset for Mobile in meters.
        /// </summary>
        [Tooltip("Camera height offset for Mobile in meters.")]
        [Range(0f, 2.5f)]
        [SerializeField] public float MobileOffset = 1.6f;

        /// <summary>
        /// Default render scale multiplier that is applied to the eye texture render resolution. 
        /// Increase to supersample and increase visual resolution, decrease to subsample and lower visual resolution.
        /// </summary>
        [Tooltip("Default render scale multiplier that is applied to the eye texture render resolution. Increase to supersample and increase visual resolution, decrease to subsample and lower visual resolution.")]
        [Range(0.6f, 2.0f)]
        [SerializeField] private float renderScale = 1f;

        /// <summary>
        /// If true, the application is running in Tethered mode and has head tracking.
        /// </summary>
        public bool IsTethered{ get; private set; }
        
        /// <summary>
        /// If true, the device is currently tracking.
        /// </summary>
        public bool IsTracking{ get; private set; }    
        
        /// <summary>
        /// If true, the application is running on an Oculus Go.
        /// </summary>
        public bool IsOculusGo{ get; private set; }    
        
        /// <summary>
        /// If true, the application is running on an Oculus Quest.
        /// </summary>
        public bool IsQuest{ get; private set; }

        /// <summary>
        /// If true, the application is running in VR.
        /// </summary>
        public bool IsVR{ get; private set; }

        /// <summary>
        /// If true, controllers are updated in FixedUpdate.
        /// </summary>
        public bool ControllersUseFixedUpdate{
            get{
                    return controllersUseFixedUpdate;
            }
        }

        /// <summary>
        /// Header groups the serialized fields below it in the Inspector; the attribute belongs to
        /// the queueAhead field that follows the doc comment.
        /// </summary>
        [Header("Oculus General Settings")]
        
        /// <summary>
        /// If true, distortion rendering work is submitted a quarter-frame early to avoid pipeline stalls and increase CPU-GPU parallelism.
        /// </summary>
        [Tooltip("If true, distortion rendering work is submitted a quarter-frame early to avoid pipeline stalls and increase CPU-GPU parallelism.")]
        [SerializeField] private bool queueAhead = true;

        /// <summary>
        /// If true, Unity will use the optimal antialiasing level for quality/performance on the current hardware.
        /// </summary>
        [Tooltip("If true, Unity will use the optimal antialiasing level for quality/performance on the current hardware.")]
        [SerializeField] private bool useRecommendedMSAALevel = true;
        
        /// <summary>
        /// If true, both eyes will see the same image, rendered from the center eye pose, saving performance.
        /// </summary>
        [Tooltip("If true, both eyes will see the same image, rendered from the center eye pose, saving performance.")]
        [SerializeField] private bool monoscopic = false;

        /// <summary>
        /// If true, the Reset View in the universal menu will cause the pose to be reset.
        /// This should generally be enabled for applications with a stationary position in the virtual world and will allow the View Reset command to
        /// place the person back to a predefined location (such as a cockpit seat).
        /// Set this to false if you have a locomotion system because resetting the view would effectively teleport the player to potentially invalid locations.
        /// </summary>
        [Tooltip("If true, the Reset View in the universal menu will cause the pose to be reset. This should generally be enabled for applications with a stationary position in the virtual world and will allow the View Reset command to place the person back to a predefined location (such as a cockpit seat). Set this to false if you have a locomotion system because resetting the view would effectively teleport the player to potentially invalid locations.")]
        [SerializeField] private bool allowRecenter = true;

        /// <summary>
        /// Specifies HMD recentering behavior when controller recenter is performed. True recenters the HMD as well, false does not.
        /// </summary>
        [Tooltip("Specifies HMD recentering behavior when controller recenter is performed. True recenters the HMD as well, false does not.")]
        [SerializeField] private bool reorientHMDOnControllerRecenter = true;

        /// <summary>
        /// The level is applied only when the plugin reports an Oculus Go headset, through
        /// SetFFRLevel in OnEnable.
        /// </summary>
        [Tooltip("Set the level of Fixed Foveated Rendering when playing on Oculus Go or Quest.")]
        [SerializeField] private OVRManager.FixedFoveatedRenderingLevel FFRLevel;

        private bool controllersUseFixedUpdate;

        /// <summary>
        /// Header belongs to setRefreshTo72hz, which is read only in OnEnable and only for a Go
        /// headset.
        /// </summary>
        [Header("Oculus Go Settings")]

        [Tooltip("Set refresh rate on Oculus Go to 72hz. If there is performance available, 72hz delivers higher quality and increased brightness.")]
        [SerializeField] private bool setRefreshTo72hz;

        /// <summary>
        /// Stored reference to camera parent. Altered with MobileOffset value.
        /// </summary>
        private Transform cameraParent;
        /// <summary>
        /// OVRManager added to this GameObject in OnEnable and configured from the serialized
        /// settings before it is enabled.
        /// </summary>
        private OVRManager ovrManager;
        /// <summary>
        /// Looked up when the play scene loads, and moved by the same offset as the camera parent
        /// so the hands stay at the raised camera's height.
        /// </summary>
        private HandManager handManager;

        /// <summary>
        /// Last height offset applied, always of the form (0, MobileOffset, 0); with the default
        /// MobileOffset of 1.6 that is (0, 1.6, 0).
        /// </summary>
        private Vector3 cameraOffset = Vector3.zero;
        private string oculusGoString = "Oculus Go";

        /// <summary>
        /// Runs on each enable; the flags are reset first, so later reads reflect only this run's
        /// detection.
        /// </summary>
        private void OnEnable(){
            IsVR = true;
            IsTethered = true;
            IsOculusGo = false;
            IsQuest = false;
            IsTethered = false;
            

            // Stationary tracking space rather than room scale; the OVRManager below also puts the
            // tracking origin at eye level.
            XRDevice.SetTrackingSpaceType(TrackingSpaceType.Stationary);
            // Only the Go flag comes from the plugin; its result gates the foveation and refresh
            // settings further down.
            IsOculusGo = OVRPlugin.GetSystemHeadsetType() == OVRPlugin.SystemHeadset.Oculus_Go;

            // The first enable adds an OVRManager to this GameObject and later enables reuse it; the
            // settings are copied onto it before enabled is set.
            if (ovrManager == null)
                ovrManager = gameObject.AddComponent<OVRManager>();

            // The render scale is applied only inside this block, after the OVRManager is set up.
            if (ovrManager != null){
                ovrManager.queueAhead = queueAhead;
                ovrManager.useRecommendedMSAALevel = useRecommendedMSAALevel;
                ovrManager.monoscopic = monoscopic;
                // With an eye-level origin the tracked head starts near the origin's height, so
                // floor height comes from MobileOffset when the scene loads.
                ovrManager.trackingOriginType = OVRManager.TrackingOrigin.EyeLevel;
                ovrManager.AllowRecenter = allowRecenter;
                ovrManager.reorientHMDOnControllerRecenter = reorientHMDOnControllerRecenter;
                ovrManager.enabled = true;

                // renderScale is limited to 0.6–2.0 in the Inspector; for example, 1.5 renders the
                // eye textures at 1.5 times the default resolution.
                SetResolutionScale(renderScale);
            }

            if (IsOculusGo){
                SetFFRLevel(FFRLevel);
                if(setRefreshTo72hz){
                    // Runs only when the Go flag and setRefreshTo72hz are both true.
                    OVRManager.display.displayFrequency = 72; 
                }
            }

            // OnDisable removes the same three handlers, so each enable and disable pair leaves no
            // subscription behind.
            SceneManager.sceneLoaded += CheckInitialSceneWasLoaded;
            InputTracking.trackingAcquired += InputTracking_trackingAcquired;
            InputTracking.trackingLost += InputTracking_trackingLost;
        }

        // Keeps from being mapped to null events when scene reloads
        private void OnDisable(){
            SceneManager.sceneLoaded -= CheckInitialSceneWasLoaded;
            InputTracking.trackingAcquired -= InputTracking_trackingAcquired;
            InputTracking.trackingLost -= InputTracking_trackingLost;

        }
        
        /// <summary>
        /// When the Initial experience scene loads, Should the RootCameraRig height be offset by the height of the camera.
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="loadMode"></param>
        private void CheckInitialSceneWasLoaded(Scene scene, LoadSceneMode loadMode){
            // Only a scene whose name matches ApplicationManager.SceneToLoadOnPlay triggers the
            // setup, so other scene loads leave the camera alone; ApplicationManager must be
            // assigned in the Inspector.
            if (scene.name == ApplicationManager.SceneToLoadOnPlay){
                // Making the loaded scene active means GameObjects created afterwards go into it.
                SceneManager.SetActiveScene(scene);

                // Camera.main and the HandManager singleton are looked up after the load, so they
                // refer to the objects that exist once the scene is in place.
                cameraParent = Camera.main.transform.parent;
                handManager = Singleton<HandManager>.Instance;

                if(shouldManageOffset){
                    if(cameraParent != null){
                        // For tethered or Quest runs the parent sits at zero and the head height
                        // comes from the tracking runtime.
                        if(IsTethered || IsQuest){
                           cameraParent.localPosition = Vector3.zero;
                        }else if(IsVR){
                            // Positional tracking is turned off and both the camera parent and the
                            // hand manager move up by MobileOffset; the default 1.6 puts both at
                            // local (0, 1.6, 0), keeping view and hands level.
                            InputTracking.disablePositionalTracking = true;
                            cameraOffset = new Vector3(0.0f ,MobileOffset, 0.0f);
                            cameraParent.localPosition = cameraOffset;
                            handManager.transform.localPosition = cameraOffset;
                        }else{
                            // Outside VR only the camera parent is raised; positional tracking and
                            // the hands are left as they are.
                            cameraOffset = new Vector3(0.0f ,MobileOffset, 0.0f);
                            cameraParent.localPosition = cameraOffset;
                        }
                    }else{ 
                        // With no parent the camera itself is raised.
                        if(!IsTethered && !IsQuest){
                          InputTracking.disablePositionalTracking = true;
                          cameraOffset = new Vector3(0.0f, MobileOffset, 0.0f);
                          Camera.main.transform.localPosition = cameraOffset;
                          handManager.transform.localPosition = cameraOffset;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only eye nodes change IsTracking; lost tracking on controllers or other nodes is
        /// ignored.
        /// </summary>
        private void InputTracking_trackingLost(XRNodeState obj){
            if (obj.nodeType == XRNode.LeftEye || obj.nodeType == XRNode.RightEye){
                IsTracking = false;
            }
        }

        private void InputTracking_trackingAcquired(XRNodeState obj){
            if (obj.nodeType == XRNode.LeftEye || obj.nodeType == XRNode.RightEye){
                IsTracking = true;
            }
        }

        /// <summary>
        /// Update the render resolution scales.
        /// </summary>
        /// <param name="newScale"></param>
        public void SetResolutionScale(float newScale){
            // Writes straight to XRSettings, so it also works at runtime; the 0.6–2.0 Range on
            // renderScale applies only to the Inspector field, not to values passed here.
            XRSettings.eyeTextureResolutionScale = newScale;
        }

        /// <summary>
        /// Update the Fixed Foveated Rendering level. This will use less GPU by reducing resolution in outer visual field.
        /// </summary>
        /// <param name="newFFRLevel"></param>
        public void SetFFRLevel(OVRManager.FixedFoveatedRenderingLevel newFFRLevel){
            // Sets a static OVRManager property, so the level applies globally rather than to the
            // instance created in OnEnable.
            OVRManager.fixedFoveatedRenderingLevel = newFFRLevel;
        }
    }
}
