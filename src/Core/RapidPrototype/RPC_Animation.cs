/*
 * Moves an object along one of its own axes, or plays a named Animator state, when an interaction
 * or a manual call asks for it. Start fixes the world direction and sign of the move once. Each
 * play request picks forward or reverse according to BackAndForthToggle, and the chosen coroutine
 * interpolates the position over AnimDuration seconds. The field t carries progress between
 * forward and reverse runs, and the IE_AnimateCoroutine setter stops the stored move before
 * another starts.
 */
using System.Collections;
using UnityEngine;

namespace Core.RapidPrototype
{
    public class RPC_Animation : RPC_Base
    {
        [Tooltip("If set to true, interactions on the attached object will not fire any animation on this component.")]
        public bool IgnoreInteractions = false;
        [Tooltip("Flip the axis direction - positive/negative.")]
        public bool FlipDirection = false;

        [Header("Linear Animation")]
        [Tooltip("Axis to animate along.")]
        public Axes AnimAxis = Axes.Z;
        [Tooltip("If set to true, on first interaction the animation will play forwards, and on the next interaction it will play backwards, returning to the original position. This is useful for things with linear movement, like windows and drawers.")]
        public bool BackAndForthToggle = true;
        [Tooltip("How long in seconds the animation should take.")]
        public float AnimDuration = 0.25f;
        [Tooltip("How far in Units (m) the object should move.")]
        public float AnimDistance = 0.5f;
        [Tooltip("Allow movement to be controlled by an animation curve. Animation curve only controls TIMING. The Anim Duration still controls how quickly the animation happens.")]
        public bool UseAnimCurve = true;
        [Tooltip("Set the animation curve to use or create your own. Keep all values between 0 - 1. Animator does not use the Anim Curve.")]
        public AnimationCurve AnimCurve = AnimationCurve.EaseInOut(0,0,1,1);


        [Header("Animator Animation")]
        [Tooltip("Use an animator with pre-made animations.")]
        public bool UseAnimator = false;
        [Tooltip("Animator to use to play animation.")]
        public Animator Animator;
        [Tooltip("Name of 'begin playing' animation.")]
        public string AnimName;


        /// <summary>
        /// Normalized progress of the linear move, 0 at the start position and 1 at the end. A
        /// reverse run continues from whatever value the forward run left.
        /// </summary>
        private float t = 0f;
        /// <summary>
        /// Captured at the start of each forward run; the reverse run returns here.
        /// </summary>
        private Vector3 forwardStartPosition;
        private Vector3 targetEndPosition;
        private Vector3 targetDirection;
        private bool hasPlayedForward = false;


        #region Coroutine Stuff
        private IEnumerator ie_animateCoroutine;
        /// <summary>
        /// Assigning a new routine stops the one stored before it, so two moves do not fight over
        /// the position. Callers still start the new routine themselves.
        /// </summary>
        private IEnumerator IE_AnimateCoroutine
        {
            get { return ie_animateCoroutine; }

            set 
            {
                if (ie_animateCoroutine == null)
                {
                    ie_animateCoroutine = value;
                }
                else
                {
                    StopCoroutine(ie_animateCoroutine);
                    ie_animateCoroutine = null;
                    ie_animateCoroutine = value;
                }
            }
        }
        #endregion


        #region LifeCycle
        /// <summary>
        /// Directions are read once, in world space, from the object's orientation at Start, so
        /// later rotation does not change the move axis.
        /// </summary>
        private void Start()
        {
            
            switch (AnimAxis)
            {
                
                
                
                case Axes.X:
                    targetDirection = transform.right;
                    break;
                
                
                
                
                case Axes.Y:
                    targetDirection = transform.up;
                    break;
                
                
                
                
                case Axes.Z:
                    targetDirection = transform.forward;
                    break;
            }

            
            // Negating once here turns the flip into the sign of the offset; changing
            // FlipDirection after Start has no effect.
            AnimDistance = FlipDirection ? -AnimDistance : AnimDistance;
        }


        private void OnEnable()
        {
            
            // Runs on each enable, so a re-enabled object treats its next request as a forward
            // move.
            t = 0f;

            
            hasPlayedForward = false;
        }
        #endregion

