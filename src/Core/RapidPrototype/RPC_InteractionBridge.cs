/*
 * Holds designer-wired events that RPC_Interactable invokes when a grab begins and ends, with a
 * flag that blocks them on VR platforms.
 */
using UnityEngine;
using UnityEngine.Events;



namespace Core.RapidPrototype
{
    public class RPC_InteractionBridge : RPC_Base
    {
        [Tooltip("Set to true to only allow bridge events to fire when platform is set to 'Desktop'. Set to false to always allows bridge events to fire, regardless of platform.")]
        public bool AllowInDesktopModeOnly = false;

        public UnityEvent BeginInteractionEvent;
        public UnityEvent EndInteractionEvent;  
    }
}
