/*
 * Connects each enabled interactable to the input events for the configured grab button and hand,
 * and turns every press or release into a BeginGrab or EndGrab call for subclasses. OnEnable runs
 * after RPC_Base.Awake on the same object and depends on the manager references and flags set
 * there. It copies global pickup and outline settings from RPCManager unless this object overrides
 * them, caches the optional sibling components, and subscribes either to VR button events or,
 * outside VR, to the gamepad interaction event. OnDisable reverses those subscriptions by going
 * through the same branches. GrabAction stores the input, drops it while teleporting, records
 * which hand acted and then calls the virtual hook.
 */
using System;
using UnityEngine;
using Core.Input;

namespace Core.RapidPrototype
{
	/// <summary>
	/// Base of all interactable RPCs. This script handles observance of all Input signals for PC/Quest/VR
	/// and has their respective calls which can be overridden.
	/// </summary>
	[RequireComponent(typeof(Outline))]
	public class RPC_Base_Interactable : RPC_Base
	{
		//reference get
		public RPC_Physics PhysicsComponent { get; private set; }
		/// <summary>
		/// Each of these is set again with GetComponent on every OnEnable and is null when that
		/// component isn't on this object, so check for null before use.
		/// </summary>
		public RPC_ForceFeedback ForceFeedbackComponent { get; private set; }
		public RPC_Animation AnimationComponent { get; private set; }
		public RPC_SFX SfxComponent { get; private set; }
		public RPC_InteractionBridge InteractionBridgeComponent { get; private set; }
		public RPC_InteractionBridgeAdvanced InteractionBridgeAdvancedComponent { get; private set; }
		public RPC_VO VoiceOverComponent { get; private set; }
		/// <summary>
		/// RequireComponent(typeof(Outline)) makes Unity add an Outline with this component, so
		/// this is normally set.
		/// </summary>
		public Outline OutlineComponent { get; private set; }       

		//protected reference pass to children
		protected VRController GrabbingHand;  //VRController which is being interacted with
		/// <summary>
		/// GrabbingHand and NonGrabbingHand are set together, only on a press from a left or right
		/// input. A gamepad press (Handedness.None) leaves them at their previous values, which may
		/// be null.
		/// </summary>
		protected VRController NonGrabbingHand;   //VRController which is not doing the interaction
		/// <summary>
		/// Set only on release. Like the grab hands, it is left unchanged for Handedness.None.
		/// </summary>
		protected VRController ReleasingHand;
		/// <summary>
		/// Written at the start of every GrabAction call, including calls that are then dropped
		/// while teleporting.
		/// </summary>
		protected InputArgs InputInfo;

		#region Global Component Settings
		/// <summary>
		/// If set to true, this component will override the default global variables for pickup components
		/// on the InputManager in ApplicationManager.
		/// </summary>
		[Tooltip("If set to true, this component will override the default global variables for pickup components on the InputManager in ApplicationManager.")]
		[SerializeField] public bool OverrideGlobal;

		/// <summary>
		/// When we release an object, does it reparent under it's original parent, or get parented under the world (no parent).
		/// </summary>
		[Tooltip("When we release an object, does it reparent under it's original parent, or get parented under the world (no parent).")]
		[SerializeField] public bool ReParentOnRelease;

		/// <summary>
		/// This object should highlight the controllers, indicating it can be grabbed, when the grab condition is
		/// met.
		/// </summary>
		[Tooltip("This object should highlight the controllers, indicating it can be grabbed, when the grab condition is met.")]
		[SerializeField] public bool ShouldHighlight = true;

		/// <summary>
		/// When the controller is highlighted, this object should highlight self as well.
		/// </summary>
		[Tooltip("When the controller is highlighted, this object should highlight self as well.")]
		[SerializeField] public bool SelfHighlight;

		/// <summary>
		/// Method to use to pickup this object. In order of fastest to slowest performance: Overlap, PointAt, Distance.
		/// </summary>
		[Tooltip("Method to use to pickup this object. In order of fastest to slowest performance: Overlap, PointAt, Distance.")]
		[SerializeField] public GrabType GrabType = GrabType.Overlap;

