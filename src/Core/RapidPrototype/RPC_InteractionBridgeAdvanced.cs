/*
 * Extends the basic bridge with highlight begin and end events, which RPC_Interactable fires from
 * ShowSelfHighlight and HideSelfHighlight under the same platform rule.
 */
using UnityEngine;
using UnityEngine.Events;



namespace Core.RapidPrototype
{
    public class RPC_InteractionBridgeAdvanced : RPC_Base
    {
        [Tooltip("Set to true to only allow bridge events to fire when platform is set to 'Desktop'. Set to false to always allows bridge events to fire, regardless of platform.")]
        public bool AllowInDesktopModeOnly = false;

        public UnityEvent BeginInteractionEvent;
        public UnityEvent EndInteractionEvent;

        public UnityEvent BeginHighlightEvent;
        public UnityEvent EndHighlightEvent;
    }
}
