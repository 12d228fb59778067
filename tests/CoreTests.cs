/*
 * Checks single Tour classes by driving the scene through a Session, which takes typed commands
 * such as "wait 0.1", "remote right" or "press trigger", and through Loop.Step, which advances it
 * by one step, then reading objects found by name or type. Each test opens a new Session and runs
 * it briefly before looking anything up. InputManager's events and the OVRInput.Vibrations and
 * SteamVR_Controller.Pulses collections are static, so handlers are removed in a finally block and
 * the collections are cleared just before the action whose output is checked.
 */
using System.Linq;
using Core;
using Core.Input;
using Core.RapidPrototype;
using Core.Util;
using Tour;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The classes that the first scripts needed and did not have, run inside the Tour scene.
    /// </summary>
    public class CoreTests
    {
        [Fact]
        public void TeleportArcHitsAColliderOnItsPathAndMissesWhenNothingIsThereOrTheFlagIsSet()
        {
            new Session().Do("wait 0.1");
            TeleportArc arc = Object.FindObjectOfType<TeleportArc>();
            var start = new Vector3(0f, 1.2f, 0f);

            // Aimed level and forward from 1.2 m up, the arc comes down on the collider named
            // Ground: the hit has y equal to 0 to three places and z beyond 0.5.
            arc.SetArcData(start, Vector3.forward, true, false);
            Assert.True(arc.DrawArc(out RaycastHit hit));
            Assert.Equal("Ground", hit.transform.name);
            Assert.Equal(0f, hit.point.y, 3);
            Assert.True(hit.point.z > 0.5f);

            // Aimed straight up with the third argument false, the arc meets nothing and DrawArc
            // returns false.
            arc.SetArcData(start, Vector3.up, false, false);
            Assert.False(arc.DrawArc(out _));

            // This is the first aim again with only the last argument set, and the expected result
            // is a miss although the ground is still there.
            arc.SetArcData(start, Vector3.forward, true, true);
            Assert.False(arc.DrawArc(out _));
        }

        [Fact]
        public void CalculateVelocityAveragesTheRecordedMotion()
        {
            new Session().Do("wait 0.1");
            CalculateVelocity velocity = GameObject.Find("Ball").GetComponent<CalculateVelocity>();
            Transform ball = velocity.transform;

            velocity.BeginRecordingVelocity();
            // Each step moves the ball 0.01 m in x and 0.02 m in z and turns it 3° about world y.
            // The expected averages of 0.6 and 1.2 m/s and 3 × π/180 × 60 ≈ 3.14 rad/s all match
            // 60 steps a second.
            for (int i = 0; i < 10; i++)
            {
                ball.position += new Vector3(0.01f, 0f, 0.02f);
                ball.rotation = Quaternion.Euler(0f, 3f, 0f) * ball.rotation;
                Loop.Step();
            }
            velocity.FinishRecordingVelocity();
            // This one-metre rise comes after FinishRecordingVelocity, so linear.y staying 0 shows
            // that later frames are left out of the average.
            ball.position += Vector3.up;
            Loop.Step();

            Vector3 linear = velocity.GetVelocityAverage();
            Vector3 angular = velocity.GetAngularVelocityAverage();
            Assert.Equal(0.6f, linear.x, 2);
            Assert.Equal(0f, linear.y, 2);
            Assert.Equal(1.2f, linear.z, 2);
            Assert.Equal(3f * Mathf.Deg2Rad * 60f, angular.y, 2);
            Assert.Equal(0f, angular.x, 2);
        }

        [Fact]
        public void AGrabPulseReachesTheOculusVibrationOfThatHandOrTheViveDevice()
        {
            Session rift = new Session();
            GrabLantern(rift, "rift");
            // With the Rift headset the grab pulses only the right Touch controller, at an
            // amplitude above 0.7, and sends no SteamVR pulse.
            Assert.Contains(OVRInput.Vibrations, v => v.controller == OVRInput.Controller.RTouch && v.amplitude > 0.7f);
            Assert.DoesNotContain(OVRInput.Vibrations, v => v.controller == OVRInput.Controller.LTouch);
            Assert.Empty(SteamVR_Controller.Pulses);

            Session vive = new Session();
            // With the Vive headset the same grab goes to SteamVR device index 2, and no Oculus
            // vibration is sent.
            GrabLantern(vive, "vive");
            Assert.Contains(SteamVR_Controller.Pulses, p => p.deviceIndex == 2);
            Assert.Empty(OVRInput.Vibrations);
        }

        private static void GrabLantern(Session tour, string headset)
        {
            tour.Do("headset " + headset);
            tour.Do("remote right");
            tour.Do("aim 26.6 4.3");
            tour.Do("wait 0.5");
            // Both collections are cleared after the setup wait and before the press, so the
            // caller's assertions see only what the grab itself sent.
            OVRInput.Vibrations.Clear();
            SteamVR_Controller.Pulses.Clear();
            tour.Do("press trigger");
            Assert.Equal("Lantern", Object.FindObjectOfType<HandManager>().RightHeld.name);
        }

        [Fact]
        public void InputManagerRaisesOnePressForATouchAndTrackingWhenARemoteConnects()
        {
            Session tour = new Session();
            tour.Do("wait 0.1");
            int presses = 0, releases = 0, inputs = 0;
            bool? tracking = null;
            InputManager.PressEvent onA = args => { if (args.IsPressed) presses++; else releases++; };
            InputManager.InputEvent onAny = () => inputs++;
            InputManager.TrackingEvent onTracking = tracked => tracking = tracked;
            // These events are static, so the finally block below removes the handlers; otherwise
            // a failed assertion would leave them counting during later tests.
            InputManager.APress += onA;
            InputManager.AnyInputMade += onAny;
            InputManager.MobileControllerTrackingUpdated += onTracking;
            try
            {
                tour.Do("press touch");
                tour.Do("wait 0.2");
                tour.Do("release touch");
                tour.Do("wait 0.2");
                // A touch press and release give one press, one release and a single AnyInputMade
                // for the pair. Tracking stays null because no remote is connected yet.
                Assert.Equal(1, presses);
                Assert.Equal(1, releases);
                Assert.Equal(1, inputs);
                Assert.Null(tracking);

                // Connecting the right remote raises MobileControllerTrackingUpdated with true and
                // sets MobileControllerIsTracking.
                tour.Do("remote right");
                tour.Do("wait 0.1");
                Assert.True(tracking);
                Assert.True(InputManager.Instance.MobileControllerIsTracking);
            }
            finally
            {
                InputManager.APress -= onA;
                InputManager.AnyInputMade -= onAny;
                InputManager.MobileControllerTrackingUpdated -= onTracking;
            }
        }

        [Fact]
        public void RPCUpdateManagerTurnsATrackingObjectEachFrameUntilItIsDisabled()
        {
            new Session().Do("wait 0.1");
            Transform sign = GameObject.Find("Sign").transform;
            Transform camera = Camera.main.transform;

            camera.position = new Vector3(3f, 1.6f, 3f);
            Loop.Step();
            // After one step with the camera at (3, 1.6, 3), the sign's forward is 90° from world
            // forward, rounded to whole degrees.
            Assert.Equal(90f, Vector3.Angle(Vector3.forward, sign.forward), 0);

            RPC_CameraTracking tracking = sign.GetComponent<RPC_CameraTracking>();
            // Disabled, the component no longer turns the sign, so moving the camera and stepping
            // leaves its rotation unchanged.
            tracking.enabled = false;
            Quaternion before = sign.rotation;
            camera.position = new Vector3(-3f, 1.6f, 0f);
            Loop.Step();
            Assert.Equal(before, sign.rotation);

            // Smoothed and flipped, it settles with its back to the camera.
            Field.Set(tracking, "faceCameraInterpolate", true);
            Field.Set(tracking, "flipZForward", true);
            tracking.enabled = true;
            camera.position = new Vector3(3f, 2.4f, 3f);
            // After two seconds the sign faces world left to within half a degree, which is what
            // rounding to 0 places allows. Its forward has no vertical part even though the camera
            // is raised to 2.4 m.
            Loop.Run(2f);
            Assert.Equal(0f, Vector3.Angle(Vector3.left, sign.forward), 0);
            // One more step keeps the angle at 0, so the smoothing has settled rather than
            // overshooting.
            Loop.Step();
            Assert.Equal(0f, Vector3.Angle(Vector3.left, sign.forward), 0);
            Assert.Empty(Loop.Errors);
        }
    }
}
