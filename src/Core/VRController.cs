/*
 * Per-hand controller component: it registers itself as TeleportManager's left or right hand,
 * skins its mesh for the mobile headset type, and tracks the interactables in reach. As items
 * enter and leave, it drives their highlight, the controller's outline and their feedback
 * component. Removal checks interaction state and the other hand's held object and reach list
 * before hiding a highlight. Each frame it exposes the first reachable item and, unless
 * controllers update in FixedUpdate, copies the OVRInput local pose onto its transform.
 */
using Core.RapidPrototype;
using Core.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    public class VRController : MonoBehaviour
    {
        #region Public Variable Declarations
        /// <summary>
        /// Interactables in reach of this hand, in arrival order; index 0 becomes FirstGrabbable
        /// each frame.
        /// </summary>
        [HideInInspector]
        public List<RPC_Interactable> GrabbableInteractables = new List<RPC_Interactable>();        
        [SerializeField]
        private UnityEngine.XR.XRNode hand;
        [SerializeField]
        public Transform ControllerMeshTransform;
        [SerializeField]
        public bool UseCustomPointerPos;
        [SerializeField]
        public Transform CustomPointerPosition;
        #endregion

        #region Cached References
        private TeleportManager teleportManager;
        private ApplicationManager applicationManager;
        private HandManager handManager;
        private MeshFilter controllerMeshFilter;
        #endregion

        #region Velocity Storage
        private Vector3 diff;
        private Vector3 rawVel;
        private Vector3 lastPos = Vector3.zero;
        #endregion

        #region Public Properties
        /// <summary>
        /// Controller that Update reads the pose from.
        /// </summary>
        public OVRInput.Controller MobileController { get; set; }

        public Transform HeldObject { get; set; }

        public UnityEngine.XR.XRNode Hand
        {
            get { return hand; }
        }

        public Handedness CoreHand { get; private set; }

        public Vector3 Velocity { get; private set; }

        public float VelocityMag { get; private set; }

        public Vector3 Position
        {
            get { return transform.position; }
        }

        public Quaternion Rotation
        {
            get { return transform.rotation; }
        }

        public Vector3 Scale
        {
            get { return transform.localScale; }
        }

        public Vector3 Forward
        {
            get { return transform.forward; }
        }
        #endregion

        #region Private Variables
        private bool interactionsDisabled;
        /// <summary>
        /// Set in OnEnable from HandManager; RemoveInteractable reads its held object and reach
        /// list.
        /// </summary>
        private VRController otherHand;
        [HideInInspector]
        public RPC_Interactable FirstGrabbable;
        private Outline controllerOutline;
        private VRControllerHighlight controllerHighlight;
        #endregion

        #region Initialization
        /// <summary>
        /// Caches singletons, registers with TeleportManager, styles and hides the outline, picks
        /// the other hand by XR node, and swaps in the Oculus Go or Gear VR controller mesh and
        /// materials.
        /// </summary>
        private void OnEnable()
        {
            if (applicationManager == null)
                applicationManager = Singleton<ApplicationManager>.Instance;

            if (teleportManager == null)
            {
                teleportManager = Singleton<TeleportManager>.Instance;

                // Registration happens only when the manager is first cached, so a later re-enable
                // does not register again.
                if (teleportManager != null)
                    UpdateTeleportHands();
            }

            if (handManager == null)
                handManager = Singleton<HandManager>.Instance;

            controllerOutline = GetComponentInChildren<Outline>();
            controllerHighlight = GetComponentInChildren<VRControllerHighlight>();
            if (handManager)
            {
                controllerOutline.OutlineMode = handManager.HighlightMode;
                controllerOutline.OutlineColor = handManager.HighlightColor;
                controllerOutline.OutlineWidth = handManager.HighlightWidth;
            }

            HideOutline();

            controllerMeshFilter = ControllerMeshTransform.GetComponent<MeshFilter>();

            if (hand == UnityEngine.XR.XRNode.LeftHand)
            {
                CoreHand = Handedness.Left;
                otherHand = handManager.RightHand;
            }
            else if (hand == UnityEngine.XR.XRNode.RightHand)
            {
                CoreHand = Handedness.Right;
                otherHand = handManager.LeftHand;
            }

            interactionsDisabled = false;

            if (applicationManager.PlatformManager.IsOculusGo)
            {
                controllerMeshFilter.mesh = handManager.OculusGoControllerMesh;
                ControllerMeshTransform.GetComponent<MeshRenderer>().materials = handManager.OculusGoControllerMaterials.ToArray();
            }
            else
            {
                controllerMeshFilter.mesh = handManager.GearVRControllerMesh;
                ControllerMeshTransform.GetComponent<MeshRenderer>().materials = handManager.GearVRControllerMaterials.ToArray();
            }
        }

        /// <summary>
        /// Duplicates are ignored. While interactions are disabled the item is still listed but not
        /// highlighted, so EnableInteractions can highlight it later.
        /// </summary>
        public void AddInteractable(RPC_Interactable interactableToAdd)
        {
            if (!GrabbableInteractables.Contains(interactableToAdd))
            {
                GrabbableInteractables.Add(interactableToAdd);

                if (GrabbableInteractables.Count > 0 && !interactionsDisabled)
                {
                    interactableToAdd.ShowSelfHighlight(true);
                    ShowOutline();

                    if (interactableToAdd.ForceFeedbackComponent != null)
                    {
                        interactableToAdd.ForceFeedbackComponent.PlayHighlightFeedback(CoreHand, InputType.VR);
                    }
                }
            }
        }

        /// <summary>
        /// While interactions are disabled the highlight is hidden with false; otherwise it is
        /// hidden with true when the other hand holds the object or does not have it in reach. The
        /// outline goes off and unhighlight feedback plays only when this removal empties the list.
        /// </summary>
        public void RemoveInteractable(RPC_Interactable interactableToRemove)
        {
            if (GrabbableInteractables.Contains(interactableToRemove))
            {
                GrabbableInteractables.Remove(interactableToRemove);

                if (interactionsDisabled)
                {
                    interactableToRemove.HideSelfHighlight(false);
                }
                else // interactions are not disabled
                {
                    if (otherHand.HeldObject == interactableToRemove.transform) // if the other hand has this object held keep the weld cursor
                    {
                        interactableToRemove.HideSelfHighlight(true);
                    }

                    if (!otherHand.GrabbableInteractables.Contains(interactableToRemove))
                    {
                        interactableToRemove.HideSelfHighlight(true);
                    }
                }

                if (GrabbableInteractables.Count <= 0 && !interactionsDisabled)
                {
                    HideOutline();

                    if (interactableToRemove.ForceFeedbackComponent != null)
                    {
                        interactableToRemove.ForceFeedbackComponent.PlayUnHighlightFeedback(CoreHand, InputType.VR);
                    }
                }
            }
        }

        /// <summary>
        /// Simple call to turn on the controller's Outline component for highlight feedback.
        /// </summary>
        public void ShowOutline()
        {
            controllerOutline.enabled = true;
            if (controllerHighlight) controllerHighlight.ShowHighlight();
        }

        /// <summary>
        /// Turns off the controller's Outline to remove the highlight feedback.
        /// </summary>
        public void HideOutline()
        {
            controllerOutline.enabled = false;
            if (controllerHighlight) controllerHighlight.HideHighlight();
        }

        /// <summary>
        /// Hides the outline and highlights, then empties the list, so items currently in reach are
        /// forgotten and must be added again to be highlighted.
        /// </summary>
        public void DisableInteractions()
        {
            interactionsDisabled = true;
            HideOutline();

            if (GrabbableInteractables.Count > 0)
            {
                foreach (RPC_Interactable interactable in GrabbableInteractables)
                {
                    interactable.HideSelfHighlight(false); // don't hide the weld cursor if the other hand is holding it
                }
            }

            GrabbableInteractables.Clear();
        }

        /// <summary>
        /// Re-highlights only items added while disabled, since DisableInteractions emptied the
        /// list, and plays their feedback.
        /// </summary>
        public void EnableInteractions()
        {
            interactionsDisabled = false;

            if (GrabbableInteractables.Count > 0)
            {
                ShowOutline();

                foreach (RPC_Interactable interactable in GrabbableInteractables)
                {
                    interactable.ShowSelfHighlight(false);

                    if (interactable.ForceFeedbackComponent != null)
                    {
                        interactable.ForceFeedbackComponent.PlayHighlightFeedback(CoreHand, InputType.VR);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the manager's slot for this node; XR nodes other than the two hands are ignored.
        /// </summary>
        private void UpdateTeleportHands()
        {
            if (teleportManager != null)
            {
                switch (hand)
                {
                    case UnityEngine.XR.XRNode.LeftHand:
                        teleportManager.LeftHand = this;
                        break;
                    case UnityEngine.XR.XRNode.RightHand:
                        teleportManager.RightHand = this;
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        private void Update()
        {
            // Recomputed every frame; null when nothing is in reach.
            FirstGrabbable = GrabbableInteractables.Count > 0 ? GrabbableInteractables[0] : null;
            
            if(!applicationManager.PlatformManager.ControllersUseFixedUpdate)
            {
                // When controllers are not on FixedUpdate, OVRInput state is refreshed here and
                // the pose is applied as local values, relative to the parent transform.
                OVRInput.Update(); // fix for update/fixedupdate desync
                transform.localRotation = OVRInput.GetLocalControllerRotation(MobileController);
                transform.localPosition = OVRInput.GetLocalControllerPosition(MobileController);
            }
        }
    }
}
