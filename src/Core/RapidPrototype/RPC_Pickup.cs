/*
 * Carries a grabbed object to the grabbing hand and handles its release, on top of
 * RPC_Interactable's grab and release calls. BeginInteraction either parents the object to the
 * hand at once or starts ToHandInterpolation, which moves it toward the hand each frame and
 * parents it on arrival. EndInteraction unparents it and clears the hand manager's hold state. It
 * then either hands the body to RPC_Physics for a throw or starts ToOriginalInterpolation to
 * return it to its stored transform. IE_InterpolateCoroutine stops the previous coroutine whenever
 * a new one is assigned, so a return can cut off a move to the hand.
 */
using Core.RapidPrototype;
using Core.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;

namespace Core.RapidPrototype
{
    public class RPC_Pickup : RPC_Interactable
    {
        /// <summary>
        /// The hand the object is currently parented to; outside an interpolation, EndInteraction
        /// only releases through this hand.
        /// </summary>
        VRController parentHand;
        VRController origGrabbingHand;
        private float interpTime;

        /// <summary>
        /// True while an interpolation coroutine runs; EndInteraction uses it to tell a release
        /// mid-flight from a release of a parented object.
        /// </summary>
        private bool IsInterpolating;
        private IEnumerator ie_interpolateCoroutine;
        IEnumerator IE_InterpolateCoroutine
        {
            get
            {
                return ie_interpolateCoroutine;
            }

            set
            {
                if (ie_interpolateCoroutine == null)
                {
                    ie_interpolateCoroutine = value;
                }
                else
                {
                    StopCoroutine(ie_interpolateCoroutine);
                    ie_interpolateCoroutine = null;
                    ie_interpolateCoroutine = value;
                }
            }
        }

        #region GARTEZA
        protected override void BeginInteraction()
        {
            base.BeginInteraction();

            // The base class has already run; with no tethered headset, no Quest and no tracked
            // mobile controller, nothing is moved.
            if (IsTethered == false && IsQuest == false && inputManager.MobileControllerIsTracking == false)
            {
                return;
            }

            switch (GrabMotion)
            {
                case GrabMotion.Instant:
                    StopAllCoroutines();
                    IsInterpolating = false;

                    switch (GrabAttachment)
                    {
                        case GrabAttachment.AttachToHand:
                            // Snaps the object's position to the hand; KeepOffset leaves it where
                            // it is, so the parenting below preserves the current offset.
                            transform.position = GrabbingHand.Position;
                            break;

                        case GrabAttachment.KeepOffset:
                            break;
                    }
                    

                    transform.parent = GrabbingHand.transform;
                    parentHand = GrabbingHand;

                    // This also makes the body kinematic through RunPhysics, so after parenting
                    // the hand moves the object and gravity does not.
                    SetHandManagerVariables(true);
                    break;

                case GrabMotion.Interpolate:
                    RunPhysics(true, true);

                    IE_InterpolateCoroutine = ToHandInterpolation();
                    StartCoroutine(IE_InterpolateCoroutine);
                    break;
            }
        }

