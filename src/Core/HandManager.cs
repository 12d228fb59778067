/*
 * Drives both hand controllers each frame. While a hand's pointer is on, it draws a short beam
 * from the hand, raycasts along it, and passes any enabled PointAt interactable it hits to that
 * controller's grab candidates, withdrawing the previous target when the aim changes.
 * Interactables join and leave through AddInteractable and RemoveInteractable, which keep the
 * flags that decide whether pointers may show at all; distance-grab objects are compared every
 * frame against each hand's position and their own threshold. A pointer shows only when its hand
 * may raycast, the input manager's default grab hand includes that side, the hand is not holding,
 * and a PointAt interactable is registered. The hold-info overloads record what each hand holds,
 * raise ObjectGrabbedOrReleased and can hide the controller mesh, while Update relies on the line
 * renderers, ray distance and layer mask that OnEnable fetches.
 */
using UnityEngine;
using Core.Input;

namespace Core
{
    public class HandManager : Singleton<HandManager>
    {
        #region Events 

        /// <summary>
        /// Starts with an empty handler, so the raise calls in the hold-info methods need no null
        /// check when nothing is subscribed.
        /// </summary>
        public static event HandEvent ObjectGrabbedOrReleased = (Handedness g, Transform t) => { };

        #endregion

        #region Public Declarations

        /// <summary>
        /// Read only by UpdateLeftHandVisual and UpdateRightHandVisual; when false, this class
        /// never toggles the controller meshes.
        /// </summary>
        [Tooltip("Should the hand meshes hide when holding an object.")]
        [SerializeField]
        public bool HideHandsOnHold = false;
        [Tooltip("Set which hands to disable (if any). NOTE: For tethered platforms only. Mobile is already single-handed.")]
        [SerializeField]
        public Handedness DisabledHands = Handedness.None;

        /// <summary>
        /// OnEnable takes each beam from the first LineRenderer under these controllers, so each
        /// controller needs one among its children.
        /// </summary>
        [SerializeField]
        public VRController LeftHand = null;
        [SerializeField]
        public VRController RightHand = null;

        [Tooltip("Mesh to use for the left hand when on Vive.")]
        [SerializeField]
        public Mesh LeftViveControllerMesh = null;
        [Tooltip("Materials for the left Vive controller.")]
        [SerializeField]
        public System.Collections.Generic.List<Material> LeftViveControllerMaterials = new System.Collections.Generic.List<Material>();
        [Tooltip("Mesh to use for the right hand when on Vive.")]
        [SerializeField]
        public Mesh RightViveControllerMesh = null;
        [Tooltip("Materials for the right Vive controller.")]
        [SerializeField]
        public System.Collections.Generic.List<Material> RightViveControllerMaterials = new System.Collections.Generic.List<Material>();
        [Tooltip("Mesh to use for the left hand when on Oculus Rift.")]
        [SerializeField]
        public Mesh LeftOculusTouchControllerMesh = null;
        [Tooltip("Materials for the left Oculus Touch controller.")]
        [SerializeField]
        public System.Collections.Generic.List<Material> LeftOculusTouchMaterials = new System.Collections.Generic.List<Material>();
        [Tooltip("Mesh to use for the right hand when on Oculus Rift.")]
        [SerializeField]
        public Mesh RightOculusTouchControllerMesh = null;
        [Tooltip("Materials for the right Oculus Touch controller.")]
        [SerializeField]
        public System.Collections.Generic.List<Material> RightOculusTouchMaterials = new System.Collections.Generic.List<Material>();
        [Tooltip("Mesh to use for the left hand when on Oculus Quest.")]
        [SerializeField]
        public Mesh LeftOculusQuestControllerMesh = null;
        [Tooltip("Materials for the left Oculus Quest controller.")]
        [SerializeField]
        public System.Collections.Generic.List<Material> LeftOculusQuestMaterials = new System.Collections.Generic.List<Material>();
        [Tooltip("Mesh to use for the right hand when on Oculus Quest.")]
        [SerializeField]
        public Mesh RightOculusQuestControllerMesh = null;
        [Tooltip("Materials for the right Oculus Quest controller.")]
        [SerializeField]
        public System.Collections.Generic.List<Material> RightOculusQuestMaterials = new System.Collections.Generic.List<Material>();
        [Tooltip("Mesh to use for the hands when playing on GearVR.")]
        [SerializeField]
        public Mesh GearVRControllerMesh = null;
        [Tooltip("Materials for the GearVR controller.")]
        [SerializeField]
        public System.Collections.Generic.List<Material> GearVRControllerMaterials = new System.Collections.Generic.List<Material>();
        [Tooltip("Mesh to use for the hands when playing on Oculus Go.")]
        [SerializeField]
        public Mesh OculusGoControllerMesh = null;
        [Tooltip("Materials for the Oculus Go controller.")]
        [SerializeField]
        public System.Collections.Generic.List<Material> OculusGoControllerMaterials = new System.Collections.Generic.List<Material>();

