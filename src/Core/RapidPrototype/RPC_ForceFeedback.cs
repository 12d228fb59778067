/*
 * Plays controller vibration for grab, release, highlight and unhighlight, each with its own
 * on/off flag, force and duration. OnEnable replaces these twelve values with the shared ones from
 * rpcManager unless OverrideGlobal is set. Each Play method then sends either a VR hand haptic or
 * a gamepad rumble through handHaptics, depending on the input source. RPC_Interactable calls the
 * grab and release methods.
 */
using UnityEngine;



namespace Core.RapidPrototype
{
    public class RPC_ForceFeedback : RPC_Base
    {
        /// <summary>
        /// When false, the per-object values below are replaced in OnEnable by the shared ones.
        /// </summary>
        [Tooltip("Override global force feedback values.")]
        [SerializeField] private bool OverrideGlobal = false;


        #region Grab
        [Tooltip("Play Force Feedback on interaction/grabbing of object")]
        [SerializeField] private bool onGrab = true;
        /// <summary>
        /// Range limits only Inspector edits; a force copied from rpcManager in OnEnable is not
        /// clamped to 1 to 100.
        /// </summary>
        [Tooltip("Feedback force amount")]
        [Range(1,100)]
        [SerializeField] private int grabForce = 75;
        [Tooltip("Feedback duration. Leave at 0 for quick pulse")]
        [SerializeField] private float grabDuration = 0f;
        #endregion


        #region Release
        [Tooltip("Play Force Feedback on end interaction/release of object")]
        [SerializeField] private bool onRelease = true;
        [Tooltip("Feedback force amount")]
        [Range(1,100)]
        [SerializeField] private int releaseForce = 50;
        [Tooltip("Feedback duration. Leave at 0 for quick pulse")]
        [SerializeField] private float releaseDuration = 0f;
        #endregion


        #region Highlight
        [Tooltip("Play Force Feedback on Highlight of interactable object")]
        [SerializeField] private bool onHighlight = true;
        [Tooltip("Feedback force amount")]
        [Range(1,100)]
        [SerializeField] private int highlightForce = 75;
        [Tooltip("Feedback duration. Leave at 0 for quick pulse")]
        [SerializeField] private float highlightDuration = 0f;
        #endregion


        #region UnHighlight
        [Tooltip("Play Force Feedback on Un-Highlight of interactable object")]
        [SerializeField] private bool onUnHighlight = true;
        [Tooltip("Feedback force amount")]
        [Range(1,100)]
        [SerializeField] private int unHighlightForce = 50;
        [Tooltip("Feedback duration. Leave at 0 for quick pulse")]
        [SerializeField] private float unHighlightDuration = 0f;
        #endregion


        #region Lifecycle
        private void OnEnable()
        {
            
            // Copied once per enable, so shared values changed later reach this object only after
            // it is re-enabled.
            if (!OverrideGlobal && rpcManager != null)
            {
                
                onGrab = rpcManager.OnGrab;
                grabForce = rpcManager.GrabForce;
                grabDuration = rpcManager.GrabDuration;


                onRelease = rpcManager.OnRelease;
                releaseForce = rpcManager.ReleaseForce;
                releaseDuration = rpcManager.ReleaseDuration;


                onHighlight = rpcManager.OnHighlight;
                highlightForce = rpcManager.HighlightForce;
                highlightDuration = rpcManager.HighlightDuration;


                onUnHighlight = rpcManager.OnUnHighlight;
                unHighlightForce = rpcManager.UnHighlightForce;
                unHighlightDuration = rpcManager.UnHighlightDuration;
            }
        }
        #endregion



        #region Methods
        /// <summary>
        /// With VR input the pulse goes to the given hand. With gamepad input the hand is ignored,
        /// and the gamepad from inputManager gets the same force for both force arguments. Any
        /// other input source, a missing handHaptics or a disabled flag plays nothing.
        /// </summary>
        public void PlayGrabFeedback(Handedness hand, InputType inputSource)
        {
            
            if (handHaptics != null && onGrab)
            {
                switch (inputSource)
                {
                    case InputType.VR:
                        handHaptics.PlayHaptic(hand, grabForce, grabDuration);
                        break;

                    case InputType.Gamepad:
                        handHaptics.PlayGamepadHaptic(inputManager.GamepadIndex, grabForce, grabForce, grabDuration, false);
                        break;
                }
            }
        }


        /// <summary>
        /// Same routing as PlayGrabFeedback, using the release values.
        /// </summary>
        public void PlayReleaseFeedback(Handedness hand, InputType inputSource)
        {
            
            if (handHaptics != null && onRelease)
            {
                switch (inputSource)
                {
                    case InputType.VR:
                        handHaptics.PlayHaptic(hand, releaseForce, releaseDuration);
                        break;

                    case InputType.Gamepad:
                        handHaptics.PlayGamepadHaptic(inputManager.GamepadIndex, releaseForce, releaseForce, releaseDuration, false);
                        break;
                }
            }
        }


        /// <summary>
        /// Same routing as PlayGrabFeedback, using the highlight values.
        /// </summary>
        public void PlayHighlightFeedback(Handedness hand, InputType inputSource)
        {
            
            if (handHaptics != null && onHighlight)
            {
                switch (inputSource)
                {
                    case InputType.VR:
                        handHaptics.PlayHaptic(hand, highlightForce, highlightDuration);
                        break;

                    case InputType.Gamepad:
                        handHaptics.PlayGamepadHaptic(inputManager.GamepadIndex, highlightForce, highlightForce, highlightDuration, false);
                        break;
                }
            }
        }


        /// <summary>
        /// Same routing as PlayGrabFeedback, using the unhighlight values.
        /// </summary>
        public void PlayUnHighlightFeedback(Handedness hand, InputType inputSource)
        {
            
            if (handHaptics != null && onUnHighlight)
            {
                switch (inputSource)
                {
                    case InputType.VR:
                        handHaptics.PlayHaptic(hand, unHighlightForce, unHighlightDuration);
                        break;

                    case InputType.Gamepad:
                        handHaptics.PlayGamepadHaptic(inputManager.GamepadIndex, unHighlightForce, unHighlightForce, unHighlightDuration, false);
                        break;
                }
            }
        }
        #endregion
    }
}