        protected override void EndInteraction()
        {
            base.EndInteraction();


            if (IsTethered == false && IsQuest == false && inputManager.MobileControllerIsTracking == false)
            {
                return;
            }

            // A release while the object is still moving toward a hand; it only proceeds if the
            // releasing hand reports this transform as its held object.
            if (IsInterpolating == true)
            {
                if (ReleasingHand.HeldObject == transform)
                {
                    // With ReParentOnRelease the object goes back under originalParent, which the
                    // local-space blend in ToOriginalInterpolation relies on; otherwise it moves
                    // to the scene root.
                    if (ReParentOnRelease)
                    {
                        transform.parent = originalParent;
                    }
                    else
                    {
                        transform.parent = null;
                    }

                    parentHand = null;
                    SetHandManagerVariables(false);

                    if (ShouldDoPhysicsOnRelease())
                    {
                        // The coroutine is stopped directly and the field cleared, so the next
                        // assignment to IE_InterpolateCoroutine has no stale coroutine to stop.
                        // ReleaseType is not consulted on this path.
                        StopCoroutine(ie_interpolateCoroutine);
                        ie_interpolateCoroutine = null;
                        IsInterpolating = false;
                        RunPhysics(false, true);
                    }
                    else
                    {
                        // Without physics on release, a mid-flight release always returns the
                        // object to its original transform, whatever ReleaseType says.
                        IE_InterpolateCoroutine = ToOriginalInterpolation();
                        StartCoroutine(IE_InterpolateCoroutine);
                    }
                }
            }
            else if (ReleasingHand == parentHand)
            {
                if (ReParentOnRelease)
                {
                    transform.parent = originalParent;
                }
                else
                {
                    transform.parent = null;
                }

                parentHand = null;
                SetHandManagerVariables(false);

                switch (ReleaseType)
                {
                    case ReleaseType.StayPut:
                        // Without physics on release, a StayPut object is left unparented where
                        // the hand let go.
                        if (ShouldDoPhysicsOnRelease())
                        {
                            RunPhysics(false, true);
                        }
                        break;

                    case ReleaseType.SnapBack:
                        // Physics on release takes precedence over SnapBack, so the object is
                        // thrown rather than returned.
                        if (ShouldDoPhysicsOnRelease())
                        {
                            RunPhysics(false, true);
                        }
                        else
                        {
                            IE_InterpolateCoroutine = ToOriginalInterpolation();
                            StartCoroutine(IE_InterpolateCoroutine);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Records in the hand manager which hand holds this object and updates pointers and
        /// outlines; true is passed on grab and false on release.
        /// </summary>
        private void SetHandManagerVariables(bool isHeldByHand)
        {
            if (isHeldByHand == true)
            {
                switch (GrabbingHand.Hand)
                {
                    case XRNode.LeftHand:
                        // The left hand is taking an object the right hand already holds. The
                        // right hand's hold info is cleared first, its outline is shown if the
                        // object is still among its grabbable interactables, and its pointer comes
                        // back if anything is pointed at.
                        if (transform == handManager.RightHeld)
                        {
                            handManager.UpdateRightHandHoldInfo(null, false);

                            if (GrabType == GrabType.Trigger)
                            {
                                handManager.RightHand.RemoveInteractable(this);
                            }

                            if (handManager.RightHand.GrabbableInteractables.Contains(this))
                            {
                                ShowSelfHighlight(false);
                                handManager.RightHand.ShowOutline();
                            }

                            if (handManager.AtLeastOnePointAtInteractable)
                            {
                                handManager.SetRightPointer(true);
                            }
                        }

                        // The left hand records the object only after the other hand is cleared,
                        // and its pointer stays hidden while it holds the object.
                        handManager.UpdateLeftHandHoldInfo(transform, isHeldByHand);
                        handManager.SetLeftPointer(!isHeldByHand);
                        RunPhysics(true, true);
                        break;

                    case XRNode.RightHand:
                        if (transform == handManager.LeftHeld)
                        {
                            handManager.UpdateLeftHandHoldInfo(null, false);

                            if (GrabType == GrabType.Trigger)
                            {
                                handManager.LeftHand.RemoveInteractable(this);
                            }

                            if (handManager.LeftHand.GrabbableInteractables.Contains(this))
                            {
                                ShowSelfHighlight(false);
                                handManager.LeftHand.ShowOutline();
                            }

                            if (handManager.AtLeastOnePointAtInteractable)
                            {
                                handManager.SetLeftPointer(true);
                            }
                        }

                        handManager.UpdateRightHandHoldInfo(transform, isHeldByHand);
                        handManager.SetRightPointer(!isHeldByHand);
                        RunPhysics(true, true);
                        break;
                }
            }
            else
            {
                // On release, the releasing hand's hold info is cleared. If the object is still
                // among that hand's grabbable interactables, the object's own highlight gives way
                // to the hand's outline.
                switch (ReleasingHand.Hand)
                {
                    case XRNode.LeftHand:
                        handManager.UpdateLeftHandHoldInfo(null, isHeldByHand);

                        if (handManager.LeftHand.GrabbableInteractables.Contains(this))
                        {
                            ShowSelfHighlight(false);
                            ReleasingHand.ShowOutline();
                        }

                        // The pointer returns only when some hand is pointing at an interactable;
                        // isHeldByHand is false here, so this passes true.
                        if (handManager.AtLeastOnePointAtInteractable)
                        {
                            handManager.SetLeftPointer(!isHeldByHand);
                        }
                        break;

                    case XRNode.RightHand:
                        handManager.UpdateRightHandHoldInfo(null, isHeldByHand);

                        if (handManager.RightHand.GrabbableInteractables.Contains(this))
                        {
                            ShowSelfHighlight(false);
                            ReleasingHand.ShowOutline();
                        }

                        if (handManager.AtLeastOnePointAtInteractable)
                        {
                            handManager.SetRightPointer(!isHeldByHand);
                        }
                        break;
                }
            }

            
        }

        /// <summary>
        /// Does the same handover bookkeeping as the grab branch of SetHandManagerVariables, but
        /// keyed on the hand passed in rather than GrabbingHand; ToHandInterpolation calls it with
        /// its captured hand.
        /// </summary>
        private void SetInterpHandVariables(VRController origHand)
        {
             switch (origHand.Hand)
            {
                case XRNode.LeftHand:
                    if (transform == handManager.RightHeld)
                    {
                        handManager.UpdateRightHandHoldInfo(null, false);

                        if (GrabType == GrabType.Trigger)
                        {
                            handManager.RightHand.RemoveInteractable(this);
                        }

                        if (handManager.RightHand.GrabbableInteractables.Contains(this))
                        {
                            ShowSelfHighlight(false);
                            handManager.RightHand.ShowOutline();
                        }

                        if (handManager.AtLeastOnePointAtInteractable)
                        {
                            handManager.SetRightPointer(true);
                        }
                        
                    }

                    handManager.UpdateLeftHandHoldInfo(transform, true);
                    handManager.SetLeftPointer(false);
                    RunPhysics(true, true);
                    break;

                case XRNode.RightHand:
                    if (transform == handManager.LeftHeld)
                    {
                        handManager.UpdateLeftHandHoldInfo(null, false);

                        if (GrabType == GrabType.Trigger)
                        {
                            handManager.LeftHand.RemoveInteractable(this);
                        }

                        if (handManager.LeftHand.GrabbableInteractables.Contains(this))
                        {
                            ShowSelfHighlight(false);
                            handManager.LeftHand.ShowOutline();
                        }

                        if (handManager.AtLeastOnePointAtInteractable)
                        {
                            handManager.SetLeftPointer(true);
                        }
                        
                    }

                    handManager.UpdateRightHandHoldInfo(transform, true);
                    handManager.SetRightPointer(false);
                    RunPhysics(true, true);
                    break;
            }
        }

        IEnumerator ToHandInterpolation()
        {
            // Captured first so the destination and the final parent stay fixed to the hand that
            // started the grab.
            origGrabbingHand = GrabbingHand;

            IsInterpolating = true;

            interpTime = 0;

            SetInterpHandVariables(origGrabbingHand);

            // The target is re-read every frame, so the object follows a moving hand, and rotation
            // is left unchanged. The loop ends once GARTEZA_Util.NearlyEqual accepts the two
            // positions with tolerance 0.05, and the final snap below closes the remaining gap.
            while (!GARTEZA_Util.NearlyEqual(transform.position, origGrabbingHand.Position, 0.05f))
            {
                // The fraction grows every frame and is applied to the remaining gap, so each step
                // covers a larger share. Example: SnapSpeed 0.5 at 90 fps adds about 0.022 per
                // frame, and after about 45 frames the fraction reaches 1; Vector3.Lerp clamps it
                // there, so the object lands on the target.
                interpTime += Time.deltaTime / SnapSpeed;
                Mathf.Clamp01(interpTime);

                transform.position = Vector3.Lerp(transform.position, origGrabbingHand.Position, interpTime);

                yield return null;
            }

            IsInterpolating = false;

            transform.position = origGrabbingHand.Position;
            transform.parent = origGrabbingHand.transform;

            parentHand = origGrabbingHand;
        }

        /// <summary>
        /// Follows the same pattern as ToHandInterpolation, with player.DesktopGrabAnchor as the
        /// target and final parent.
        /// </summary>
        IEnumerator ToPlayerInterpolation()
        {
            IsInterpolating = true;

            interpTime = 0;

            while (!GARTEZA_Util.NearlyEqual(transform.position, player.DesktopGrabAnchor.position, 0.05f))
            {
                interpTime += Time.deltaTime / SnapSpeed;
                Mathf.Clamp01(interpTime);

                transform.position = Vector3.Lerp(transform.position, player.DesktopGrabAnchor.position, interpTime);

                yield return null;
            }

            IsInterpolating = false;

            transform.position = player.DesktopGrabAnchor.position;
            transform.parent = player.DesktopGrabAnchor;
        }

        /// <summary>
        /// Returns the object to its stored position, rotation and scale, using the same growing
        /// lerp fraction as ToHandInterpolation.
        /// </summary>
        IEnumerator ToOriginalInterpolation()
        {
            IsInterpolating = true;

            interpTime = 0;

            if (IsInterpolating == true)
            {
                // The exit test compares the position the blend below works on, local or world,
                // at the tighter tolerance of 0.01.
                while (!GARTEZA_Util.NearlyEqual(ReParentOnRelease ? transform.localPosition : transform.position,
                    ReParentOnRelease ? originalLocalPosition : originalPosition, 0.01f))
                {
                    interpTime += Time.deltaTime / SnapSpeed;
                    Mathf.Clamp01(interpTime);

                    // After ReParentOnRelease the object sits under originalParent again, so the
                    // stored local values are the target. Scale is blended as local scale in both
                    // branches.
                    if (ReParentOnRelease)
                    {
                        transform.localPosition = Vector3.Lerp(transform.localPosition, originalLocalPosition, interpTime);
                        transform.localRotation = Quaternion.Lerp(transform.localRotation, originalLocalRotation, interpTime);
                        transform.localScale = Vector3.Lerp(transform.localScale, originalScale, interpTime);
                    }
                    else
                    {
                        transform.position = Vector3.Lerp(transform.position, originalPosition, interpTime);
                        transform.rotation = Quaternion.Lerp(transform.rotation, originalRotation, interpTime);
                        transform.localScale = Vector3.Lerp(transform.localScale, originalScale, interpTime);
                    }

                    yield return null;
                }

                IsInterpolating = false;

                // The stored values are written exactly once the loop ends, removing the rotation
                // and scale error left when the position passed the test.
                if (ReParentOnRelease)
                {
                    transform.localPosition = originalLocalPosition;
                    transform.localRotation = originalLocalRotation;
                    transform.localScale = originalScale;
                }
                else
                {
                    transform.position = originalPosition;
                    transform.rotation = originalRotation;
                    transform.localScale = originalScale;
                }
            }
        }

        void RunPhysics(bool IsGrabbed, bool ColliderCollisionState)
        {
            if (PhysicsComponent != null)
            {
                if (IsGrabbed == true)
                {
                    PhysicsComponent.ObjectGrabbed(ColliderCollisionState);
                }
                else
                {
                    PhysicsComponent.ObjectReleased(ColliderCollisionState);
                }
            }
        }

        /// <summary>
        /// Objects without a PhysicsComponent report false, so on release they take the non-physics
        /// branches.
        /// </summary>
        bool ShouldDoPhysicsOnRelease()
        {
            if (PhysicsComponent != null)
            {
                return PhysicsComponent.SimulateOnRelease;
            }

            return false;
        }
        #endregion
    }
}
