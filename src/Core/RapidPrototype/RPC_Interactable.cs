/*
 * Makes an object grabbable by overlap, distance, pointer or phone reticle, and plays its grab and
 * release responses. BeginGrab picks a test by GrabType and platform. When the test passes,
 * BeginInteraction fires bridge events, haptics, highlight changes, animation, sound and
 * voice-over. EndGrab runs EndInteraction, which plays the release feedback. Trigger callbacks
 * keep overlappingHands in step with the controllers whose mesh is inside this object's trigger,
 * and tell those hands about this object. The object registers with the hand manager while
 * enabled, and each feedback component is optional and skipped when absent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;



namespace Core.RapidPrototype
{
    public class RPC_Interactable : RPC_Base_Interactable
    {
        
        
        
        
        /// <summary>
        /// Controllers whose mesh is currently inside this trigger, one entry per hand. An overlap
        /// grab succeeds only for a hand in this list. Entries are added only on trigger enter, so
        /// a hand removed by a failed grab stays out until it leaves and re-enters the trigger.
        /// </summary>
        private List<VRController> overlappingHands = new List<VRController>();

        
        
        
        
        /// <summary>
        /// Scratch references reused by the trigger callbacks; they mean nothing between calls.
        /// grabDistance likewise holds only the last distance measured by a distance grab.
        /// </summary>
        private VRController overlapBeginHand = null;
        private VRController overlapEndHand = null;
        private VRController tempHandOverlap = null;
        private float grabDistance;

        #region Lifecycle
        protected override void OnEnable()
        {
            
            base.OnEnable();

            
            // Registration lets the hand manager consider this object, and OnDisable undoes it so
            // disabled objects drop out.
            if (handManager != null)
            {
                handManager.AddInteractable(this);
            }


            if (SelfHighlight && OutlineComponent)
            {
                // The outline starts hidden and is shown later through ShowSelfHighlight.
                OutlineComponent.enabled = false;
            }
        }

        protected override void OnDisable()
        {
            
            base.OnDisable();

            
            if (handManager != null)
            {
                handManager.RemoveInteractable(this);
            }
        }
        #endregion



        #region Methods

        
        
        
        /// <summary>
        /// Fires the highlight bridge event even when self highlighting is off or there is no
        /// outline, so designer events still run. BeginInteraction and EndInteraction pass false
        /// for playSFX so highlight sounds do not double the select and unselect sounds.
        /// </summary>
        public virtual void ShowSelfHighlight(bool playSFX)
        {
            BeginHighlightBridgeEvent();

            if (SelfHighlight && OutlineComponent)
            {
                OutlineComponent.enabled = true;
            }

            if (playSFX)
            {
                PlaySFX(SFXInteractionType.Highlight);
            }
        }


        
        
        
        /// <summary>
        /// Mirror of ShowSelfHighlight: the end-highlight bridge event fires first, then the
        /// outline hides if self highlighting applies.
        /// </summary>
        public virtual void HideSelfHighlight(bool playSFX)
        {
            EndHighlightBridgeEvent();

            if (SelfHighlight && OutlineComponent)
            {
                OutlineComponent.enabled = false;
            }

            if (playSFX)
            {
                PlaySFX(SFXInteractionType.Unhighlight);
            }
        }
        #endregion


        #region Collisions
        /// <summary>
        /// Only GrabType.Overlap tracks hands. A collider counts only when it is the controller's
        /// mesh transform itself, so other colliders under the same controller do not register the
        /// hand.
        /// </summary>
        private void OnTriggerEnter(Collider col)
        {
            
            if (GrabType == GrabType.Overlap)
            {
                
                overlapBeginHand = null;

                
                tempHandOverlap = col.GetComponentInParent<VRController>();

                
                if (tempHandOverlap != null)
                {
                    
                    if (tempHandOverlap.ControllerMeshTransform == col.transform)
                    {
                        
                        overlapBeginHand = col.GetComponentInParent<VRController>();
                    }
                }


                
                if (overlapBeginHand != null)
                {
                    
                    // The Contains guard keeps a single entry when the same hand's mesh enters
                    // again.
                    if (!overlappingHands.Contains(overlapBeginHand))
                    {
                        
                        overlappingHands.Add(overlapBeginHand);

                        
                        // Hands are told about this object only when it should highlight, and the
                        // removal on exit uses the same condition.
                        if (ShouldHighlight)
                        {
                            overlapBeginHand.AddInteractable(this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Unlike OnTriggerEnter, any collider under a controller is accepted here, not just its
        /// mesh transform. A hand not in the list is ignored.
        /// </summary>
        private void OnTriggerExit(Collider col)
        {
            
            if (GrabType == GrabType.Overlap)
            {
                
                overlapEndHand = null;

                
                overlapEndHand = col.GetComponentInParent<VRController>();

                
                if (overlapEndHand != null)
                {
                    
                    if (overlappingHands.Contains(overlapEndHand))
                    {
                        
                        overlappingHands.Remove(overlapEndHand);

                        
                        if (ShouldHighlight)
                        {
                            overlapEndHand.RemoveInteractable(this);
                        }
                    }
                }
            }
        }
        #endregion


        #region Grabbing Methods
        /// <summary>
        /// A tethered headset, Quest or tracked phone controller uses the GrabType test, and any
        /// other setup falls back to the reticle. A GrabType outside the three handled cases starts
        /// nothing.
        /// </summary>
        protected override void BeginGrab()
        {
            if (IsTethered || IsQuest || inputManager.MobileControllerIsTracking)
            {
                switch (GrabType)
                {
                    
                    
                    
                    case GrabType.Distance:

                        
                        BeginDistanceGrab();
                        break;
                        


                        
                        
                        
                    case GrabType.Overlap:

                        
                        BeginOverlapGrab();
                        break;
                        


                        
                        
                        
                    case GrabType.PointAt:
                        
                        BeginPointAtGrab();
                        break;
                }
            }
            else
            {
                BeginMobileGrab();
            }
        }


        /// <summary>
        /// Release goes straight to the end-of-interaction steps; no GrabType test applies.
        /// </summary>
        protected override void EndGrab()
        {
            
            EndInteraction();
        }


        #region Grabbing Behaviours
        
        
        
        /// <summary>
        /// Succeeds only when the grabbing hand is overlapping this object and this object is that
        /// hand's first grabbable, so a hand touching several objects grabs one of them. Otherwise
        /// this object drops out of both the hand and the overlap list. The hand must then leave
        /// and re-enter the trigger before it can grab this object by overlap again.
        /// </summary>
        private void BeginOverlapGrab()
        {
            
            if (overlappingHands.Count != 0)
            {
                
                if (overlappingHands.Contains(GrabbingHand))
                {
                    
                    if (GrabbingHand.FirstGrabbable == this)
                    {
                        BeginInteraction();
                        return;
                    }

                    

                    else
                    {
                        GrabbingHand.RemoveInteractable(this);
                        overlappingHands.Remove(GrabbingHand);
                    }
                }
            }
        }


        /// <summary>
        /// Measures from this object's pivot to the hand. For example, with DistanceThreshold 0.3 a
        /// hand 0.25 away can grab and one 0.4 away does nothing. Within range but not the hand's
        /// first grabbable, this object is removed from the hand.
        /// </summary>
        private void BeginDistanceGrab()
        {
            
            grabDistance = Vector3.Distance(transform.position, GrabbingHand.Position);


            
            if (grabDistance <= DistanceThreshold)
            {
                
                if (GrabbingHand.FirstGrabbable == this)
                {
                    BeginInteraction();
                    return;
                }
                else
                {
                    GrabbingHand.RemoveInteractable(this);
                }
            }
        }


        
        
        
        /// <summary>
        /// Each hand uses its own pointed-at transform from the hand manager, and it must be this
        /// object's transform itself. Hands other than left and right never grab.
        /// </summary>
        private void BeginPointAtGrab()
        {
            
            switch (GrabbingHand.Hand)
            {
                case XRNode.LeftHand:
                    if (handManager.LeftPointedAtTransform == this.transform)
                    {
                        BeginInteraction();
                        return;
                    }
                    
                    break;



                
                
                
                case XRNode.RightHand:
                    
                    if (handManager.RightPointedAtTransform == this.transform)
                    {
                        BeginInteraction();
                        return;
                    }
                    
                    break;
            }
        }


        /// <summary>
        /// Reticle mode grabs only when the reticle's hit transform is this object's own transform.
        /// </summary>
        private void BeginMobileGrab()
        {
            if (reticle.ReticleHitTransform == this.transform)
            {
                BeginInteraction();
            }
                
        }
        #endregion
        #endregion



        #region Interactable Methods

        /// <summary>
        /// Order: the last-interaction hand and bridge events come first, then platform feedback,
        /// then animation, select sound and voice-over. In controller modes the grab pulse plays on
        /// the grabbing hand and its outline hides. The highlight is kept while the other hand
        /// still lists this object as grabbable, so it stays visible to that hand. In reticle mode
        /// the highlight simply hides.
        /// </summary>
        protected virtual void BeginInteraction()
        {
            
            handManager.UpdateLastInteractionHand(GrabbingHand);

            
            BeginInteractionBridgeEvent();


            
            if (IsTethered || IsQuest)
            {
                GrabAndReleaseFeedback(GrabbingHand.CoreHand, false, InputInfo.InputSource);
                GrabbingHand.HideOutline();

                
                if (!NonGrabbingHand.GrabbableInteractables.Contains(this))
                {
                    HideSelfHighlight(false);
                }
            }
            
            
            else if (inputManager.MobileControllerIsTracking)
            {
                GrabAndReleaseFeedback(GrabbingHand.CoreHand, false, InputInfo.InputSource);
                GrabbingHand.HideOutline();

                
                if (!NonGrabbingHand.GrabbableInteractables.Contains(this))
                {
                    HideSelfHighlight(false);
                }
            }
            
            
            else
            {
                HideSelfHighlight(false);
            }


            
            PlayAnimation();
            PlaySFX(SFXInteractionType.Select);
            PlayVoiceOver();
        }


        /// <summary>
        /// Reverses the grab feedback: end bridge events and a release pulse on the releasing hand.
        /// Highlight and hand outline return only if the releasing hand, or in reticle mode the
        /// reticle, still lists this object. The unselect sound plays in every mode.
        /// </summary>
        protected virtual void EndInteraction()
        {
            
            EndInteractionBridgeEvent();


            
            if (IsTethered || IsQuest)
            {
                GrabAndReleaseFeedback(ReleasingHand.CoreHand, true, InputInfo.InputSource);

                
                if (ReleasingHand.GrabbableInteractables.Contains(this))
                {
                    ShowSelfHighlight(false);
                    ReleasingHand.ShowOutline();
                }
            }
            
            else if (inputManager.MobileControllerIsTracking)
            {
                GrabAndReleaseFeedback(ReleasingHand.CoreHand, true, InputInfo.InputSource);
                
                if (ReleasingHand.GrabbableInteractables.Contains(this))
                {
                    ShowSelfHighlight(false);
                    ReleasingHand.ShowOutline();
                }
            }
            
            else if (reticle.Interactables.Contains(this))
            {
                ShowSelfHighlight(false);
            }


            
            PlaySFX(SFXInteractionType.Unselect);
        }
        #endregion


        #region Helper methods

        
        /// <summary>
        /// Each bridge fires unless it is marked desktop-only and the platform is VR. Desktop-only
        /// on a desktop platform fires, desktop-only in VR does not, and an unrestricted bridge
        /// always fires. When both bridge components are present, both fire, basic first.
        /// </summary>
        private void BeginInteractionBridgeEvent()
        {
            
            if (InteractionBridgeComponent != null)
            {
                if (InteractionBridgeComponent.AllowInDesktopModeOnly && !platformManager.IsVR)
                {
                    InteractionBridgeComponent.BeginInteractionEvent.Invoke();
                }
                else if (!InteractionBridgeComponent.AllowInDesktopModeOnly)
                {
                    InteractionBridgeComponent.BeginInteractionEvent.Invoke();
                }
            }


            
            if (InteractionBridgeAdvancedComponent != null)
            {
                if (InteractionBridgeAdvancedComponent.AllowInDesktopModeOnly && !platformManager.IsVR)
                {
                    InteractionBridgeAdvancedComponent.BeginInteractionEvent.Invoke();
                }
                else if (!InteractionBridgeAdvancedComponent.AllowInDesktopModeOnly)
                {
                    InteractionBridgeAdvancedComponent.BeginInteractionEvent.Invoke();
                }
            }
        }


        
        /// <summary>
        /// Same platform rule as BeginInteractionBridgeEvent, applied to the end events.
        /// </summary>
        private void EndInteractionBridgeEvent()
        {
            
            if (InteractionBridgeComponent != null)
            {
                if (InteractionBridgeComponent.AllowInDesktopModeOnly && !platformManager.IsVR)
                {
                    InteractionBridgeComponent.EndInteractionEvent.Invoke();
                }
                else if (!InteractionBridgeComponent.AllowInDesktopModeOnly)
                {
                    InteractionBridgeComponent.EndInteractionEvent.Invoke();
                }
            }


            
            if (InteractionBridgeAdvancedComponent != null)
            {
                if (InteractionBridgeAdvancedComponent.AllowInDesktopModeOnly && !platformManager.IsVR)
                {
                    InteractionBridgeAdvancedComponent.EndInteractionEvent.Invoke();
                }
                else if (!InteractionBridgeAdvancedComponent.AllowInDesktopModeOnly)
                {
                    InteractionBridgeAdvancedComponent.EndInteractionEvent.Invoke();
                }
            }
        }


        /// <summary>
        /// Highlight events exist only on the advanced bridge, so the basic bridge is not consulted
        /// here.
        /// </summary>
        private void BeginHighlightBridgeEvent()
        {
            if (InteractionBridgeAdvancedComponent != null)
            {
                if (InteractionBridgeAdvancedComponent.AllowInDesktopModeOnly && !platformManager.IsVR)
                {
                    InteractionBridgeAdvancedComponent.BeginHighlightEvent.Invoke();
                }
                else if(!InteractionBridgeAdvancedComponent.AllowInDesktopModeOnly)
                {
                    InteractionBridgeAdvancedComponent.BeginHighlightEvent.Invoke();
                }
            }
        }


        private void EndHighlightBridgeEvent()
        {
            if (InteractionBridgeAdvancedComponent != null)
            {
                if (InteractionBridgeAdvancedComponent.AllowInDesktopModeOnly && !platformManager.IsVR)
                {
                    InteractionBridgeAdvancedComponent.EndHighlightEvent.Invoke();
                }
                else if (!InteractionBridgeAdvancedComponent.AllowInDesktopModeOnly)
                {
                    InteractionBridgeAdvancedComponent.EndHighlightEvent.Invoke();
                }
            }
        }

        
        /// <summary>
        /// Routes to the grab or release pulse on the optional force-feedback component, passing
        /// hand and input source through unchanged.
        /// </summary>
        private void GrabAndReleaseFeedback(Handedness hand, bool isReleasing, InputType inputSource)
        {
            if (ForceFeedbackComponent != null)
            {
                if (isReleasing)
                {
                    ForceFeedbackComponent.PlayReleaseFeedback(hand, inputSource);
                }
                else
                {
                    ForceFeedbackComponent.PlayGrabFeedback(hand, inputSource);
                }
            }
        }


        /// <summary>
        /// Each of these helpers does nothing when its component is missing, so an interactable can
        /// carry any subset of responses.
        /// </summary>
        private void PlayAnimation()
        {
            if (AnimationComponent != null)
            {
                AnimationComponent.PlayInteractionAnimation();
            }
        }


        private void PlaySFX(SFXInteractionType sfxInteractionType)
        {
            
            if (SfxComponent != null)
            {
                SfxComponent.PlaySFX(sfxInteractionType);
            }
        }


        private void PlayVoiceOver()
        {
            
            if (VoiceOverComponent != null)
            {
                VoiceOverComponent.PlayVoiceOver();
            }
        }
        #endregion
    }
}