		/// <summary>
		/// When picked up, should the object attach to the hand instantly, or smoothly snap to the hand via interpolation.
		/// </summary>
		[Tooltip("When picked up, should the object attach to the hand instantly, or smoothly snap to the hand via interpolation.")]
		[SerializeField] public GrabMotion GrabMotion;

		/// <summary>
		/// When GrabType is set to 'Overlap', this defines the maximum distance that distance-activated interaction/grab will work.
		/// </summary>
		[Tooltip("When GrabType is set to 'Overlap', this defines the maximum distance that distance-activated interaction/grab will work.")]
		[SerializeField] public float DistanceThreshold = 0.3f;

		/// <summary>
		/// When released, should the object stay where it is, or snap back to it's original position.
		/// </summary>
		[Tooltip("When released, should the object stay where it is, or snap back to it's original position.")]
		[SerializeField] public ReleaseType ReleaseType = ReleaseType.SnapBack;

		/// <summary>
		/// How quickly should any interpolating/snapping happen (in seconds).
		/// </summary>
		[Tooltip("How quickly should any interpolating/snapping happen (in seconds).")]
		[SerializeField] public float SnapSpeed = 0.75f;

		/// <summary>
		/// When picked up, should the object keep it's offset from the hand, or take the position of the hand.
		/// When the Grab Motion is set to Interpolate, this setting is ignored.
		/// </summary>
		[Tooltip("When picked up, should the object keep it's offset from the hand, or take the position of the hand. "
		       + "When the Grab Motion is set to Interpolate, this setting is ignored.")]
		[SerializeField] public GrabAttachment GrabAttachment = GrabAttachment.KeepOffset;

		/// <summary>
		/// Highlight outline color.
		/// </summary>
		[Tooltip("Highlight outline color.")][SerializeField] public Color HighlightColor = Color.white;
		/// <summary>
		/// Highlight outline mode when an object is highlighted.
		/// </summary>
		[Tooltip("Highlight outline mode when an object is highlighted.")] [SerializeField] public Outline.Mode HighlightMode;
		/// <summary>
		/// Highlight outline line width.
		/// </summary>
		[Tooltip("Highlight outline line width.")] [SerializeField] [Range(0, 15)] public float HighlightWidth = 8;
		/// <summary>
		/// If set to true, the highlight values below will override the default global highlight values on RPC_Manager. 
		/// </summary>
		[Tooltip("If set to true, the highlight values below will override the default global highlight values on RPC_Manager.")]
		[Header("Highlight Overrides")][SerializeField] public bool OverrideGlobalHighlight;
		#endregion

		#region Tether and VR input information
		/// <summary>
		/// When using FPC, used to get VRController that raised event.
		/// </summary>
		public VRController PublicReleasingHand { get { return ReleasingHand; } }
		/// <summary>
		/// When using FPC, used to get VRController that raised event.
		/// </summary>
		public VRController PublicGrabbingHand { get { return GrabbingHand; } }
		#endregion

