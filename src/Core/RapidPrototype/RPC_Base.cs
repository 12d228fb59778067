/*
 * Stores references to the manager singletons, the platform flags and a snapshot of this object's
 * starting transform for every RPC component to share. Awake fetches all of them once.
 * TrySetupAgain fetches again only the manager references that are still null and re-reads the
 * flags, which covers managers that came up after this component's Awake. If no PlatformManager
 * exists, all three flags stay false.
 */
using UnityEngine;
using Core.Input;

namespace Core.RapidPrototype
{
	/// <summary>
	/// Base for all RPC scripts. This primarily handles observing manager states to update the component if
	/// a manager is instantiated after start.
	/// </summary>
	public class RPC_Base : MonoBehaviour
	{
		/// <summary>
		/// These default to false and are only set from PlatformManager, so without one the
		/// component acts as non-VR, which outside VR leads to the gamepad path in
		/// RPC_Base_Interactable.
		/// </summary>
		protected bool IsTethered;
		protected bool IsQuest;
		protected bool IsVR;

		/// <summary>
		/// Taken once in Awake, before any grab can move or reparent the object, so it records the
		/// placement in the scene. World and local values are both kept so either can be restored
		/// whatever the parent is later.
		/// </summary>
		protected Vector3 originalScale;
		protected Vector3 originalPosition;
		protected Quaternion originalRotation;
		protected Vector3 originalLocalPosition;
		protected Quaternion originalLocalRotation;
		protected Transform originalParent;

		protected PlatformManager platformManager;  //Used for updating tether/quest/vr flags
		protected ApplicationManager applicationManager;    //General application configuration
		protected InputManager inputManager;    //Common in RPC base so our InteractionBridge script can use it.

		protected HandManager handManager;  //Common in RPC Base so InteractionBridge script can use it.
		protected TeleportManager teleportManager;  //We may want to boot certain interactions when the player is using the teleporter.
		protected HandHaptics handHaptics;
		protected RPCManager rpcManager;
		protected Reticle reticle;
		protected Player player;

		public Vector3 Position { get { return transform.position; } }  //Helper to get the position of the object
		public Quaternion Rotation { get { return transform.rotation; } }   //Helper to get the rotation of the object
		public Vector3 Scale { get { return transform.localScale; } }

		public virtual void Awake()
		{
			// A manager that hasn't been created yet leaves its field null here; TrySetupAgain can
			// fill it in later.
			applicationManager = Singleton<ApplicationManager>.Instance;
			platformManager = Singleton<PlatformManager>.Instance;
			inputManager = Singleton<InputManager>.Instance;
			handManager = Singleton<HandManager>.Instance;
			teleportManager = Singleton<TeleportManager>.Instance;
			handHaptics = Singleton<HandHaptics>.Instance;
			rpcManager = Singleton<RPCManager>.Instance;
			reticle = Singleton<Reticle>.Instance;
			player = Singleton<Player>.Instance;

			// Without a PlatformManager the flags keep their default false values rather than
			// throwing.
			if (platformManager != null)
			{
				IsTethered = platformManager.IsTethered; 
				IsVR = platformManager.IsVR;
				IsQuest = platformManager.IsQuest;
			}

			originalPosition = transform.position;
			originalLocalPosition = transform.localPosition;
			originalRotation = transform.rotation;
			originalLocalRotation = transform.localRotation;
			originalScale = transform.localScale;
			originalParent = transform.parent;
		}

		//Just in case we got the manager Singleton references before they instantiated,
		//we can get them again here, after managers are set in Awake
		protected virtual void TrySetupAgain()
		{
			// Only null references are fetched again, so references that are already set stay as
			// they are.
			if(applicationManager == null)
			{
				applicationManager = Singleton<ApplicationManager>.Instance;
			}

			if (platformManager == null)
			{
				platformManager = Singleton<PlatformManager>.Instance;
			}

			if(inputManager == null)
			{
				inputManager = Singleton<InputManager>.Instance;
			}

			if(handManager == null)
			{
				handManager = Singleton<HandManager>.Instance;
			}

			if(teleportManager == null)
			{
				teleportManager = Singleton<TeleportManager>.Instance;
			}

			if(handHaptics == null)
			{
				handHaptics = Singleton<HandHaptics>.Instance;
			}

			if(rpcManager == null)
			{
				rpcManager = Singleton<RPCManager>.Instance;
			}

			if(reticle == null)
			{
				reticle = Singleton<Reticle>.Instance;
			}

			if(player == null)
			{
				player = Singleton<Player>.Instance;
			}

			// The flags are re-read even when platformManager was already set in Awake, so any
			// change to its flags since then is picked up.
			if(platformManager != null)
			{
				IsTethered = platformManager.IsTethered;
				IsVR = platformManager.IsVR;
				IsQuest = platformManager.IsQuest;
			}
		}
	}
}
