/*
 * Drives a screen-space gaze reticle that follows what the camera points at, each frame, while it
 * is enabled. Update reads the player's ray hit, or casts its own ray from the main camera, and
 * compares the result with the previous frame's hotspot and interactable to switch highlights on
 * and off. Static InputManager events hide the reticle while a tracked controller is in use and
 * show it again otherwise. An A press teleports to the hotspot under the reticle. The player and
 * teleport manager are registered once, and the first registration wins.
 */
using System.Collections.Generic;
using Core.Input;
using Core.RapidPrototype;
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
    public class Reticle : Singleton<Reticle>
    {
        /// <summary>
        /// Only read in RegisterPlayer, as the canvas plane distance, so changing it after
        /// registration has no effect.
        /// </summary>
        [Tooltip("Distance from the camera in meters")] [SerializeField]
        public float ReticleDistance = 2.0f;

        /// <summary>
        /// Width and height of the square reticle; HighlightReticle multiplies both by
        /// ReticleHighlightSizeMultiplier.
        /// </summary>
        [Tooltip("Size of the reticle in camera in pixels")] [SerializeField]
        public float ReticleSize = 20;

        [Tooltip("When highlighting an object, multiply the size of the reticle by this amount.")]
        [SerializeField]
        public float ReticleHighlightSizeMultiplier = 1.5f;

        /// <summary>
        /// Limits only the fallback camera raycast in Update; when a player is registered, its ray
        /// hit is used unchanged.
        /// </summary>
        [Tooltip("The maximum distance the reticle will be activated by look-at objects.")]
        [SerializeField]
        public float ActivationDistance = 20;

        [Header("UI")] [SerializeField] public Canvas ReticleCanvas;

        [SerializeField] public RectTransform ReticleRectTransform;

        [SerializeField] public Image ReticleImage;

        [SerializeField] public Sprite defaultSprite;

        [SerializeField] public Sprite highlightSprite;

        [SerializeField] public GameObject DebugMesh;

        [Tooltip("Show debug sphere.")] public bool ShowDebug;

        /// <summary>
        /// Created in Start only when ShowDebug is set, so Debug depends on ShowDebug having been
        /// true at Start.
        /// </summary>
        private Transform debugSphere;

        /// <summary>
        /// Null when the last raycast hit nothing; it is not updated while the reticle is disabled.
        /// </summary>
        public Transform ReticleHitTransform { get; private set; }

        /// <summary>
        /// Interactables currently highlighted by the reticle; AddInteractable refuses duplicates.
        /// </summary>
        [HideInInspector] public List<RPC_Interactable> Interactables = new List<RPC_Interactable>();

        private Player player;
        private TeleportManager teleportManager;
        private PlatformManager platformManager;
        private InputManager inputManager;

        /// <summary>
        /// Reused buffer for the reticle's sizeDelta.
        /// </summary>
        private Vector2 rectTransformDelta;

        /// <summary>
        /// Each "hit" field holds this frame's result and each "lastHit" field holds the previous
        /// one; Update compares them to detect changes.
        /// </summary>
        private bool reticleHitSomething;
        private bool reticleDisabled;
        private TeleportHotspot reticleHitTeleportHotspot;
        private TeleportHotspot reticleLastHitTeleportHotspot;
        private RPC_Interactable reticleHitInteractable;
        private RPC_Interactable reticleLastHitInteractable;

        /// <summary>
        /// Tethered and Quest platforms deactivate the reticle before any event is subscribed.
        /// Otherwise the current mobile controller state is applied at once, so visibility is right
        /// without waiting for the next event.
        /// </summary>
        private void OnEnable()
        {
            platformManager = Singleton<PlatformManager>.Instance;

            if (platformManager.IsTethered || platformManager.IsQuest)
            {
                gameObject.SetActive(false);
                return;
            }

            inputManager = Singleton<InputManager>.Instance;

            reticleDisabled = false;

            // If no player exists yet, RegisterPlayer has to be called later before the player's
            // ray is used.
            if (player == null && Singleton<Player>.Instance != null)
                RegisterPlayer(Singleton<Player>.Instance);

            if (!platformManager.IsTethered)
            {
                InputManager.APress += InputManager_APress;
                InputManager.ActiveControllerChanged += GearVrActiveControllerChanged;
                InputManager.MobileControllerTrackingUpdated += GearVrControllerTrackingUpdated;
                if (inputManager != null)
                    GearVrActiveControllerChanged(inputManager.ActiveMobileController);
            }
        }

        /// <summary>
        /// Unsubscribes from the static events, which would otherwise keep calling this component
        /// after it is disabled.
        /// </summary>
        private void OnDisable()
        {
            if (!platformManager.IsTethered)
            {
                InputManager.APress -= InputManager_APress;
                InputManager.ActiveControllerChanged -= GearVrActiveControllerChanged;
                InputManager.MobileControllerTrackingUpdated -= GearVrControllerTrackingUpdated;
            }
        }

        private void Start()
        {
            if (ShowDebug)
            {
                debugSphere = Instantiate(DebugMesh, transform).transform;
                debugSphere.localScale *= 0.5f;
            }
        }

        /// <summary>
        /// A tracked controller hides the reticle; losing tracking shows it again.
        /// </summary>
        private void GearVrControllerTrackingUpdated(bool trackedStatus)
        {
            if (trackedStatus)
                ToggleReticle(false);
            else
                ToggleReticle(true);
        }

        /// <summary>
        /// Touchpad restores the reticle only when no mobile controller is tracking; controller
        /// values not listed leave the state unchanged.
        /// </summary>
        private void GearVrActiveControllerChanged(OVRInput.Controller newActiveController)
        {
            switch (newActiveController)
            {
                case OVRInput.Controller.None:
                    ToggleReticle(true);
                    break;
                case OVRInput.Controller.LTrackedRemote:
                    ToggleReticle(false);
                    break;
                case OVRInput.Controller.RTrackedRemote:
                    ToggleReticle(false);
                    break;
                case OVRInput.Controller.Touchpad:
                    if (!inputManager.MobileControllerIsTracking)
                        ToggleReticle(true);
                    break;
            }
        }

        private void ToggleReticle(bool reticleState)
        {
            if (reticleState)
                EnableReticle();
            else
                DisableReticle();
        }

        /// <summary>
        /// Teleports only on the press, not the release, and only when a manager is registered, no
        /// teleport is running and a hotspot was under the reticle on the last update.
        /// </summary>
        private void InputManager_APress(InputArgs inputArgs)
        {
            if (!inputArgs.IsPressed || teleportManager == null || teleportManager.IsTeleporting ||
                reticleHitTeleportHotspot == null) return;
            teleportManager.ReticleHotspotTeleport(reticleHitTeleportHotspot);
        }

        /// <summary>
        /// The first manager registered wins; later calls are ignored.
        /// </summary>
        public void RegisterTeleportManager(TeleportManager tpmToRegister)
        {
            if(teleportManager == null)
                teleportManager = tpmToRegister;
        }

        /// <summary>
        /// Puts the canvas in ScreenSpaceCamera mode on the player's child camera, ReticleDistance
        /// away. The player ray is switched on only if the reticle is enabled, so ray and reticle
        /// stay in step.
        /// </summary>
        public void RegisterPlayer(Player plToRegister)
        {
            if (player != null) return;
            player = plToRegister;
            ReticleCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            ReticleCanvas.worldCamera = player.GetComponentInChildren<Camera>();
            ReticleCanvas.planeDistance = ReticleDistance;
            rectTransformDelta.x = ReticleSize;
            rectTransformDelta.y = ReticleSize;
            ReticleRectTransform.sizeDelta = rectTransformDelta;
            if (!reticleDisabled)
                player.TogglePlayerRay(true);
        }

        /// <summary>
        /// New entries are highlighted only while the reticle is enabled; while it is disabled they
        /// are only recorded.
        /// </summary>
        public void AddInteractable(RPC_Interactable interactableToAdd)
        {
            if (Interactables.Contains(interactableToAdd)) return;
            Interactables.Add(interactableToAdd);
            if (Interactables.Count <= 0 || reticleDisabled) return;
            interactableToAdd.ShowSelfHighlight(true);
            HighlightReticle();
        }

        /// <summary>
        /// HideSelfHighlight receives false while the reticle is disabled. The reticle returns to
        /// its default look even if other entries remain in the list.
        /// </summary>
        public void RemoveInteractable(RPC_Interactable interactableToRemove)
        {
            if (!Interactables.Contains(interactableToRemove)) return;
            Interactables.Remove(interactableToRemove);
            interactableToRemove.HideSelfHighlight(!reticleDisabled);
            UnHighlightReticle();
        }

        public void HighlightReticle()
        {
            ReticleImage.sprite = highlightSprite;
            // Example: ReticleSize 20 with multiplier 1.5 gives a 30 by 30 reticle.
            rectTransformDelta.x = ReticleSize * ReticleHighlightSizeMultiplier;
            rectTransformDelta.y = ReticleSize * ReticleHighlightSizeMultiplier;
            ReticleRectTransform.sizeDelta = rectTransformDelta;
        }

        public void UnHighlightReticle()
        {
            ReticleImage.sprite = defaultSprite;
            rectTransformDelta.x = ReticleSize;
            rectTransformDelta.y = ReticleSize;
            ReticleRectTransform.sizeDelta = rectTransformDelta;
        }

        /// <summary>
        /// Update does nothing while disabled, so the last interactable's and hotspot's highlights
        /// are removed here and the hits are forgotten: a press then finds no hotspot, and the next
        /// enabled Update highlights whatever is under the gaze again.
        /// </summary>
        public void DisableReticle()
        {
            reticleDisabled = true;
            ReticleCanvas.gameObject.SetActive(false);
            if (player != null)
                player.TogglePlayerRay(false);
            if (reticleLastHitInteractable != null)
                RemoveInteractable(reticleLastHitInteractable);
            if (reticleLastHitTeleportHotspot != null)
                reticleLastHitTeleportHotspot.Highlight(false);
            reticleHitTeleportHotspot = null;
            reticleLastHitTeleportHotspot = null;
            reticleHitInteractable = null;
        }

        public void EnableReticle()
        {
            reticleDisabled = false;
            ReticleCanvas.gameObject.SetActive(true);
            if (player != null)
                player.TogglePlayerRay(true);
        }

        /// <summary>
        /// Runs only while the reticle is enabled.
        /// </summary>
        private void Update()
        {
            if (!reticleDisabled)
            {
                // The hotspot is cleared every frame. The last interactable is taken before the
                // new hit is read, so it holds the previous frame's result.
                reticleHitTeleportHotspot = null;
                reticleLastHitInteractable = reticleHitInteractable;

                RaycastHit hit;

                // get ray from player if it already exists
                if (player != null)
                {
                    hit = player.RayHitInfo;
                }
                // otherwise, raycast from camera
                else
                {
                    // With no hit, hit stays default and hit.transform is null, which selects the
                    // else branch below.
                    Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit,
                        ActivationDistance);
                }

                // -- NORMAL OPERATION
                if (hit.transform != null)
                {
                    reticleHitSomething = true;
                    ReticleHitTransform = hit.transform;
                    // The interactable must be on the hit collider itself, while the hotspot may
                    // sit on the collider or on any parent.
                    reticleHitInteractable = hit.collider.GetComponent<RPC_Interactable>();

                    reticleHitTeleportHotspot = hit.collider.GetComponentInParent<TeleportHotspot>();

                    Debug(hit);
                }
                else
                {
                    reticleHitSomething = false;

                    ReticleHitTransform = null;

                    reticleHitTeleportHotspot = null;

                    reticleHitInteractable = null;

                    Debug(hit);
                }

                // Must run before reticleLastHitTeleportHotspot is overwritten below, because it
                // compares against the previous frame's hotspot.
                if (teleportManager != null)
                    HighlightSelectedHotspot(reticleHitTeleportHotspot);

                // Looking at a hotspot re-applies the highlighted reticle every frame.
                if (reticleHitTeleportHotspot != null)
                {
                    reticleLastHitTeleportHotspot = reticleHitTeleportHotspot;
                    HighlightReticle();
                }
                else
                {
                    reticleLastHitTeleportHotspot = null;
                }

                if (reticleHitInteractable != null)
                {
                    // When the previous value is null because gaze came from empty space,
                    // RemoveInteractable returns at its Contains check.
                    if (reticleHitInteractable != reticleLastHitInteractable)
                    {
                        // Removing first, so its default reticle gives way to the new highlight.
                        RemoveInteractable(reticleLastHitInteractable);
                        AddInteractable(reticleHitInteractable);
                        reticleLastHitInteractable = reticleHitInteractable;
                    }
                }
                else if (reticleLastHitInteractable != null)
                {
                    RemoveInteractable(reticleLastHitInteractable);
                    reticleLastHitInteractable = null;
                }

                // With neither a hotspot nor an interactable under the gaze, the default sprite
                // and size return.
                if (reticleHitTeleportHotspot == null && reticleHitInteractable == null)
                {
                    UnHighlightReticle();
                }
            }
        }

        /// <summary>
        /// Hightlight hotspots
        /// </summary>
        private void HighlightSelectedHotspot(TeleportHotspot hitTeleportHotspot)
        {
            // Acts only on a change. Example: moving from hotspot A to B turns A off and B on;
            // moving from A to nothing only turns A off.
            if (reticleLastHitTeleportHotspot != hitTeleportHotspot)
            {
                if (reticleLastHitTeleportHotspot != null)
                {
                    reticleLastHitTeleportHotspot.Highlight(false);
                }

                if (hitTeleportHotspot != null)
                {
                    hitTeleportHotspot.Highlight(true);
                }
            }
        }

        /// <summary>
        /// Display debug sphere at raycast hit point
        /// </summary>
        private void Debug(RaycastHit hit)
        {
            // Shows the sphere at the hit point when something was hit and hides it otherwise.
            if (DebugMesh == null || !ShowDebug) return;
            if (reticleHitSomething)
            {
                debugSphere.gameObject.SetActive(true);
                debugSphere.transform.position = hit.point;
            }
            else
            {
                debugSphere.gameObject.SetActive(false);
            }
        }
    }
}