        [Header("Pointer Visual Settings")]
        [Tooltip("Length of the pointer when idle (not pointing at something).")]
        [SerializeField]
        public float                    IdlePointerLength = 0.20f;
        /// <summary>
        /// Applied to both start and end width so the beam is uniform; Quest uses these tethered
        /// values too.
        /// </summary>
        [Tooltip("Width of the pointer on tethered platforms.")]
        [SerializeField]
        public float                    TetheredPointerWidth = 0.025f;
        [Tooltip("Material for pointer on tethered.")]
        [SerializeField]
        public Material                 TetheredPointerMaterial = null;
        [Tooltip("Width of the pointer on mobile platforms.")]
        [SerializeField]
        public float                    MobilePointerWidth = 0.015f;
        [Tooltip("Material for pointer on mobile.")]
        [SerializeField]
        public Material                 MobilePointerMaterial = null;

        [Header("Controller Highlight Settings")]
        [Tooltip("Highlight outline mode when an object is highlighted.")]
        [SerializeField]
        public Outline.Mode             HighlightMode = Outline.Mode.OutlineAll;
        [Tooltip("Highlight outline color.")]
        [SerializeField]
        public Color                    HighlightColor = Color.cyan;
        [Tooltip("Highlight outline line width.")]
        [SerializeField, Range(0.0f, 15.0f)]
        public float                    HighlightWidth = 8f;

        /// Properties ///

        public Transform LeftHeld { get; set; }
        /// <summary>
        /// LeftHeld and RightHeld are set by the hold-info overloads that take a transform, and a
        /// non-null value is what hides the controller mesh when HideHandsOnHold is on.
        /// </summary>
        public Transform RightHeld { get; set; }

        /// <summary>
        /// Kept separately from the held transforms: while true, that hand's pointer will not turn
        /// on and distance interactables are not added to it.
        /// </summary>
        public bool LeftIsHolding { get; set; } = false;
        public bool RightIsHolding { get; set; } = false;
        /// <summary>
        /// Set in OnEnable on tethered and Quest builds, or by the mobile tracking callback; while
        /// false, SetLeftPointer and SetRightPointer ignore every call, including ones that turn
        /// the beam off.
        /// </summary>
        public bool LeftHandIsAllowedToRaycast { get; private set; } = false;
        public bool RightHandIsAllowedToRaycast { get; private set; } = false;

        /// <summary>
        /// Transform of the collider hit this frame, or null on a miss; refreshed only while that
        /// hand's pointer is on, so it keeps its last value once the pointer stops, unless
        /// DisableHands clears it.
        /// </summary>
        public Transform LeftPointedAtTransform { get; private set; } = null;
        public Transform RightPointedAtTransform { get; private set; } = null;

        /// <summary>
        /// Only set through UpdateLastInteractionHand, and null until the first call.
        /// </summary>
        public VRController LastInteractionHand { get; private set; }

        /// <summary>
        /// While true, Update skips all raycasting and distance checks.
        /// </summary>
        public bool HandsDisabled { get; private set; } = false;

        public bool AtLeastOnePointAtInteractable
        {
            get
            {
                return atleastOnePointAtInteractable;
            }
        }

        #endregion

        #region Private Declarations

        /// <summary>
        /// Index 0 of each line is the ray start and index 1 is its end, both rewritten each frame
        /// in Update.
        /// </summary>
        LineRenderer leftHandPointer = null;
        LineRenderer rightHandPointer = null;

        InputManager inputManager = null;
        ApplicationManager applicationManager = null;

        /// <summary>
        /// Decides whether Update raycasts for that hand; every method here changes it together
        /// with the renderer's enabled flag.
        /// </summary>
        bool leftPointerOn = false;
        bool rightPointerOn = false;

        /// <summary>
        /// Recomputed every frame, either from the controller's custom pointer transform or from
        /// the controller itself.
        /// </summary>
        Transform leftHandRayStartTransform = null;
        Transform rightHandRayStartTransform = null;