		//Called per RPC_Interactable enable, set any global parameters if OverrideGlobal is not set.
		protected virtual void OnEnable()
		{
			//get any globals that were set default, if we do not wish to override global settings with unique settings
			//for this specific interactable RPC (not override = use global settings)
			if (!OverrideGlobal && rpcManager!= null)
			{
				//set most global settings
				ReParentOnRelease = rpcManager.ReParentOnRelease;
				// The copy happens on every enable, so inspector values are replaced by
				// RPCManager's unless OverrideGlobal is set. If no RPCManager is found, the
				// inspector values stay.
				ShouldHighlight = rpcManager.ShouldHighlight;
				SelfHighlight = rpcManager.SelfHighlight;
				GrabType = rpcManager.GrabType;
				GrabMotion = rpcManager.GrabMotion;
				DistanceThreshold = rpcManager.DistanceThreshold;
				ReleaseType = rpcManager.ReleaseType;
				SnapSpeed = rpcManager.SnapSpeed;
				GrabAttachment = rpcManager.GrabAttachment;
			}

			//get all components which are optional and found on the RPC_Interactable game object
			ForceFeedbackComponent = GetComponent<RPC_ForceFeedback>();
			PhysicsComponent = GetComponent<RPC_Physics>();
			AnimationComponent = GetComponent<RPC_Animation>();
			SfxComponent = GetComponent<RPC_SFX>();
			InteractionBridgeComponent = GetComponent<RPC_InteractionBridge>();
			InteractionBridgeAdvancedComponent = GetComponent<RPC_InteractionBridgeAdvanced>();
			VoiceOverComponent = GetComponent<RPC_VO>();
			OutlineComponent = GetComponent<Outline>();

			//common component
			if (OutlineComponent && rpcManager)
			{
				// Both branches need an RPCManager. Without one, the Outline keeps its own
				// settings even when OverrideGlobalHighlight is true.
				if (OverrideGlobalHighlight)
				{
					OutlineComponent.OutlineMode = HighlightMode;
					OutlineComponent.OutlineColor = HighlightColor;
					OutlineComponent.OutlineWidth = HighlightWidth;
				}
				else
				{
					OutlineComponent.OutlineMode = rpcManager.HighlightMode;
					OutlineComponent.OutlineColor = rpcManager.HighlightColor;
					OutlineComponent.OutlineWidth = rpcManager.HighlightWidth;
				}
			}

			//observe common input signals for VR platforms
			if (IsVR)
			{
				//A Button, if used on Oculus GO or Oculus Quest - A + Menu should bring up the Menu!
				//also this must be separate from a switch, because even if A Button is not main input, the A Button still could be
				//used for menu interaction.
				if (!IsTethered && !IsQuest)
				{
					// C# events keep duplicate handlers, so the Buttons.A case below adds
					// InputManager_APress only where this did not, and each A press runs
					// GrabAction once.
					InputManager.APress += InputManager_APress;
				}

				//now observe inputs based upon the default Button type and grab Hand type.
				switch (inputManager.DefaultGrabButton)
				{
					case Buttons.A:
						if (IsTethered || IsQuest)
						{
							InputManager.APress += InputManager_APress;
						}
						break;
					case Buttons.B:
						InputManager.BPress += InputManager_BPress;
						break;
					case Buttons.Grip:
						// DefaultGrabHand picks the left event, the right event or both. Any other
						// handedness, such as None, subscribes to nothing, so that button can't
						// grab.
						switch (inputManager.DefaultGrabHand)
						{
							case Handedness.Left:
								InputManager.GripLPress += InputManager_GripLPress;
								break;
							case Handedness.Right:
								InputManager.GripRPress += InputManager_GripRPress;
								break;
							case Handedness.Both:
								InputManager.GripLPress += InputManager_GripLPress;
								InputManager.GripRPress += InputManager_GripRPress;
								break;
							default:
								break;
						}
						break;
					case Buttons.Joystick:
						switch (inputManager.DefaultGrabHand)
						{
							case Handedness.Left:
								InputManager.JoystickLPress += InputManager_JoystickLPress;
								break;
							case Handedness.Right:
								InputManager.JoystickRPress += InputManager_JoystickRPress;
								break;
							case Handedness.Both:
								InputManager.JoystickLPress += InputManager_JoystickLPress;
								InputManager.JoystickRPress += InputManager_JoystickRPress;
								break;
							default:
								break;
						}
						break;
					// Menu subscribes nothing, so with Menu as the grab button no VR input reaches
					// GrabAction, apart from the A subscription above.
					case Buttons.Menu:
						break;
					// Touchpad uses the Joystick press events with the same hand mapping, so a
					// touchpad press arrives through the joystick handlers.
					case Buttons.Touchpad:
						switch (inputManager.DefaultGrabHand)
						{
							case Handedness.Left:
								InputManager.JoystickLPress += InputManager_JoystickLPress;
								break;
							case Handedness.Right:
								InputManager.JoystickRPress += InputManager_JoystickRPress;
								break;
							case Handedness.Both:
								InputManager.JoystickLPress += InputManager_JoystickLPress;
								InputManager.JoystickRPress += InputManager_JoystickRPress;
								break;
							default:
								break;
						}
						break;
					case Buttons.Trigger:
						switch (inputManager.DefaultGrabHand)
						{
							case Handedness.Left:
								InputManager.TriggerLPress += InputManager_TriggerLPress;
								break;
							case Handedness.Right:
								InputManager.TriggerRPress += InputManager_TriggerRPress;
								break;
							case Handedness.Both:
								InputManager.TriggerLPress += InputManager_TriggerLPress;
								InputManager.TriggerRPress += InputManager_TriggerRPress;
								break;
							default:
								break;
						}
						break;
					// X and Y each have one event with no hand choice. Their handlers below always
					// report Handedness.Left.
					case Buttons.X:
						InputManager.XPress += InputManager_XPress;
						break;
					case Buttons.Y:
						InputManager.YPress += InputManager_YPress;
						break;
					default:
						break;
				}

				// The early return skips the gamepad subscription, so in VR the gamepad
				// interaction press never reaches GrabAction.
				return; //in VR, we are done here.
			}

			//not in VR, but as a safeguard, let is observe for a gamepad interaction press
			InputManager.GamepadInteractionPress += InputManager_GamepadInteractionPress;
		}

