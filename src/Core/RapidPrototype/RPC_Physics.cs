/*
 * Switches the object's Rigidbody between a frozen kinematic state and live simulation, and turns
 * the hand motion recorded while the object is held into a throw. Start takes its simulate flags
 * from rpcManager unless OverrideGlobal is set, then leaves the body kinematic unless
 * SimulateOnPlay is on. A still, unsimulated body can instead wake on its first collision.
 * ObjectGrabbed freezes the body and starts CalculateVelocity recording, and the matching
 * ObjectReleased ends that recording and applies the averaged velocities.
 */
using Core.Util;
using System.Collections.Generic;
using UnityEngine;

namespace Core.RapidPrototype
{
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(CalculateVelocity))]
    public class RPC_Physics : RPC_Base
    {
        private Rigidbody rbd;
        private Rigidbody otherRBD;
        private CalculateVelocity velocityCalc;
        private RPC_Interactable parentInteractable;
        private Vector3 position = Vector3.zero;
        private Vector3 velocity = Vector3.zero;
        private Vector3 angularVelocity = Vector3.zero;
        private List<Collider> thisObjectsColliders = new List<Collider>();

        [Tooltip("Override global values set by RPCManager.")]
        [SerializeField] public bool OverrideGlobal;
        [Tooltip("Simulate physics on release, regardless of whether release type is Stay Put or Snap Back. Will typically always be true. If set to false, will act as if no physics exist.")]
        [SerializeField] public bool SimulateOnRelease = true;
        [Tooltip("Set to true to begin simulating this physics component as soon as play begins.")]
        [SerializeField] public bool SimulateOnPlay;
        [Tooltip("If a stationary physics object which has not been simulated yet, is hit by a moving physics object, turn on physics and respond to the collision.")]
        [SerializeField] public bool SimulateOnCollision;
        /// <summary>
        /// True only while the object waits, unsimulated, to be woken by a collision; every grab,
        /// release or manual toggle clears it, and only Start can set it.
        /// </summary>
        private bool canSimOnCollision;
        public bool IsSimulatingPhysics { get; private set; }


        #region GARTEZA

        public override void Awake()
        {
            base.Awake();

            // Includes colliders on child objects, so ToggleCollisions switches the whole
            // hierarchy; the Contains check keeps each collider listed once.
            Collider[] cols = gameObject.GetComponentsInChildren<Collider>();
            foreach (Collider col in cols)
            {
                if (!thisObjectsColliders.Contains(col))
                {
                    thisObjectsColliders.Add(col);
                }
            }
        }

        private void Start()
        {
            parentInteractable = GetComponent<RPC_Interactable>();
            velocityCalc = GetComponent<CalculateVelocity>();

            rbd = GetComponent<Rigidbody>();

            // With OverrideGlobal off, the manager's three flags replace the inspector values;
            // with no manager, the inspector values stand.
            if (!OverrideGlobal && rpcManager != null)
            {
                SimulateOnPlay = rpcManager.SimulateOnPlay;
                SimulateOnRelease = rpcManager.SimulateOnRelease;
                SimulateOnCollision = rpcManager.SimulateOnCollision;
            }

            // Example: SimulateOnPlay false and SimulateOnCollision true give true; if
            // SimulateOnPlay is true the body already simulates and collision wake-up is never
            // armed.
            canSimOnCollision = (!SimulateOnPlay && SimulateOnCollision);

            if (rbd != null)
            {
                rbd.collisionDetectionMode = CollisionDetectionMode.Continuous;
                rbd.interpolation = RigidbodyInterpolation.None;
                rbd.isKinematic = false;

                if (SimulateOnPlay == false)
                {
                    rbd.isKinematic = true;
                    IsSimulatingPhysics = false;
                }
                else
                {
                    IsSimulatingPhysics = true;
                }
            }
        }

        void OnCollisionEnter(Collision other)
        {
            if (canSimOnCollision && SimulateOnCollision)
            {
                canSimOnCollision = false;
                if (rbd != null)
                {
                    rbd.interpolation = RigidbodyInterpolation.Interpolate;
                    rbd.isKinematic = false;

                    // Searches the other object and its children. If no Rigidbody is found, this
                    // body still turns non-kinematic but keeps its own velocity, and
                    // IsSimulatingPhysics stays false.
                    otherRBD = other.transform.GetComponentInChildren<Rigidbody>();
                    if (otherRBD != null)
                    {
                        rbd.velocity = otherRBD.velocity;
                        rbd.angularVelocity = otherRBD.angularVelocity;
                        IsSimulatingPhysics = true;
                    }
                }
            }
        }

        public void ToggleCollisions(bool enabled)
        {
            foreach (Collider col in thisObjectsColliders)
            {
                col.enabled = enabled;
            }
        }

        /// <summary>
        /// Switches directly between simulated and kinematic, and either branch disarms collision
        /// wake-up. clearForces zeroes both velocities first; the Rigidbody is fetched again if
        /// Start has not run yet.
        /// </summary>
        public void QuickTogglePhysics(bool enabled, bool clearForces, RigidbodyInterpolation interpolation)
        {
            if (rbd == null)
            {
                rbd = GetComponent<Rigidbody>();
            }

            if (rbd != null)
            {
                if (clearForces)
                {
                    rbd.velocity = Vector3.zero;
                    rbd.angularVelocity = Vector3.zero;
                }

                if (enabled)
                {
                    rbd.interpolation = interpolation;
                    rbd.isKinematic = false;
                    canSimOnCollision = false;
                    IsSimulatingPhysics = true;
                }
                else
                {
                    rbd.isKinematic = true;
                    rbd.interpolation = interpolation;
                    canSimOnCollision = false;
                    IsSimulatingPhysics = false;
                }
            }
        }

        /// <summary>
        /// The body goes kinematic so the hand's transform drives it, and velocity recording starts
        /// so the later release can compute a throw. colliderState decides whether the held
        /// object's colliders stay on.
        /// </summary>
        public void ObjectGrabbed(bool colliderState)
        {
            if (rbd != null)
            {
                rbd.isKinematic = true;
                rbd.interpolation = RigidbodyInterpolation.None;
                canSimOnCollision = false;
                IsSimulatingPhysics = false;
            }

            velocityCalc.BeginRecordingVelocity();

            ToggleCollisions(colliderState);
        }

        public void ObjectReleased(bool colliderState)
        {
            if (rbd != null)
            {
                rbd.interpolation = RigidbodyInterpolation.Interpolate;
                rbd.isKinematic = false;
                canSimOnCollision = false;
                IsSimulatingPhysics = true;
            }

            ToggleCollisions(colliderState);            

            position = Vector3.zero;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;

            velocityCalc.FinishRecordingVelocity();

            velocity = velocityCalc.GetVelocityAverage();                                       //  Average Velocity
            angularVelocity = velocityCalc.GetAngularVelocityAverage();                         //  Average Angular Velocity

            position = transform.position;
            Vector3 com = transform.TransformPoint(rbd.centerOfMass) - position;

            // Adds the linear velocity that the spin about the pivot gives the centre of mass,
            // with com as the world-space offset from pivot to centre of mass. Example:
            // angularVelocity (0, 2, 0) and com (0.1, 0, 0) give a cross product of (0, 0, -0.2).
            rbd.velocity = velocity + Vector3.Cross(angularVelocity, com);
            rbd.angularVelocity = angularVelocity;
            

            //  If moving super fast, stop hovering over it
            if(parentInteractable != null)
            {
                // The threshold applies to the averaged linear speed: an overlap-grabbed object
                // leaving at 10.5 or more is removed from the releasing hand's interactables.
                if(parentInteractable.GrabType == GrabType.Overlap && velocity.magnitude >= 10.5f)
                {
                    parentInteractable.PublicReleasingHand.RemoveInteractable(parentInteractable);
                }
            }
            
            //  *****************************
            //  CORRECTION METHOD for 
            //      Simulating Physics During FixedUpdate since Unity does
            //      not update physics during Update
            //  *****************************
            float s = Time.fixedDeltaTime + Time.fixedTime - Time.time;         // Time remaining until the next fixed step

            // Example: fixedDeltaTime 0.02, fixedTime 1.00 and time 1.013 give s = 0.007, so the
            // object moves 0.007 times velocity now instead of waiting for the next physics step.
            transform.position += (s * velocity);

            // angularVelocity is in radians per second; its length in degrees, scaled by s, gives
            // this frame's turn. For example, π rad/s and s = 0.007 give about 1.26 degrees about
            // the spin axis, which is in world space.
            float angle = Mathf.Rad2Deg * angularVelocity.magnitude;
            Vector3 axis = angularVelocity.normalized;
            transform.rotation = Quaternion.AngleAxis(angle * s, axis) * transform.rotation; 
        }
        #endregion
    }
}