        #region Methods
        #region Interaction Methods
        
        /// <summary>
        /// Skipped entirely when IgnoreInteractions is set.
        /// </summary>
        public void PlayInteractionAnimation()
        {
            
            if (!IgnoreInteractions)
            {
                
                if (UseAnimator)
                {
                    
                    if (Animator != null)
                    {
                        
                        // Layer 0 at normalized time 0 restarts the state from its beginning even
                        // if it is already playing.
                        Animator.Play(AnimName, 0, 0f);
                    }
                    
                    else
                    {
                        
                        Debug.LogError("Missing supplied Animator component.");
                    }
                }
                
                
                else
                {
                    
                    
                    // With the toggle, calls alternate forward and reverse. Without it, every call
                    // plays forward from wherever the object now is, so repeated interactions keep
                    // moving it further along the axis.
                    if (BackAndForthToggle)
                    {
                        
                        if (!hasPlayedForward)
                        {
                            hasPlayedForward = true;

                            IE_AnimateCoroutine = PlayBeginAnim();
                            StartCoroutine(IE_AnimateCoroutine);
                        }
                        
                        else
                        {
                            hasPlayedForward = false;
                            IE_AnimateCoroutine = PlayReverseAnim();
                            StartCoroutine(IE_AnimateCoroutine);
                        }
                    }
                    
                    else
                    {
                        IE_AnimateCoroutine = PlayBeginAnim();
                        StartCoroutine(IE_AnimateCoroutine);
                    }
                }
            }
        }


        /// <summary>
        /// Each frame t grows by deltaTime / AnimDuration. For example, AnimDuration 0.25 at 60
        /// frames per second gives a step of about 0.067, so the move takes about 15 frames.
        /// Vector3.Lerp clamps its factor, so an overshooting last step still lands on the end
        /// position. A forward run that takes over from an unfinished reverse run keeps its t and
        /// both positions, so it carries on along the same path.
        /// </summary>
        private IEnumerator PlayBeginAnim()
        {
            if (!BackAndForthToggle || t <= 0f)
            {
                t = 0f;
                forwardStartPosition = transform.position;
                targetEndPosition = forwardStartPosition + (targetDirection * AnimDistance);
            }


            while (t < 1)
            {
                t += Time.deltaTime / AnimDuration;
                Mathf.Clamp01(t);

                transform.position = Vector3.Lerp(forwardStartPosition, targetEndPosition, 
                    UseAnimCurve ? AnimCurve.Evaluate(t) : t);

                yield return null;
            }

            t = 1f;
        }


        /// <summary>
        /// Lerps along the forward run's path with t falling from wherever the forward run left it
        /// toward 0, so the object travels back to where the last forward run began.
        /// </summary>
        private IEnumerator PlayReverseAnim()
        {

            while (t > 0)
            {
                t -= Time.deltaTime / AnimDuration;
                Mathf.Clamp01(t);

                transform.position = Vector3.Lerp(forwardStartPosition, targetEndPosition, 
                    UseAnimCurve ? AnimCurve.Evaluate(t) : t);

                yield return null;
            }

            t = 0f;
        }


        
        /// <summary>
        /// Unlike PlayInteractionAnimation, IgnoreInteractions is not checked, so manual calls
        /// still play.
        /// </summary>
        public void ManualPlayAnimation()
        {
            
            if (UseAnimator)
            {
                
                if (Animator != null)
                {
                    Animator.Play(AnimName, 0, 0f);
                }
                else
                {
                    Debug.LogError("Missing Animator component on " + transform.name);
                }
            }
            
            else
            {
                if (BackAndForthToggle)
                {
                    if (!hasPlayedForward)
                    {
                        hasPlayedForward = true;
                        IE_AnimateCoroutine = PlayBeginAnim();
                        StartCoroutine(IE_AnimateCoroutine);
                    }
                    else
                    {
                        hasPlayedForward = false;
                        IE_AnimateCoroutine = PlayReverseAnim();
                        StartCoroutine(IE_AnimateCoroutine);
                    }
                }
                else
                {
                    IE_AnimateCoroutine = PlayBeginAnim();
                    StartCoroutine(IE_AnimateCoroutine);
                }
            }
        }
        #endregion
        #endregion
    }
}