		/// <summary>
		/// Removes handlers by evaluating the same flags, DefaultGrabButton and DefaultGrabHand as
		/// OnEnable. If any of these change while the object is enabled, different handlers are
		/// removed than were added, and the old ones stay attached.
		/// </summary>
		protected virtual void OnDisable()
		{
			//stop observing common input signals for VR platforms
			if (IsVR)
			{
				//A Button, if used on Oculus GO or Oculus Quest - A + Menu should bring up the Menu!
				//also this must be separate from a switch, because even if A Button is not main input, the A Button still could be
				//used for menu interaction.
				if (!IsTethered && !IsQuest)
				{
					// Removing a handler that is not subscribed does nothing, so the Buttons.A case
					// below may remove it again.
					InputManager.APress -= InputManager_APress;
				}

				//now stop observing inputs based upon the default Button type and grab Hand type.
				switch (inputManager.DefaultGrabButton)
				{
					case Buttons.A:
						InputManager.APress -= InputManager_APress;
						break;
					case Buttons.B:
						InputManager.BPress -= InputManager_BPress;
						break;
					case Buttons.Grip:
						switch (inputManager.DefaultGrabHand)
						{
							case Handedness.Left:
								InputManager.GripLPress -= InputManager_GripLPress;
								break;
							case Handedness.Right:
								InputManager.GripRPress -= InputManager_GripRPress;
								break;
							case Handedness.Both:
								InputManager.GripLPress -= InputManager_GripLPress;
								InputManager.GripRPress -= InputManager_GripRPress;
								break;
							default:
								break;
						}
						break;
					case Buttons.Joystick:
						switch (inputManager.DefaultGrabHand)
						{
							case Handedness.Left:
								InputManager.JoystickLPress -= InputManager_JoystickLPress;
								break;
							case Handedness.Right:
								InputManager.JoystickRPress -= InputManager_JoystickRPress;
								break;
							case Handedness.Both:
								InputManager.JoystickLPress -= InputManager_JoystickLPress;
								InputManager.JoystickRPress -= InputManager_JoystickRPress;
								break;
							default:
								break;
						}
						break;
					case Buttons.Menu:
						break;
					case Buttons.Touchpad:
						switch (inputManager.DefaultGrabHand)
						{
							case Handedness.Left:
								InputManager.JoystickLPress -= InputManager_JoystickLPress;
								break;
							case Handedness.Right:
								InputManager.JoystickRPress -= InputManager_JoystickRPress;
								break;
							case Handedness.Both:
								InputManager.JoystickLPress -= InputManager_JoystickLPress;
								InputManager.JoystickRPress -= InputManager_JoystickRPress;
								break;
							default:
								break;
						}
						break;
					case Buttons.Trigger:
						switch (inputManager.DefaultGrabHand)
						{
							case Handedness.Left:
								InputManager.TriggerLPress -= InputManager_TriggerLPress;
								break;
							case Handedness.Right:
								InputManager.TriggerRPress -= InputManager_TriggerRPress;
								break;
							case Handedness.Both:
								InputManager.TriggerLPress -= InputManager_TriggerLPress;
								InputManager.TriggerRPress -= InputManager_TriggerRPress;
								break;
							default:
								break;
						}
						break;
					case Buttons.X:
						InputManager.XPress -= InputManager_XPress;
						break;
					case Buttons.Y:
						InputManager.YPress -= InputManager_YPress;
						break;
					default:
						break;
				}

				// Outside VR, only the gamepad handler was added, so only it is removed.
				return; //in VR, we are done here.
			}

			//not in VR, stop observing the gamepad interaction press
			InputManager.GamepadInteractionPress -= InputManager_GamepadInteractionPress;
		}