        /// <summary>
        /// Stays 0 until OnEnable copies it from the input manager.
        /// </summary>
        float rayDistance = 0f;
        LayerMask raycastLayerMask;

        Vector3 leftPointerFwd;
        Vector3 rightPointerFwd;

        /// <summary>
        /// The interactable component on the collider hit last; it can be non-null even when that
        /// component is disabled or not a PointAt type.
        /// </summary>
        RapidPrototype.RPC_Interactable leftInteractTarget = null;
        RapidPrototype.RPC_Interactable rightInteractTarget = null;

        /// <summary>
        /// Holds the current target from the start of each ray pass, so Update can tell when the
        /// aim moves to a different object.
        /// </summary>
        RapidPrototype.RPC_Interactable previousLeftInteractTarget = null;
        RapidPrototype.RPC_Interactable previousRightInteractTarget = null;

        /// <summary>
        /// True while at least one registered interactable has GrabType PointAt; no pointer can
        /// turn on while this is false.
        /// </summary>
        bool atleastOnePointAtInteractable = false;

        System.Collections.Generic.List<RapidPrototype.RPC_Interactable> interactableObjects = new System.Collections.Generic.List<RapidPrototype.RPC_Interactable>();
        /// <summary>
        /// Subset of the registry with GrabType Distance, scanned every frame in Update.
        /// </summary>
        bool atLeastOneDistanceInteractable = false;
        System.Collections.Generic.List<RapidPrototype.RPC_Interactable> distanceInteractables = new System.Collections.Generic.List<RapidPrototype.RPC_Interactable>();
        /// <summary>
        /// 1000 marks a hand that the default grab hand excludes; it fails any DistanceThreshold
        /// below 1000, so such a hand is never offered the object.
        /// </summary>
        float leftHandInteractDistance = 1000f;
        float rightHandInteractDistance = 1000f;

        #endregion

        #region Core Functions

        // Use this for initialization
        void OnEnable()
        {
            // Clears hold and disable state left from a previous enable.
            LeftHeld = null;
            RightHeld = null;
            HandsDisabled = false;

            // ApplicationManager must already exist, because the input manager and the platform
            // checks are read through it.
            applicationManager = Singleton<ApplicationManager>.Instance;
            inputManager = applicationManager.InputManager;

            // The teleport event is static and subscribed through the type, so this only runs when
            // a TeleportManager instance exists.
            if (Singleton<TeleportManager>.Instance != null)
            {
                TeleportManager.TeleportVisualActive += this.TogglePointersForTeleport;
            }

            leftHandPointer = LeftHand.GetComponentInChildren<LineRenderer>();
            rightHandPointer = RightHand.GetComponentInChildren<LineRenderer>();

            // Beams start hidden and appear only when a pointer setter or the teleport callback
            // turns them on.
            leftHandPointer.enabled = false;
            rightHandPointer.enabled = false;

            // Tethered and Quest builds take raycast permission from the default grab hand; any
            // other grab-hand value leaves both flags as they were, which is false on the first
            // enable.
            if (applicationManager.PlatformManager.IsTethered || applicationManager.PlatformManager.IsQuest)
            {
                leftHandPointer.startWidth = TetheredPointerWidth;
                leftHandPointer.endWidth = TetheredPointerWidth;
                leftHandPointer.material = TetheredPointerMaterial;

                rightHandPointer.startWidth = TetheredPointerWidth;
                rightHandPointer.endWidth = TetheredPointerWidth;
                rightHandPointer.material = TetheredPointerMaterial;

                switch (inputManager.DefaultGrabHand)
                {
                    case Handedness.Both:
                        LeftHandIsAllowedToRaycast = true;
                        RightHandIsAllowedToRaycast = true;
                        break;
                    case Handedness.Left:
                        LeftHandIsAllowedToRaycast = true;
                        RightHandIsAllowedToRaycast = false;
                        break;
                    case Handedness.Right:
                        RightHandIsAllowedToRaycast = true;
                        LeftHandIsAllowedToRaycast = false;
                        break;
                }
            }
            else // Mobile
            {
                // On mobile, raycast permission is not set here; it comes from the tracking
                // callback applied just below.
                leftHandPointer.startWidth = MobilePointerWidth;
                leftHandPointer.endWidth = MobilePointerWidth;
                leftHandPointer.material = MobilePointerMaterial;

                rightHandPointer.startWidth = MobilePointerWidth;
                rightHandPointer.endWidth = MobilePointerWidth;
                rightHandPointer.material = MobilePointerMaterial;
            }

            // Subscribes first, then applies the current tracking state at once, so the hands are
            // set up correctly without waiting for the next change.
            InputManager.MobileControllerTrackingUpdated += this.MobileControllerTrackingUpdated;

            if (inputManager != null)
            {
                MobileControllerTrackingUpdated(inputManager.MobileControllerIsTracking);
            }

            transform.localPosition = new Vector3(0.0f, Singleton<PlatformManager>.Instance.MobileOffset, 0.0f);

            // Ray distance and layer mask are copied once, so later changes on the input manager
            // are not seen until the next enable.
            if (inputManager != null)
            {
                rayDistance = inputManager.ControllerRayDistance;
                raycastLayerMask = inputManager.InteractionLayerMask;
            }
        }

