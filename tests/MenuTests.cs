/*
 * Each test starts a fresh Session and drives it with typed actions such as wait, press, release,
 * look, aim, remote and headset, through TourSteps.Run, which returns only the last status line.
 * Assertions then match substrings of that line, or read scene objects, singletons and the
 * recorded AudioSource.Played list directly. ToMap walks the MainScene intro until the map shows,
 * and Select gazes at a yaw and pitch and taps, so the angles passed to it pick the pin or sphere
 * being tested. Every test except the input one ends by requiring Loop.Errors to be empty.
 */
using System.Collections.Generic;
using Core;
using Core.Input;
using Tour;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The menu and media features, each run from the Tour start with the actions a user types.
    /// </summary>
    public class MenuTests
    {
        // Where the map's pins and the scenes' frames are, seen from the player's start.
        private const float PinPitch = -36.4f, OuterPinPitch = -33.2f;

        /// <summary>
        /// The first session keeps the default headset, and the second switches to gearvr before
        /// its first wait. The platform check leaves its bracket unclosed on purpose, so it matches
        /// as a prefix and whatever follows in the status can vary.
        /// </summary>
        [Fact]
        public void BootConfiguresTheHeadsetAndRaisesTheRig()
        {
            string go = new Session().Run("wait 0.5");
            Assert.Contains("scene=MainScene", go);
            Assert.Contains("platform=[scale 1.40, 72Hz, ffr High", go);
            Assert.NotNull(Object.FindObjectOfType<OVRManager>());
            // The camera's parent and the hand rig must both be raised to 1.6, compared to three
            // decimal places.
            Assert.Equal(1.6f, Camera.main.transform.parent.localPosition.y, 3);
            Assert.Equal(1.6f, Object.FindObjectOfType<HandManager>().transform.localPosition.y, 3);
            // Field.Get reads the Reticle's member named player, which shows the reticle was
            // linked to a Player at boot.
            Assert.NotNull(Field.Get<Player>(Object.FindObjectOfType<Reticle>(), "player"));

            string gear = new Session().Run("headset gearvr", "wait 0.5");
            Assert.Contains("platform=[scale 1.40, 60Hz, ffr Off", gear);
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void InputTurnsRemoteSwipeAndGamepadChangesIntoEvents()
        {
            // The InputManager events are static and are reached through the type, so each handler
            // added here is removed in the finally block. Otherwise later sessions would keep
            // writing into this test's list.
            Session tour = new Session();
            tour.Run("wait 0.1");
            var events = new List<string>();
            InputManager.PressEvent trigger = a => events.Add("trigger " + a.IsPressed);
            InputManager.PressEvent back = a => events.Add("back " + a.IsPressed);
            InputManager.PressEvent interaction = a => events.Add("interaction " + a.IsPressed + " " + a.InputSource);
            InputManager.InputEvent any = () => events.Add("any");
            InputManager.ControllerEvent active = c => events.Add("active " + c);
            InputManager.TriggerRPress += trigger;
            InputManager.BPress += back;
            InputManager.GamepadInteractionPress += interaction;
            InputManager.AnyInputMade += any;
            InputManager.ActiveControllerChanged += active;
            try
            {
                // Connecting a right remote must raise ActiveControllerChanged with
                // RTrackedRemote.
                tour.Run("remote right", "wait 0.1");
                Assert.Contains("active RTrackedRemote", events);
                events.Clear();
                tour.Run("press trigger", "release trigger", "press back", "release back");
                // In the expected order, AnyInputMade fires once, right after the trigger press,
                // and not on the trigger release or on either back event.
                Assert.Equal(new[] { "trigger True", "any", "trigger False", "back True", "back False" }, events);
                // A touchpad press on up is reported in the status as an Up swipe.
                Assert.Contains("swipes=[Up]", tour.Run("press up"));
                tour.Run("release up");

                // Outside VR the gamepad's interaction button is rerouted and its trigger counts
                // from 0.95.
                TourSteps.SetPlatform("IsVR", false);
                events.Clear();
                // Here gp.a reaches GamepadInteractionPress with the source Gamepad, while gp.rt
                // reaches the ordinary right-trigger event.
                tour.Run("press gp.a", "release gp.a", "press gp.rt", "release gp.rt");
                Assert.Equal(new[] { "interaction True Gamepad", "any", "interaction False Gamepad", "trigger True", "any", "trigger False" }, events);
            }
            finally
            {
                InputManager.TriggerRPress -= trigger;
                InputManager.BPress -= back;
                InputManager.GamepadInteractionPress -= interaction;
                InputManager.AnyInputMade -= any;
                InputManager.ActiveControllerChanged -= active;
            }
        }

        [Fact]
        public void IntroShowsLogoTextsOnPressesThenTheMap()
        {
            Session tour = new Session();
            // During the first second the logo is still fading in, so its alpha prints with a
            // leading 0, for example a=0.42.
            Assert.Contains("Logo(a=0.", tour.Run("wait 1"));
            string first = tour.Run("wait 5");
            Assert.Contains("IntroText_Welcome", first);
            Assert.Contains("sounds=[WindowOpen]", first);

            // A press on the open welcome window plays a click.
            Assert.Contains("sounds=[Click]", tour.Run("press touch"));
            tour.Run("release touch", "wait 0.5");
            // While the window grows again a press is ignored.
            string growing = tour.Run("press touch", "release touch");
            Assert.DoesNotContain("Click", growing);
            string second = tour.Run("wait 2");
            Assert.Contains("IntroText_Controls", second);
            Assert.DoesNotContain("IntroText_Welcome", second);

            // This press moves past the controls text to the third text. The press after it, on
            // the last text, closes the window instead of clicking.
            tour.Run("press touch", "release touch", "wait 2");
            Assert.Contains("WindowClose", tour.Run("press touch"));
            string map = tour.Run("release touch", "wait 3");
            Assert.Contains("MapModel", map);
            Assert.DoesNotContain("IntroWindow", map);
            // Once the map shows, the IntroManager object no longer exists.
            Assert.Null(GameObject.Find("IntroManager"));
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void SkippedIntroShowsTheMapPanelsStepThroughAndTheMapFollowsTheCamera()
        {
            Session tour = new Session();
            tour.ToMap();
            // The pin at yaw -10.6 is the Sequim pin, as the next test shows through the reticle.
            // After its load, that scene opens on the welcome panels instead of an intro.
            tour.Select(-10.6f, PinPitch);
            string sequim = tour.Run("wait 4");
            Assert.Contains("MapModel", sequim);
            Assert.Contains("WelcomePanel1", sequim);

            // The gaze returns to straight ahead before the tap that steps to the second panel. A
            // second tap removes the panels.
            string next = tour.Run("look 0 0", "press touch", "release touch");
            Assert.Contains("WelcomePanel2", next);
            Assert.DoesNotContain("WelcomePanel1", next);
            Assert.DoesNotContain("WelcomePanel", tour.Run("press touch", "release touch"));

            Transform map = GameObject.Find("MapModel").transform;
            float before = map.eulerAngles.y;
            tour.Run("look 20 0", "wait 0.5");
            // DeltaAngle handles wrap-around, so 350 to 10 counts as 20 degrees. A 20-degree head
            // turn must leave the map within 2 degrees of where it was, but a 60-degree turn held
            // for 2 seconds must turn it by at least 20 degrees.
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(before, map.eulerAngles.y)), 0f, 2f);
            tour.Run("look 60 0", "wait 2");
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(before, map.eulerAngles.y)), 20f, 180f);
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void APinChangesTheSceneOnceWithAFade()
        {
            Session tour = new Session();
            tour.ToMap();
            Assert.Contains("reticle=Pin_SequimScene*", tour.Select(-10.6f, PinPitch));
            // A second scene request is made while the Sequim change is underway. Because the
            // scene still ends as SequimScene, that request is ignored, and the scene changes
            // once.
            Object.FindObjectOfType<SceneChanger>().ChangeScenes("MainScene");
            // At 0.9 seconds the fade is still visible. It reaches 0.00 only after the load
            // finishes.
            Assert.DoesNotContain("fade=0.00", tour.Run("wait 0.9"));
            string loaded = tour.Run("wait 3");
            Assert.Contains("scene=SequimScene", loaded);
            Assert.Contains("fade=0.00", loaded);
            // SequimScene runs at scale 1.20, where MainScene runs at 1.40.
            Assert.Contains("scale 1.20", loaded);

            GameObject active = GameObject.Find("Pin_SequimScene");
            // The current scene's pin turns green and loses its collider, so it can't be chosen
            // again, while the other pins stay selectable.
            Assert.Equal(Color.green, active.GetComponent<MeshRenderer>().material.color);
            Assert.False(active.GetComponent<Collider>().enabled);
            Assert.True(GameObject.Find("Pin_MainScene").GetComponent<Collider>().enabled);
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void TheRestartPinReloadsThePlaySceneWithoutTheIntro()
        {
            Session tour = new Session();
            tour.ToMap();
            // The pin mirrored at yaw +10.6 is the restart pin. It reloads MainScene straight to
            // the map, with no logo, and sets SkipIntros.
            tour.Select(10.6f, PinPitch);
            Assert.DoesNotContain("fade=0.00", tour.Run("wait 0.9"));
            string reloaded = tour.Run("wait 3");
            Assert.Contains("scene=MainScene", reloaded);
            Assert.Contains("fade=0.00", reloaded);
            Assert.Contains("MapModel", reloaded);
            Assert.DoesNotContain("Logo", reloaded);
            Assert.True(RestartDemo.Instance.SkipIntros);

            // A remote lost before the reload leaves no press to the old scene's restart.
            tour = new Session();
            tour.Run("remote right", "wait 0.1", "remote none");
            tour.ToMap();
            tour.Select(10.6f, PinPitch);
            // This case passes when the press after the reload produces no errors.
            tour.Run("wait 4", "press touch", "wait 0.1", "release touch");
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void HoldingToRestartFillsTheBarAndReloadsAndAnEarlyReleaseCancels()
        {
            Session tour = new Session();
            // The touchpad is held from 7 seconds, while the intro is showing. After 3 seconds of
            // holding, the restart bar replaces the reticle, and releasing early removes the bar
            // and brings the reticle back.
            tour.Run("wait 7", "press touch");
            string bar = tour.Run("wait 3");
            Assert.Contains("RestartBar", bar);
            Assert.DoesNotContain("reticle=", bar);
            string cancelled = tour.Run("release touch");
            Assert.DoesNotContain("RestartBar", cancelled);
            Assert.Contains("reticle=", cancelled);

            // A hold of 4.6 plus 0.5 seconds completes the restart. Unlike the restart pin, this
            // path plays IntroMusic again and leaves SkipIntros false.
            tour.Run("press touch", "wait 4.6");
            Assert.Contains("IntroMusic", tour.Run("wait 0.5"));
            // This checks that the active scene is MainScene after the reload.
            Assert.Equal(1, SceneManager.GetActiveScene().name == "MainScene" ? 1 : 0);
            Assert.False(RestartDemo.Instance.SkipIntros);

            // With a tracked remote both restart buttons are needed; letting one go restores
            // hands and teleport.
            tour.Run("release touch", "wait 2", "remote right", "wait 0.1", "press trigger", "press pad", "wait 1");
            Assert.True(HandManager.Instance.HandsDisabled);
            Assert.True(TeleportManager.Instance.TeleportingDisabled);
            Assert.DoesNotContain("RestartBar", tour.Run("release pad"));
            Assert.False(HandManager.Instance.HandsDisabled);
            Assert.False(TeleportManager.Instance.TeleportingDisabled);

            // A full restart with the remote, then both buttons up: the pointer finds targets again.
            tour.Run("press pad", "wait 4", "release pad", "release trigger", "wait 0.5", "aim -32.5 8.7");
            Assert.Contains("R=pointer>VideoSphere_Harbor", tour.Run("wait 0.3"));
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void TheInformationPinStepsThroughTheControlsWithHandsAndTeleportOff()
        {
            Session tour = new Session();
            tour.ToMap();
            // The information pin sits at yaw 29.4 on the outer pitch. Opening its controls window
            // turns hands and teleport off until the window closes.
            tour.Select(29.4f, OuterPinPitch);
            string open = tour.Run("wait 2");
            Assert.Contains("ControlsImage_Select", open);
            Assert.Contains("WindowOpen", open);
            Assert.True(HandManager.Instance.HandsDisabled);
            Assert.True(TeleportManager.Instance.TeleportingDisabled);
            // The window is shown again while it is already open, yet the next press still steps
            // from the Select image to Teleport.
            Object.FindObjectOfType<ControlsManager>().ShowControlsWindow();

            Assert.Contains("Click", tour.Run("press touch"));
            Assert.Contains("ControlsImage_Teleport", tour.Run("release touch", "wait 2"));
            tour.Run("press touch", "release touch", "wait 2");
            Assert.Contains("WindowClose", tour.Run("press touch"));
            string closed = tour.Run("release touch", "wait 2");
            Assert.DoesNotContain("Controls", closed);
            Assert.DoesNotContain("RestartBar", closed);
            // Exactly one IntroMusic play is recorded, which shows that closing the controls
            // window neither restarts the demo nor replays the music.
            Assert.Single(AudioSource.Played, p => p.clip.name == "IntroMusic");
            Assert.False(HandManager.Instance.HandsDisabled);
            Assert.False(TeleportManager.Instance.TeleportingDisabled);
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void AVideoSpherePlaysItsVideoOnTheSkyboxUntilAPressOrItsEnd()
        {
            Session tour = new Session();
            tour.ToMap();
            // At pitch 0, the sphere at yaw -25.6 is the harbor video. Playing it swaps the sky,
            // hides Environment and turns hands off.
            tour.Select(-25.6f, 0f);
            string playing = tour.Run("wait 1");
            Assert.Contains("harbor.mp4", playing);
            Assert.Contains("sky=VideoSkybox@", playing);
            Assert.Contains("OverlayText", playing);
            Assert.DoesNotContain("Environment", playing);
            Assert.True(HandManager.Instance.HandsDisabled);

            // A press during playback ends the video, restores the scene sky and Environment, and
            // turns hands back on.
            string back = tour.Run("wait 2", "press touch", "release touch", "wait 2");
            Assert.Contains("sky=Sky_Harbor", back);
            Assert.Contains("Environment", back);
            Assert.False(HandManager.Instance.HandsDisabled);

            LineRenderer line = GameObject.Find("VideoSphere_Forest").GetComponent<LineRenderer>();
            // The forest sphere's line runs to its label, so its second point must equal the
            // label's position.
            Assert.Equal(GameObject.Find("VideoSphere_ForestLabel").transform.position, line.GetPosition(1));
            tour.Select(25.6f, 0f);
            Assert.Contains("forest.mp4", tour.Run("wait 1"));
            // No press is given here, so the forest video has to end by itself within about 12
            // seconds for the sky to come back.
            Assert.Contains("sky=Sky_Harbor", tour.Run("wait 11"));

            // Selected with the remote's trigger, the video keeps hands and teleport off after the release.
            tour.Run("remote right", "aim -32.5 8.7", "wait 0.1", "press trigger", "release trigger", "wait 1");
            Assert.True(HandManager.Instance.HandsDisabled);
            Assert.True(TeleportManager.Instance.TeleportingDisabled);
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void ThePhotoViewerPlaysOnTheSkyboxAndReturnsToTheMenu()
        {
            Session tour = new Session();
            tour.ToMap();
            tour.Select(-10.6f, PinPitch);
            tour.Run("wait 4");
            // In SequimScene the item at yaw 25.6 starts sequim_bay.mp4, and about 4 seconds later
            // the photo skybox replaces the sky.
            Assert.Contains("sequim_bay.mp4", tour.Select(25.6f, 0f));
            string photo = tour.Run("wait 4");
            Assert.Contains("sky=PhotoSkybox", photo);
            Assert.DoesNotContain("Environment", photo);

            // The back button leaves the photo viewer and restores Sky_Sequim and Environment.
            string menu = tour.Run("press back", "release back", "wait 1");
            Assert.Contains("sky=Sky_Sequim", menu);
            Assert.Contains("Environment", menu);
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void ReleasingBackAsksForTheQuitConfirmation()
        {
            Session tour = new Session();
            // The quit count stays at 0 on the press and rises on the release. A left remote's
            // back button asks again, which brings the count to 2.
            Assert.Contains("quit 0", tour.Run("wait 0.5", "press back"));
            Assert.Contains("quit 1", tour.Run("release back"));
            Assert.Contains("quit 2", tour.Run("remote left", "wait 0.1", "press back", "release back"));
            Assert.Empty(Loop.Errors);
        }

        [Fact]
        public void WindowSoundsPlayOnThePlayersSourceAndFadersChangeViewAndVolume()
        {
            Session tour = new Session();
            tour.Run("wait 6");
            // The window-open sound must play on the player's SFX source, not on another source.
            Assert.Contains(AudioSource.Played, p => p.clip.name == "WindowOpen" && p.source == Player.Instance.SFXAudioSource);

            Transform overlay = GameObject.Find("VideoOverlay").transform;
            tour.Run("look 90 0");
            // After a 90-degree look, the overlay must face along or against the camera's forward
            // direction, within 1 degree either way.
            Assert.True(Vector3.Angle(overlay.forward, Camera.main.transform.forward) < 1f
                || Vector3.Angle(-overlay.forward, Camera.main.transform.forward) < 1f);

            AudioSource music = Object.FindObjectOfType<IntroManager>().GetComponent<AudioSource>();
            music.volume = 0.8f;
            // FadeOut runs over 1 second from 0.8. A linear fade would give 0.4 halfway through,
            // inside the asserted 0.3 to 0.5. After 1.1 seconds the source has stopped and its
            // volume is back at 0.8.
            music.GetComponent<IntroManager>().StartCoroutine(AudioFader.FadeOut(music, 1f));
            tour.Run("wait 0.5");
            Assert.InRange(music.volume, 0.3f, 0.5f);
            tour.Run("wait 0.6");
            Assert.Equal(0.8f, music.volume, 3);
            Assert.False(music.isPlaying);
            Assert.Empty(Loop.Errors);
        }
    }
}