		//common input callbacks, implemented to call generic GrabAction with only relevant params specified
		private void InputManager_GamepadInteractionPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.None); }
		/// <summary>
		/// Each handler passes the hand its button belongs to. X, Y and the left-side events report
		/// Left, A, B and the right-side events report Right, and the gamepad reports None.
		/// </summary>
		private void InputManager_YPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Left); }
		private void InputManager_XPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Left); }
		private void InputManager_TriggerRPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Right); }
		private void InputManager_TriggerLPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Left); }
		private void InputManager_JoystickRPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Right); }
		private void InputManager_JoystickLPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Left); }
		private void InputManager_GripRPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Right); }
		private void InputManager_GripLPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Left); }
		private void InputManager_BPress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Right); }   //Note that B is always Right (exists on right hand)
		private void InputManager_APress(InputArgs inputArgs) { GrabAction(inputArgs, Handedness.Right); }   //Note that A is always Right (exists on right hand)

		//Common Grab action, which filters certain input signals based upon conditions being met for that hand
		//this bridges both Gamepad inputs it goes to the base protected Grab methods which are machinary agnostic, and
		//many of which are virtual for overriding by child classes. This one is not virtual.
		private void GrabAction(InputArgs inputArgs, Handedness hand)
		{
			//store info in case child class needs to override with new beginning/end methods
			InputInfo = inputArgs;

			//If the teleporter is active, we will not allow grabbing
			if(teleportManager != null)
			{
				// Both presses and releases are dropped here. A release that arrives during
				// teleport doesn't call EndGrab, even for an object grabbed before the teleport
				// started.
				if (teleportManager.TeleportActive)
				{
					return;
				}
			}

			// Without a HandManager only InputInfo is stored, and neither BeginGrab nor EndGrab
			// runs.
			if (handManager != null)
			{
				//filter event by handedness
				switch (inputArgs.IsPressed)
				{
					//press
					case true:
						// Example: a right trigger press sets GrabbingHand to RightHand and
						// NonGrabbingHand to LeftHand. A gamepad press falls to the default case
						// and leaves both as they were.
						switch (hand)
						{
							case Handedness.Left:
								GrabbingHand = handManager.LeftHand;
								NonGrabbingHand = handManager.RightHand;
								break;
							case Handedness.Right:
								GrabbingHand = handManager.RightHand;
								NonGrabbingHand = handManager.LeftHand;
								break;
							default:
								break;
						}

						//may be overridden by child so they also have the above info to determine what happened.
						BeginGrab();
						break;

					//release
					case false:
						// A release sets only ReleasingHand, so GrabbingHand still holds the
						// earlier press's hand when EndGrab runs. Example: right trigger press,
						// then release gives GrabbingHand = RightHand and ReleasingHand =
						// RightHand.
						switch (hand)
						{
							case Handedness.Left:
								ReleasingHand = handManager.LeftHand;
								break;
							case Handedness.Right:
								ReleasingHand = handManager.RightHand;
								break;
							default:
								break;
						}

						//may be overridden by child so they also have the above info to determine what happened.
						EndGrab();
						break;

					default:
						break;
				}
			}
		}

		//overridable generic grab action, called by GrabAction
		protected virtual void BeginGrab() { }
		//called by GrabAction
		protected virtual void EndGrab() { }
	}
}
