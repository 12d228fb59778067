/*
 * Runs the tour's VR interactions through a Session whose Run takes the actions a user types
 * ("look", "aim", "press"/"release" of a button, "remote", "headset", "wait") and returns a
 * report. The tests search the report for markers such as "reticle=", "pos=(...)", "R=pointer" or
 * "holds_Lantern" and also read scene objects directly. Select gazes at a yaw and pitch and taps.
 * Field reads and writes private fields by name. Most tests end by checking that Loop.Errors is
 * empty. The teleport counter is a static event handler, so it is removed in a finally block.
 */
using Core;
using Core.Input;
using Core.RapidPrototype;
using Tour;
using UnityEngine;
using Xunit;
using XInputDotNetPure;

namespace Tests
{
    /// <summary>
    /// The VR interactions, each run from the Tour start with the actions a user types.
    /// </summary>
    public class InteractionTests
    {
        [Fact]
        public void TheReticleHighlightsWhatTheGazeMeetsAndTeleportsToAHotspot()
        {
            Session tour = new Session();
            tour.Run("wait 1");
            Reticle reticle = Reticle.Instance;
            // The unhighlighted width is kept so the later checks can compare against it.
            float size = reticle.ReticleRectTransform.sizeDelta.x;
            string lantern = tour.Run("look 28 -10", "wait 0.1");
            Assert.Contains("reticle=Lantern*", lantern);
            // Gazing at the lantern scales the reticle's width by ReticleHighlightSizeMultiplier,
            // and looking up at nothing returns it to the stored width.
            Assert.Equal(size * reticle.ReticleHighlightSizeMultiplier, reticle.ReticleRectTransform.sizeDelta.x, 3);
            Assert.Contains("reticle=-", tour.Run("look 0 30", "wait 0.1"));
            Assert.Equal(size, reticle.ReticleRectTransform.sizeDelta.x, 3);

            Assert.Contains("reticle=Hotspot_A*", tour.Run("look -45 -8", "wait 0.1"));
            // Tapping the touch button while gazing at Hotspot_A moves the player to (-3, 0, 3)
            // within two seconds.
            Assert.Contains("pos=(-3.00,0.00,3.00)", tour.Run("press touch", "release touch", "wait 2"));
            // With a remote connected the report has no reticle entry; disconnecting it brings the
            // entry back.
            Assert.DoesNotContain("reticle=", tour.Run("remote right", "wait 0.1"));
            Assert.Contains("reticle=", tour.Run("remote none", "wait 0.1"));
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void TheArcTeleportsToAZoneOrHotspotAndNotOverNothingOrWhileDisabled()
        {
            Session tour = new Session();
            tour.Run("remote right", "wait 0.5");
            int teleports = 0;
            TeleportManager.TeleportEvent counted = () => teleports++;
            TeleportManager.PlayerTeleported += counted;
            try
            {
                // While teleport is disabled, pressing the pad with the arc aimed behind and down
                // shows no Zone. The pad is then released and given a second before teleport is
                // enabled again.
                TeleportManager.Instance.DisableTeleport();
                Assert.DoesNotContain("Zone", tour.Run("aim 180 -15", "press pad", "wait 0.2"));
                tour.Run("release pad", "wait 1");
                TeleportManager.Instance.EnableTeleport();
                // With the aim unchanged, the same press now shows the Zone and a
                // DestinationMarker, and releasing moves the player to (0.20, 0.10, -2.38) with
                // one PlayerTeleported event.
                string aiming = tour.Run("press pad", "wait 0.2");
                Assert.Contains("Zone", aiming);
                Assert.Contains("DestinationMarker", aiming);
                Assert.Contains("pos=(0.20,0.10,-2.38)", tour.Run("release pad", "wait 2"));
                Assert.Equal(1, teleports);

                // Aimed 60° up, the arc shows an InvalidMarker. Releasing leaves the position and
                // the teleport count as they were.
                Assert.Contains("InvalidMarker", tour.Run("aim 0 60", "press pad", "wait 0.2"));
                Assert.Contains("pos=(0.20,0.10,-2.38)", tour.Run("release pad", "wait 2"));
                Assert.Equal(1, teleports);

                // The handler stays subscribed across the new Session, so the teleport to the
                // hotspot at (3, 0, 3) makes the count 2.
                tour = new Session();
                tour.Run("remote right", "wait 0.5", "aim 45 -10", "press pad", "wait 0.2");
                Assert.Contains("pos=(3.00,0.00,3.00)", tour.Run("release pad", "wait 2"));
                Assert.Equal(2, teleports);
                // Once the player stands on Hotspot_B, it no longer appears in the report.
                Assert.DoesNotContain("Hotspot_B", tour.Run("wait 0.1"));
            }
            finally
            {
                TeleportManager.PlayerTeleported -= counted;
            }
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void AHandsPointerFindsAPointAtTargetAndDistanceObjectsJoinNearby()
        {
            Session tour = new Session();
            // Connecting the right remote gives the right hand a pointer and no left hand.
            Assert.Contains("R=pointer", tour.Run("remote right", "wait 0.5"));
            Assert.DoesNotContain("LeftHand", tour.Run("wait 0.1"));
            // Pointing at the lantern turns on both its Outline and the HandHighlight mesh under
            // the controller. Pointing 60° up leaves the pointer without a target (the trailing
            // space) and turns both off.
            Assert.Contains("R=pointer>Lantern", tour.Run("aim 26.6 4.3", "wait 0.1"));
            Outline outline = HandManager.Instance.RightHand.GetComponentInChildren<Outline>();
            MeshRenderer copy = HandManager.Instance.RightHand.ControllerMeshTransform.Find("HandHighlight").GetComponent<MeshRenderer>();
            Assert.True(outline.enabled);
            Assert.True(copy.enabled);
            Assert.Contains("R=pointer ", tour.Run("aim 0 60", "wait 0.1"));
            Assert.False(outline.enabled);
            Assert.False(copy.enabled);

            // Holding the pad switches the right hand from pointer to hand.
            Assert.Contains("R=hand", tour.Run("press pad", "wait 0.1"));
            tour.Run("release pad", "remote none", "wait 0.1");
            // The remote is dropped so the gaze Select can teleport to Hotspot_A. After two
            // seconds there, the reconnected right hand lists the nearby Ball as grabbable.
            tour.Select(-45f, -8f);
            tour.Run("wait 2");
            tour.Run("remote right", "wait 0.2");
            Assert.Contains(HandManager.Instance.RightHand.GrabbableInteractables, i => i.name == "Ball");
            // Swapping to the left remote shows only a left pointer, and the Ball is not among the
            // left hand's grabbables.
            string left = tour.Run("remote none", "wait 0.1", "remote left", "wait 0.2");
            Assert.Contains("L=pointer", left);
            Assert.DoesNotContain("R=", left);
            Assert.DoesNotContain(HandManager.Instance.LeftHand.GrabbableInteractables, i => i.name == "Ball");
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void PickupsAreCarriedAndSnapBackStayOrAreThrown()
        {
            Session tour = new Session();
            tour.Run("remote right", "wait 0.5");
            Transform lantern = GameObject.Find("Lantern").transform;
            Vector3 home = lantern.position;
            // Gripping the lantern parents it to the right hand and hides the controller mesh.
            tour.Run("aim 26.6 4.3", "wait 0.1", "press trigger");
            string held = tour.Run("wait 1");
            Assert.Contains("R=hand", held);
            Assert.Contains("holds_Lantern", held);
            Assert.Equal(HandManager.Instance.RightHand.transform, lantern.parent);
            Assert.False(HandManager.Instance.RightHand.ControllerMeshTransform.gameObject.activeSelf);
            // Released, the lantern returns to within 1 mm of where it started inside half a
            // second, and the hand holds nothing.
            tour.Run("release trigger", "wait 0.5");
            Assert.True(Vector3.Distance(home, lantern.position) < 0.001f);
            Assert.Null(HandManager.Instance.RightHeld);

            // The ball beside the first hotspot is taken from close by and thrown with the hand.
            tour.Run("remote none", "wait 0.1");
            tour.Select(-45f, -8f);
            tour.Run("wait 2", "remote right", "wait 0.2", "press trigger");
            Transform ball = GameObject.Find("Ball").transform;
            Assert.Equal(ball, HandManager.Instance.RightHeld);
            Vector3 hand = OVRInput.GetLocalControllerPosition(OVRInput.Controller.RTrackedRemote);
            Rigidbody bottle = GameObject.Find("Bottle").GetComponent<Rigidbody>();
            // The Bottle's body is kinematic before the throw and not after it.
            Assert.True(bottle.isKinematic);
            // The hand moves forward 0.05 m a step, 0.5 m over ten steps. At 60 steps a second
            // that is 3 m/s, inside the 2 to 4 m/s range required of the released ball.
            for (int i = 1; i <= 10; i++)
            {
                OVRInput.SetLocalPose(OVRInput.Controller.RTrackedRemote, hand + new Vector3(0f, 0f, 0.05f * i), Quaternion.identity);
                Loop.Step();
            }
            tour.Run("release trigger");
            Rigidbody body = ball.GetComponent<Rigidbody>();
            Assert.False(body.isKinematic);
            Assert.InRange(body.velocity.z, 2f, 4f);
            Assert.False(bottle.isKinematic);

            // Put back under a parent that moved while it was held, it ends its snap-back there.
            tour = new Session();
            tour.Run("remote right", "wait 0.5");
            lantern = GameObject.Find("Lantern").transform;
            RPC_Pickup pickup = lantern.GetComponent<RPC_Pickup>();
            // With ReParentOnRelease set, the room is moved one metre right while the lantern is
            // held.
            pickup.ReParentOnRelease = true;
            Transform room = lantern.parent;
            Vector3 local = lantern.localPosition;
            tour.Run("aim 26.6 4.3", "wait 0.1", "press trigger", "wait 1");
            room.position += Vector3.right;
            // The snap-back ends under the room at the lantern's old local position, and
            // IsInterpolating is false, so it finished within the second.
            tour.Run("release trigger", "wait 1");
            Assert.Equal(room, lantern.parent);
            Assert.True(Vector3.Distance(local, lantern.localPosition) < 0.001f);
            Assert.False(Field.Get<bool>(pickup, "IsInterpolating"));
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void ResponsesAnimateSoundSpeakAndBridgeOnSelect()
        {
            Session tour = new Session();
            tour.Run("remote right", "wait 0.5");
            Transform drawer = GameObject.Find("Drawer").transform;
            Vector3 closed = drawer.position;
            tour.Run("aim -39.8 -7.3", "wait 0.3");
            // DrawerLight appears while the trigger is held on the drawer and is gone half a
            // second later on release, when the drawer stands 0.3 m out.
            Assert.Contains("DrawerLight", tour.Run("press trigger"));
            Assert.DoesNotContain("DrawerLight", tour.Run("wait 0.5", "release trigger"));
            Assert.Equal(0.3f, Vector3.Distance(closed, drawer.position), 3);
            // A second select slides it back to within 1 mm of closed.
            tour.Run("wait 0.5", "press trigger", "release trigger", "wait 0.5");
            Assert.True(Vector3.Distance(closed, drawer.position) < 0.001f);

            // Selected again halfway out, it turns back from where it is; selected again on the
            // way back, it goes out to the same end.
            tour.Run("press trigger", "wait 0.1", "release trigger");
            Vector3 turning = drawer.position;
            tour.Run("press trigger");
            // At the moment of the turning press the drawer is within 0.04 m of where it was, so
            // it reverses from there instead of jumping to an end.
            Assert.True(Vector3.Distance(turning, drawer.position) < 0.04f);
            tour.Run("wait 0.05", "release trigger", "press trigger", "wait 0.5", "release trigger");
            Assert.Equal(0.3f, Vector3.Distance(closed, drawer.position), 3);

            // Lantern_VO1 plays within 1.5 s of the grab, and Lantern_VO2 only after three more
            // seconds.
            tour.Run("aim 26.6 4.3", "wait 0.5", "press trigger", "wait 1.5");
            Assert.Contains(AudioSource.Played, p => p.clip.name == "Lantern_VO1");
            Assert.DoesNotContain(AudioSource.Played, p => p.clip.name == "Lantern_VO2");
            tour.Run("wait 3");
            Assert.Contains(AudioSource.Played, p => p.clip.name == "Lantern_VO2");
            // Grabbing the lantern a second time does not play Lantern_VO1 again.
            tour.Run("release trigger", "wait 1", "press trigger", "wait 5");
            Assert.Single(AudioSource.Played, p => p.clip.name == "Lantern_VO1");

            // With A as the grab button, a gazed tap slides the drawer out once, not out and back.
            tour.Run("release trigger", "remote none", "wait 0.5");
            // The private default button is set to A. The drawer is switched off and on before its
            // resting position is recorded in shut.
            Field.Set(InputManager.Instance, "defaultInteractionButton", Buttons.A);
            drawer.gameObject.SetActive(false);
            drawer.gameObject.SetActive(true);
            Vector3 shut = drawer.position;
            tour.Select(-28.1f, -19.4f);
            tour.Run("wait 0.5");
            Assert.Equal(0.3f, Vector3.Distance(shut, drawer.position), 3);
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void HapticsReachTouchControllersAndTheGamepad()
        {
            Session tour = new Session();
            tour.Run("headset rift", "remote right", "wait 0.5");
            HandHaptics haptics = HandHaptics.Instance;
            // Within a quarter second of the call the left Touch controller receives amplitude 1.
            // More vibrations keep arriving a tenth of a second later, so sending repeats while
            // the haptic plays.
            haptics.PlayHaptic(Handedness.Left, 100, 0.5f);
            tour.Run("wait 0.25");
            Assert.Contains(OVRInput.Vibrations, v => v.controller == OVRInput.Controller.LTouch && v.amplitude == 1f);
            int sent = OVRInput.Vibrations.Count;
            tour.Run("wait 0.1");
            Assert.True(OVRInput.Vibrations.Count > sent);
            // After StopAllHaptics nothing more is sent for half a second.
            haptics.StopAllHaptics();
            sent = OVRInput.Vibrations.Count;
            tour.Run("wait 0.5");
            Assert.Equal(sent, OVRInput.Vibrations.Count);

            tour.Run("press gp.a", "release gp.a");
            // The right motor receives 0.8 at once and the left 0. About 0.3 s later the last
            // setting is both motors at 0.
            haptics.PlayGamepadHaptic(PlayerIndex.One, 0.3f, 0.8f, 0f, false);
            Assert.Equal((PlayerIndex.One, 0f, 0.8f), GamePad.Vibrations[GamePad.Vibrations.Count - 1]);
            tour.Run("wait 0.3");
            Assert.Equal((PlayerIndex.One, 0f, 0f), GamePad.Vibrations[GamePad.Vibrations.Count - 1]);
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void ThePoolHandsOutEachInactiveCopyOnce()
        {
            new Session().Run("wait 0.1");
            ObjectPooler pooler = Object.FindObjectOfType<ObjectPooler>();
            GameObject first = pooler.GetPooledObject("Echo");
            Assert.NotNull(first);
            // Each copy is activated before the next call, since the pooler returns a copy that is
            // inactive. After three active copies the pool has none left and gives null.
            first.SetActive(true);
            pooler.GetPooledObject("Echo").SetActive(true);
            pooler.GetPooledObject("Echo").SetActive(true);
            Assert.Null(pooler.GetPooledObject("Echo"));
            // Deactivating the first copy makes it available again. A name with no pool gives
            // null.
            first.SetActive(false);
            Assert.Equal(first, pooler.GetPooledObject("Echo"));
            Assert.Null(pooler.GetPooledObject("Other"));
        }
    }
}