        private void OnDisable()
        {
            // Unsub from any singleton that it may be sub'ed to, in order to have no issues when returning to hall, which will destroy the singletons.

            if (Singleton<TeleportManager>.Instance != null)
            {
                // A static event would otherwise keep this instance and call into it after it is
                // disabled.
                TeleportManager.TeleportVisualActive -= this.TogglePointersForTeleport;
            }

            InputManager.MobileControllerTrackingUpdated -= this.MobileControllerTrackingUpdated;
        }

        void MobileControllerTrackingUpdated(bool trackedStatus)
        {
            // Only the hand whose remote matches ConnectedGearVRController is activated; the other
            // hand is deactivated. Raycast permission is granted before SetLeftPointer and
            // SetRightPointer turn a pointer on, and withdrawn after they turn one off, because
            // those setters ignore calls while permission is false.
            if (trackedStatus)
            {
                if (applicationManager.InputManager.ConnectedGearVRController == OVRInput.Controller.LTrackedRemote)
                {
                    LeftHand.gameObject.SetActive(true);
                    LeftHandIsAllowedToRaycast = true;
                    LeftHand.MobileController = OVRInput.Controller.LTrackedRemote;
                    SetLeftPointer(true);
                }
                else
                {
                    LeftHand.gameObject.SetActive(false);
                    SetLeftPointer(false);
                    LeftHandIsAllowedToRaycast = false;
                }

                if (applicationManager.InputManager.ConnectedGearVRController == OVRInput.Controller.RTrackedRemote)
                {
                    RightHand.gameObject.SetActive(true);
                    RightHandIsAllowedToRaycast = true;
                    RightHand.MobileController = OVRInput.Controller.RTrackedRemote;
                    SetRightPointer(true);
                }
                else
                {
                    RightHand.gameObject.SetActive(false);
                    SetRightPointer(false);
                    RightHandIsAllowedToRaycast = false;
                }
            }
            else
            {
                // When tracking is lost, both hands are deactivated and barred from raycasting,
                // once their pointers are off.
                TogglePointers(false);

                LeftHand.gameObject.SetActive(false);
                LeftHandIsAllowedToRaycast = false;
                RightHand.gameObject.SetActive(false);
                RightHandIsAllowedToRaycast = false;
            }
        }

        /// <summary>
        /// Duplicates are ignored. Only the first PointAt registration calls TogglePointers(true),
        /// and that call still passes through the per-hand gates.
        /// </summary>
        public void AddInteractable(RapidPrototype.RPC_Interactable interactObjectToAdd)
        {
            if (!interactableObjects.Contains(interactObjectToAdd))
            {
                interactableObjects.Add(interactObjectToAdd);

                if (interactObjectToAdd.GrabType == GrabType.PointAt && !atleastOnePointAtInteractable)
                {
                    atleastOnePointAtInteractable = true;
                    TogglePointers(true);
                }

                // Distance objects go into both lists, the full registry and the per-frame
                // distance list.
                if (interactObjectToAdd.GrabType == GrabType.Distance)
                {
                    if (!distanceInteractables.Contains(interactObjectToAdd))
                    {
                        distanceInteractables.Add(interactObjectToAdd);
                    }

                    if (!atLeastOneDistanceInteractable)
                    {
                        atLeastOneDistanceInteractable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Unknown objects are ignored. After a removal, both flags are rebuilt by scanning the
        /// remaining registry, because other objects of the same grab type may still be registered.
        /// For example, with two PointAt objects registered, removing one finds the other, so the
        /// pointers stay on.
        /// </summary>
        public void RemoveInteractable(RapidPrototype.RPC_Interactable interactObjectToRemove)
        {
            if (interactableObjects.Contains(interactObjectToRemove))
            {
                interactableObjects.Remove(interactObjectToRemove);

                if (distanceInteractables.Contains(interactObjectToRemove))
                {
                    distanceInteractables.Remove(interactObjectToRemove);
                }

                atLeastOneDistanceInteractable = false;
                atleastOnePointAtInteractable = false;

                if (interactableObjects.Count > 0)
                {
                    foreach (RapidPrototype.RPC_Interactable rpc in interactableObjects)
                    {
                        if (rpc.GrabType == GrabType.Distance)
                        {
                            atLeastOneDistanceInteractable = true;
                        }
                        if (rpc.GrabType == GrabType.PointAt)
                        {
                            atleastOnePointAtInteractable = true;
                        }
                    }
                }

                // Pointers are hidden only once no PointAt object is left.
                if (!atleastOnePointAtInteractable)
                {
                    TogglePointers(false);
                }
            }
        }

        /// <summary>
        /// Toggles both the left and right pointers. Will only go through, however,
        /// if the default grab hand property of the InputManager is NOT none.
        /// </summary>
        /// <param name="state"></param>
        public void TogglePointers(bool state)
        {
            // Only toggle if we allow a point
            if (inputManager != null)
            {
                // The default grab hand picks which side's setter is called; any other value, or a
                // missing input manager, does nothing.
                switch (inputManager.DefaultGrabHand)
                {
                    case Handedness.Both:
                        SetLeftPointer(state);
                        SetRightPointer(state);
                        break;
                    case Handedness.Left:
                        SetLeftPointer(state);
                        break;
                    case Handedness.Right:
                        SetRightPointer(state);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Turning on requires raycast permission, a default grab hand of Both or Left, no held
        /// object and a registered PointAt interactable. Turning off needs only the first two. For
        /// example, with Right as the default grab hand, SetLeftPointer(false) leaves the left beam
        /// untouched.
        /// </summary>
        public void SetLeftPointer(bool state)
        {
            if (LeftHandIsAllowedToRaycast)
            {
                if (inputManager.DefaultGrabHand == Handedness.Both || inputManager.DefaultGrabHand == Handedness.Left)
                {
                    if (state)
                    {
                        if (!LeftIsHolding && atleastOnePointAtInteractable)
                        {
                            leftPointerOn = true;
                            leftHandPointer.enabled = true;
                        }
                    }
                    else
                    {
                        leftPointerOn = false;
                        leftHandPointer.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same gates as SetLeftPointer, applied to the right hand and to Right or Both.
        /// </summary>
        public void SetRightPointer(bool state)
        {
            if (RightHandIsAllowedToRaycast)
            {
                if (inputManager.DefaultGrabHand == Handedness.Both || inputManager.DefaultGrabHand == Handedness.Right)
                {
                    if (state)
                    {
                        if (!RightIsHolding && atleastOnePointAtInteractable)
                        {
                            rightPointerOn = true;
                            rightHandPointer.enabled = true;
                        }
                    }
                    else
                    {
                        rightPointerOn = false;
                        rightHandPointer.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// A special instance of the TogglePointers function that's used for Teleporting.
        /// Will override pointer settings in order to properly display the teleporting 
        /// line and visual.
        /// </summary>
        /// <param name="isActive"></param>
        public void TogglePointersForTeleport(bool isActive)
        {
            // While the teleport visual is active, both beams are hidden whatever their
            // permissions, and clearing the on flags stops Update raycasting for them.
            if (isActive)
            {
                leftPointerOn = false;
                if (leftHandPointer)
                {
                    leftHandPointer.enabled = false;
                }

                rightPointerOn = false;
                if (rightHandPointer)
                {
                    rightHandPointer.enabled = false;
                }
            }
            else
            {
                // When the teleport visual ends, beams come back only under the same gates as the
                // pointer setters. The renderers are checked before use because this is driven by
                // an external event.
                if (atleastOnePointAtInteractable)
                {
                    if (LeftHandIsAllowedToRaycast)
                    {
                        if (inputManager.DefaultGrabHand == Handedness.Both || inputManager.DefaultGrabHand == Handedness.Left)
                        {
                            if (!LeftIsHolding)
                            {
                                leftPointerOn = true;
                                if (leftHandPointer)
                                {
                                    leftHandPointer.enabled = true;
                                }
                            }
                        }
                    }

                    if (RightHandIsAllowedToRaycast)
                    {
                        if (inputManager.DefaultGrabHand == Handedness.Both || inputManager.DefaultGrabHand == Handedness.Right)
                        {
                            if (!RightIsHolding)
                            {
                                rightPointerOn = true;
                                if (rightHandPointer)
                                {
                                    rightHandPointer.enabled = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void DisableHands()
        {
            // Set first, so Update stops touching targets immediately.
            HandsDisabled = true;

            // Only hands whose objects are active have their targets and pointed-at transform
            // cleared and their interactions disabled.
            if (LeftHand.gameObject.activeSelf)
            {
                leftInteractTarget = null;
                previousLeftInteractTarget = null;
                LeftPointedAtTransform = null;
                LeftHand.DisableInteractions();
            }

            if (RightHand.gameObject.activeSelf)
            {
                rightInteractTarget = null;
                previousRightInteractTarget = null;
                RightPointedAtTransform = null;
                RightHand.DisableInteractions();
            }

            // Pointers are hidden only if any could have been shown.
            if (atleastOnePointAtInteractable)
            {
                TogglePointers(false);
            }
        }

        public void EnableHands()
        {
            // Does nothing unless DisableHands ran, so repeated calls do not re-toggle the
            // pointers.
            if (HandsDisabled)
            {
                HandsDisabled = false;

                if (LeftHand.gameObject.activeSelf)
                {
                    LeftHand.EnableInteractions();
                }

                if (RightHand.gameObject.activeSelf)
                {
                    RightHand.EnableInteractions();
                }

                if (atleastOnePointAtInteractable)
                {
                    // Shows pointers again through the usual gates, so a holding hand still gets
                    // none.
                    TogglePointers(true);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            // All per-frame work, pointers and distance checks alike, is skipped while the hands
            // are disabled.
            if (!HandsDisabled)
            {
                if (leftPointerOn)
                {
                    leftHandRayStartTransform = LeftHand.UseCustomPointerPos ? LeftHand.CustomPointerPosition : LeftHand.transform;

                    // The beam is drawn at idle length first and pulled to the hit point only when
                    // a PointAt interactable is hit.
                    leftHandPointer.SetPosition(0, leftHandRayStartTransform.position);
                    leftPointerFwd = leftHandRayStartTransform.forward * IdlePointerLength;
                    leftHandPointer.SetPosition(1, leftHandRayStartTransform.position + leftPointerFwd);

                    // Saves last frame's target before the raycast replaces the current one.
                    previousLeftInteractTarget = leftInteractTarget;

                    RaycastHit hit;
                    // The bool result is unused; on a miss hit.collider is null, which the next
                    // line turns into a null pointed-at transform.
                    Physics.Raycast(leftHandRayStartTransform.position, leftHandRayStartTransform.forward, out hit, rayDistance, raycastLayerMask);

                    LeftPointedAtTransform = hit.collider == null ? null : hit.collider.transform;

                    // Change pointer on WVR if hit an interaction
                    if (LeftPointedAtTransform != null)
                    {
                        // GetComponent looks only on the hit collider's own object, so an
                        // interactable on a parent is not found.
                        leftInteractTarget = LeftPointedAtTransform.GetComponent<RapidPrototype.RPC_Interactable>();

                        // If we have the component and it's enabled
                        if (leftInteractTarget != null && leftInteractTarget.enabled)
                        {
                            // Only PointAt targets extend the beam and are handed to the
                            // controller; other grab types are left to the distance pass below.
                            if (leftInteractTarget.GrabType == GrabType.PointAt)
                            {
                                leftHandPointer.SetPosition(1, hit.point);

                                // On a change of target, the new one is added before the old one
                                // is withdrawn. For example, moving the aim from A to B adds B,
                                // then removes A.
                                if (leftInteractTarget != previousLeftInteractTarget)
                                {
                                    LeftHand.AddInteractable(leftInteractTarget);
                                    LeftHand.RemoveInteractable(previousLeftInteractTarget);
                                    previousLeftInteractTarget = leftInteractTarget;
                                }
                            }
                        }
                        else
                        {
                            // The hit object has no interactable, or it is disabled, so the last
                            // target is withdrawn from the controller.
                            if (previousLeftInteractTarget != null)
                            {
                                LeftHand.RemoveInteractable(previousLeftInteractTarget);
                                previousLeftInteractTarget = null;
                            }
                        }
                    }
                    else
                    {
                        // Nothing was hit, so the target kept from the last frame is withdrawn and
                        // cleared.
                        if (leftInteractTarget != null)
                        {
                            LeftHand.RemoveInteractable(leftInteractTarget);
                            leftInteractTarget = null;
                        }
                    }
                }

                if (rightPointerOn)
                {
                    // Same pass as the left hand, using the right controller, beam and targets.
                    rightHandRayStartTransform = RightHand.UseCustomPointerPos ? RightHand.CustomPointerPosition : RightHand.transform;

                    rightHandPointer.SetPosition(0, rightHandRayStartTransform.position);
                    rightPointerFwd = rightHandRayStartTransform.forward * IdlePointerLength;
                    rightHandPointer.SetPosition(1, rightHandRayStartTransform.position + rightPointerFwd);

                    previousRightInteractTarget = rightInteractTarget;

                    RaycastHit hit;
                    Physics.Raycast(rightHandRayStartTransform.position, rightHandRayStartTransform.forward, out hit, rayDistance, raycastLayerMask);

                    RightPointedAtTransform = hit.collider == null ? null : hit.collider.transform;

                    // Change pointer on WVR if hit an interaction
                    if (RightPointedAtTransform != null)
                    {
                        rightInteractTarget = RightPointedAtTransform.GetComponent<RapidPrototype.RPC_Interactable>();

                        // If we have the component and it's enabled
                        if (rightInteractTarget != null && rightInteractTarget.enabled)
                        {
                            if (rightInteractTarget.GrabType == GrabType.PointAt)
                            {
                                rightHandPointer.SetPosition(1, hit.point);

                                if (rightInteractTarget != previousRightInteractTarget)
                                {
                                    RightHand.AddInteractable(rightInteractTarget);
                                    RightHand.RemoveInteractable(previousRightInteractTarget);
                                    previousRightInteractTarget = rightInteractTarget;
                                }
                            }
                        }
                        else
                        {
                            if (previousRightInteractTarget != null)
                            {
                                RightHand.RemoveInteractable(previousRightInteractTarget);
                                previousRightInteractTarget = null;
                            }
                        }
                    }
                    else
                    {
                        if (rightInteractTarget != null)
                        {
                            RightHand.RemoveInteractable(rightInteractTarget);
                            rightInteractTarget = null;
                        }
                    }
                }

                // For each distance interactable, each allowed hand gains it as a candidate within
                // DistanceThreshold and loses it beyond. For example, with a threshold of 0.3, a
                // left hand at 0.25 gets the object; once it moves to 0.4, the object is removed
                // again.
                if (atLeastOneDistanceInteractable)
                {
                    foreach (RapidPrototype.RPC_Interactable interact in distanceInteractables)
                    {
                        switch (inputManager.DefaultGrabHand)
                        {
                            case Handedness.Both:
                                leftHandInteractDistance = Vector3.Distance(LeftHand.Position, interact.Position);
                                rightHandInteractDistance = Vector3.Distance(RightHand.Position, interact.Position);
                                break;
                            case Handedness.Left:
                                leftHandInteractDistance = Vector3.Distance(LeftHand.Position, interact.Position);
                                rightHandInteractDistance = 1000f;
                                break;
                            case Handedness.Right:
                                leftHandInteractDistance = 1000f;
                                rightHandInteractDistance = Vector3.Distance(RightHand.Position, interact.Position);
                                break;
                        }

                        // The comparison is inclusive, so a distance exactly equal to the
                        // threshold still counts as in range.
                        if (leftHandInteractDistance <= interact.DistanceThreshold)
                        {
                            // A holding hand is offered no new candidates, but one already in its
                            // set stays until it leaves range.
                            if (!LeftIsHolding && !LeftHand.GrabbableInteractables.Contains(interact))
                            {
                                LeftHand.AddInteractable(interact);
                            }
                        }
                        else
                        {
                            if (LeftHand.GrabbableInteractables.Contains(interact))
                            {
                                LeftHand.RemoveInteractable(interact);
                            }
                        }

                        if (rightHandInteractDistance <= interact.DistanceThreshold)
                        {
                            if (!RightIsHolding && !RightHand.GrabbableInteractables.Contains(interact))
                            {
                                RightHand.AddInteractable(interact);
                            }
                        }
                        else
                        {
                            if (RightHand.GrabbableInteractables.Contains(interact))
                            {
                                RightHand.RemoveInteractable(interact);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Custom Functions

        /// <summary>
        /// Updates Left hand grabbed objects, makes Left hand controller visual invisible, and triggers event.
        /// </summary>
        public void UpdateLeftHandHoldInfo(Transform leftHeld)
        {
            // The transform-only overload leaves LeftIsHolding unchanged. HeldObject is set before
            // the event, so handlers that read the controller already see the new value, and the
            // event carries null when null is passed in.
            LeftHeld = leftHeld;
            LeftHand.HeldObject = LeftHeld;
            ObjectGrabbedOrReleased(Handedness.Left, LeftHeld);
            UpdateLeftHandVisual();
        }

        /// <summary>
        /// Updates Right hand grabbed objects, makes Right hand controller visual invisible, and triggers event.
        /// </summary>
        public void UpdateRightHandHoldInfo(Transform rightHeld)
        {
            // Right-hand counterpart of the transform-only overload; RightIsHolding is left
            // unchanged.
            RightHeld = rightHeld;
            RightHand.HeldObject = RightHeld;
            ObjectGrabbedOrReleased(Handedness.Right, RightHeld);
            UpdateRightHandVisual();
        }

        /// <summary>
        /// Updates Left hand grabbed objects and held status, makes Left hand controller visual invisible, and triggers event.
        /// </summary>
        public void UpdateLeftHandHoldInfo(Transform leftHeld, bool leftIsHolding)
        {
            // Updates the transform and the holding flag together, so pointer gating and distance
            // checks follow the grab from the next frame.
            LeftHeld = leftHeld;
            LeftHand.HeldObject = LeftHeld;
            LeftIsHolding = leftIsHolding;
            ObjectGrabbedOrReleased(Handedness.Left, LeftHeld);
            UpdateLeftHandVisual();
        }

        /// <summary>
        /// Updates Right hand grabbed objects and held status, makes Right hand controller visual invisible, and triggers event.
        /// </summary>
        public void UpdateRightHandHoldInfo(Transform rightHeld, bool rightIsHolding)
        {
            RightHeld = rightHeld;
            RightHand.HeldObject = RightHeld;
            RightIsHolding = rightIsHolding;
            ObjectGrabbedOrReleased(Handedness.Right, RightHeld);
            UpdateRightHandVisual();
        }

        /// <summary>
        /// Updates Left hand held status and visual status. 
        /// Currently used when client grabs to make control visual not show
        /// </summary>
        public void UpdateLeftHandHoldInfo(bool leftIsHolding)
        {
            // Leaves LeftHeld untouched, so the mesh visibility below still follows the existing
            // LeftHeld rather than this flag.
            LeftIsHolding = leftIsHolding;
            UpdateLeftHandVisual();
        }

        /// <summary>
        /// Updates Right hand held status and visual status. 
        /// Currently used when client grabs to make control visual not show
        /// </summary>
        public void UpdateRightHandHoldInfo(bool rightIsHolding)
        {
            RightIsHolding = rightIsHolding;
            UpdateRightHandVisual();
        }

        /// <summary>
        /// Updates visual status of Left hand controller.
        /// </summary>
        private void UpdateLeftHandVisual()
        {
            // Hides the controller mesh object while something is held and shows it otherwise;
            // when HideHandsOnHold is false, the mesh is left as it is.
            if (HideHandsOnHold)
            {
                if (LeftHeld != null)
                {
                    LeftHand.ControllerMeshTransform.gameObject.SetActive(false);
                }
                else
                {
                    LeftHand.ControllerMeshTransform.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Updates visual status of Right hand controller.
        /// </summary>
        private void UpdateRightHandVisual()
        {
            // Same rule as the left hand, driven by RightHeld.
            if (HideHandsOnHold)
            {
                if (RightHeld != null)
                {
                    RightHand.ControllerMeshTransform.gameObject.SetActive(false);
                }
                else
                {
                    RightHand.ControllerMeshTransform.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Updates which hand interacted last. Used with client grab.
        /// </summary>
        public void UpdateLastInteractionHand(VRController interactionHand)
        {
            LastInteractionHand = interactionHand;
        }

        #endregion

        #region Delegates & Structs 

        /// <summary>
        /// Signature of ObjectGrabbedOrReleased: the hand that changed and its held transform,
        /// which may be null.
        /// </summary>
        public delegate void HandEvent(Handedness hand, Transform objectTransform);

        #endregion
    }
}
