// One run of the tour: the engine's part of the program. It lays out the scenes, loads MainScene as the
// first scene, forwards the user's device actions to the device stand-ins, runs the frames they ask
// for and reports, one line after each action, what the headset would show and play.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Core;
using Core.Input;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.XR;
using Object = UnityEngine.Object;
using XInputDotNetPure;

namespace Tour
{
    /// <summary>
    /// Drives one run of the program. The constructor resets Loop, registers the scenes, selects
    /// the Oculus Go with its touchpad and loads MainScene. Do splits each input line, changes
    /// device state through OVRInput, GamePad or the camera, advances frames with Step and returns
    /// Status. Status builds one line from the scene, player, watched objects, reticle, hands and
    /// restart fill; for sounds, videos, vibrations, pulses and rumble it lists only the entries
    /// added since the previous status, using the counters the session keeps. The headset can be
    /// chosen only until the first Step has run.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// The objects whose visibility the status reports, in the order it names them.
        /// </summary>
        private static readonly string[] Watched =
        {
            "Logo", "IntroWindow", "IntroText_Welcome", "IntroText_Controls", "IntroText_Map", "MapModel",
            "WelcomePanel1", "WelcomePanel2", "ControlsWindow", "ControlsImage_Select", "ControlsImage_Teleport",
            "ControlsImage_Restart", "OverlayText", "OverlayImage", "Environment", "PhotoViewerPanel",
            "Hotspot_A", "Hotspot_B", "Zone", "DestinationMarker", "InvalidMarker", "LeftHand", "RightHand",
            "DrawerLight", "RestartBar"
        };

        /// <summary>
        /// Numbers are parsed and printed with the invariant culture, so "0.5" reads the same on
        /// any locale and status lines do not change with the machine's settings.
        /// </summary>
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// The remote starts as None. The aim action and the trigger, pad and padtouch buttons
        /// refuse to run until a remote action picks a hand.
        /// </summary>
        private OVRInput.Controller remote = OVRInput.Controller.None;
        /// <summary>
        /// The headset touchpad is always included. Rift and vive add Touch, and the connected set
        /// is this value combined with the current remote.
        /// </summary>
        private OVRInput.Controller headsetControllers = OVRInput.Controller.Touchpad;
        /// <summary>
        /// Set by the first Step. After that the headset can no longer be changed.
        /// </summary>
        private bool started;
        private bool vive;
        /// <summary>
        /// Each counter holds how many entries its list had at the last Status, so AddNew prints
        /// only the newer ones.
        /// </summary>
        private int sounds, videos, vibrations, pulses, rumbles;
        private readonly List<string> swipes = new List<string>();

        public Session()
        {
            Loop.Reset();
            Scenes.Register();
            OVRPlugin.Headset = OVRPlugin.SystemHeadset.Oculus_Go;
            OVRInput.Connected = headsetControllers;
            // Each swipe's direction is stored as text until the next Status prints and clears it.
            InputTypeManager.SwipeAction += (direction, controller) => swipes.Add(direction.ToString());
            // The first scene in the build, as the engine loads it when the app starts.
            SceneManager.LoadScene("MainScene");
        }

        /// <summary>
        /// Runs one action and returns the status line, an error line for an action it cannot run,
        /// or null for quit.
        /// </summary>
        public string Do(string line)
        {
            // A null separator array splits on any whitespace, and empty entries are dropped, so
            // "press   trigger" yields two words. A blank line returns the status without running
            // a frame.
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Status();
            }
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return null;
                    case "headset":
                        // Headset returns null when it succeeds, so the status follows. Otherwise
                        // its error line is returned instead.
                        return Headset(words[1]) ?? Status();
                    case "wait":
                        // Seconds are divided by the frame time and rounded. A wait shorter than
                        // half a frame, or a negative one, runs no frame.
                        for (int frames = Mathf.RoundToInt(Number(words[1]) / Loop.FrameTime); frames > 0; frames--)
                        {
                            Step();
                        }
                        break;
                    case "look":
                        // Camera.main finds the camera tagged MainCamera in BuildPlayer. Until
                        // that camera exists, looking is refused.
                        if (Camera.main == null)
                        {
                            return "error: no head to turn before the first frame";
                        }
                        // The head is turned by setting its local rotation. Rotation takes yaw
                        // from the second word and pitch from the third.
                        Camera.main.transform.localRotation = Rotation(words);
                        Step();
                        break;
                    case "remote":
                        // An unknown hand name throws FormatException, which the handler below
                        // turns into an error line.
                        Remote(words[1]);
                        Step();
                        break;
                    case "aim":
                        if (remote == OVRInput.Controller.None)
                        {
                            return "error: no remote to aim";
                        }
                        // Aiming keeps the remote at its arm-model position and changes only its
                        // rotation.
                        OVRInput.SetLocalPose(remote, RemotePosition(remote), Rotation(words));
                        Step();
                        break;
                    case "press":
                    case "release":
                        // Press and release share Button, which takes true for a press. The frame
                        // runs only when the button is known.
                        string error = Button(words[1], words[0] == "press");
                        if (error != null)
                        {
                            return "error: " + error;
                        }
                        Step();
                        break;
                    default:
                        return "error: unknown action '" + words[0] + "'";
                }
            }
            catch (IndexOutOfRangeException)
            {
                // This happens when an action is missing its value, for example "wait" or "press"
                // on their own.
                return "error: '" + words[0] + "' needs more values";
            }
            catch (FormatException)
            {
                // This covers both float.Parse failures and the names Remote does not know.
                return "error: '" + line.Trim() + "' has a value that is not a number";
            }
            return Status();
        }

        private void Step()
        {
            // The frame runs first, so on the first call the scene, and with it the InputManager,
            // exists when the vive indexes are set.
            Loop.Step();
            if (!started && vive)
            {
                // SteamVR numbers the tracked devices; the first two after the headset are the hands.
                InputManager input = Object.FindObjectOfType<InputManager>();
                // The indexes are set only before started is set, so only on the first Step, and
                // only for the vive headset.
                Field.Set(input, "viveLeftDeviceIndex", 1);
                Field.Set(input, "viveRightDeviceIndex", 2);
            }
            started = true;
        }

        #region Devices
        private string Headset(string name)
        {
            if (started)
            {
                // Once a frame has run, the headset stays as it is.
                return "error: the headset is chosen before the first frame";
            }
            switch (name)
            {
                case "go":
                    OVRPlugin.Headset = OVRPlugin.SystemHeadset.Oculus_Go;
                    break;
                case "gearvr":
                    OVRPlugin.Headset = OVRPlugin.SystemHeadset.GearVR_R325;
                    break;
                case "rift":
                    OVRPlugin.Headset = OVRPlugin.SystemHeadset.Rift_CV1;
                    // Rift adds Touch controllers on top of the headset touchpad.
                    headsetControllers |= OVRInput.Controller.Touch;
                    break;
                case "vive":
                    // For vive, the OVR headset is set to None and the vive flag makes the first
                    // Step set SteamVR device indexes.
                    OVRPlugin.Headset = OVRPlugin.SystemHeadset.None;
                    headsetControllers |= OVRInput.Controller.Touch;
                    vive = true;
                    break;
                default:
                    return "error: unknown headset '" + name + "', use go, gearvr, rift or vive";
            }
            // Picking a headset twice before the first frame keeps any Touch bit already added.
            OVRInput.Connected = headsetControllers;
            return null;
        }

        private void Remote(string which)
        {
            switch (which)
            {
                case "right":
                    remote = OVRInput.Controller.RTrackedRemote;
                    break;
                case "left":
                    remote = OVRInput.Controller.LTrackedRemote;
                    break;
                case "none":
                    remote = OVRInput.Controller.None;
                    break;
                default:
                    throw new FormatException();
            }
            // The connected controllers are the headset's plus the chosen remote. Choosing none
            // leaves only the headset's.
            OVRInput.Connected = headsetControllers | remote;
            if (remote != OVRInput.Controller.None)
            {
                // A newly chosen remote starts pointing straight ahead from its arm position.
                OVRInput.SetLocalPose(remote, RemotePosition(remote), Quaternion.identity);
            }
        }

        /// <summary>
        /// Where the runtime's arm model holds a remote, relative to the hands' parent.
        /// </summary>
        private static Vector3 RemotePosition(OVRInput.Controller controller)
        {
            // Only the left remote sits to the left. For example, RTrackedRemote gives (0.2, -0.4,
            // 0.3).
            return new Vector3(controller == OVRInput.Controller.LTrackedRemote ? -0.2f : 0.2f, -0.4f, 0.3f);
        }

        private string Button(string name, bool down)
        {
            // The "gp." prefix sends the rest of the name to the gamepad, so "gp.a" becomes "a".
            if (name.StartsWith("gp.", StringComparison.Ordinal))
            {
                return Gamepad(name.Substring(3), down);
            }
            switch (name)
            {
                case "touch":
                    // Touch, back and the d-pad work without a remote, so they are handled before
                    // the remote check.
                    OVRInput.SetTouch(OVRInput.Touch.One, OVRInput.Controller.Touchpad, down);
                    return null;
                case "back":
                    // Back goes to the remote when one is chosen, and otherwise to the headset
                    // touchpad's Button.Two.
                    if (remote != OVRInput.Controller.None)
                    {
                        OVRInput.SetButton(OVRInput.Button.Back, remote, down);
                    }
                    else
                    {
                        OVRInput.SetButton(OVRInput.Button.Two, OVRInput.Controller.Touchpad, down);
                    }
                    return null;
                case "up":
                case "down":
                case "left":
                case "right":
                    // The enum name is built from the word, so "up" becomes DpadUp. It is sent to
                    // whichever controller OVRInput reports as active.
                    var dpad = (OVRInput.Button)Enum.Parse(typeof(OVRInput.Button), "Dpad" + char.ToUpper(name[0]) + name.Substring(1));
                    OVRInput.SetButton(dpad, OVRInput.GetActiveController(), down);
                    return null;
            }
            if (remote == OVRInput.Controller.None)
            {
                // Without a remote, the error separates buttons that need one from names that are
                // not buttons at all.
                return name == "trigger" || name == "pad" || name == "padtouch" ? "no remote for " + name : "unknown button '" + name + "'";
            }
            switch (name)
            {
                case "trigger":
                    OVRInput.SetButton(OVRInput.Button.PrimaryIndexTrigger, remote, down);
                    return null;
                case "pad":
                    OVRInput.SetButton(OVRInput.Button.PrimaryTouchpad, remote, down);
                    return null;
                case "padtouch":
                    OVRInput.SetTouch(OVRInput.Touch.PrimaryTouchpad, remote, down);
                    return null;
            }
            return "unknown button '" + name + "'";
        }

        private static string Gamepad(string name, bool down)
        {
            // Slot 0 is read, changed and written back. The unchanged parts are copied back as
            // well, so earlier presses on other buttons are kept.
            GamePadState state = GamePad.States[0];
            state.IsConnected = true;
            ButtonState value = down ? ButtonState.Pressed : ButtonState.Released;
            GamePadButtons buttons = state.Buttons;
            GamePadDPad dpad = state.DPad;
            GamePadTriggers triggers = state.Triggers;
            GamePadThumbSticks sticks = state.ThumbSticks;
            switch (name)
            {
                case "a": buttons.A = value; break;
                case "b": buttons.B = value; break;
                case "x": buttons.X = value; break;
                case "y": buttons.Y = value; break;
                case "start": buttons.Start = value; break;
                case "back": buttons.Back = value; break;
                case "ls": buttons.LeftStick = value; break;
                case "rs": buttons.RightStick = value; break;
                case "lb": buttons.LeftShoulder = value; break;
                case "rb": buttons.RightShoulder = value; break;
                case "up": dpad.Up = value; break;
                case "down": dpad.Down = value; break;
                case "left": dpad.Left = value; break;
                case "right": dpad.Right = value; break;
                // Triggers go fully down or back to 0.
                case "lt": triggers.Left = down ? 1f : 0f; break;
                case "rt": triggers.Right = down ? 1f : 0f; break;
                // Sticks are pushed fully forward on press and centred on release; their x value
                // stays 0.
                case "lstick": sticks.Left = new GamePadThumbSticks.StickValue { Y = down ? 1f : 0f }; break;
                case "rstick": sticks.Right = new GamePadThumbSticks.StickValue { Y = down ? 1f : 0f }; break;
                default: return "unknown button 'gp." + name + "'";
            }
            state.Buttons = buttons;
            state.DPad = dpad;
            state.Triggers = triggers;
            state.ThumbSticks = sticks;
            GamePad.States[0] = state;
            return null;
        }

        private static Quaternion Rotation(string[] words)
        {
            // In Unity a positive x angle pitches down, so pitch is negated. For example, "look 30
            // 10" turns 30 degrees right and 10 degrees up.
            return Quaternion.Euler(-Number(words[2]), Number(words[1]), 0f);
        }

        private static float Number(string word) => float.Parse(word, NumberStyles.Float, Invariant);
        #endregion

        #region Status
        /// <summary>
        /// What the headset shows and plays now, and what was sent since the last status.
        /// </summary>
        public string Status()
        {
            var parts = new List<string>
            {
                "t=" + F(Time.time),
                "scene=" + SceneManager.GetActiveScene().name
            };
            Player player = Object.FindObjectOfType<Player>();
            if (player)
            {
                parts.Add("pos=" + V(player.transform.position));
                parts.Add("fade=" + F(player.FadeImage.color.a));
            }
            Material sky = RenderSettings.skybox;
            // The sky is printed with its rotation only when the rotation is nonzero, for example
            // sky=Sky_Harbor@90.
            parts.Add("sky=" + (sky ? sky.name + (sky.GetInt("_Rotation") != 0 ? "@" + sky.GetInt("_Rotation") : "") : "none"));
            // Objects are listed in Watched order, and any that Shown reports as hidden are left
            // out.
            parts.Add("shown=[" + string.Join(",", Watched.Select(Shown).Where(s => s != null)) + "]");

            Reticle reticle = Object.FindObjectOfType<Reticle>();
            // The reticle appears only while its canvas is active. It shows "-" when it hits
            // nothing and ends in * while highlighted.
            if (reticle && reticle.ReticleCanvas.gameObject.activeInHierarchy)
            {
                bool highlighted = reticle.ReticleImage.sprite == reticle.highlightSprite;
                parts.Add("reticle=" + (reticle.ReticleHitTransform ? reticle.ReticleHitTransform.name : "-") + (highlighted ? "*" : ""));
            }
            HandManager hands = Object.FindObjectOfType<HandManager>();
            if (hands)
            {
                AddHand(parts, "L", hands.LeftHand, hands.LeftPointedAtTransform, hands.LeftHeld);
                AddHand(parts, "R", hands.RightHand, hands.RightPointedAtTransform, hands.RightHeld);
            }
            // The restart fill is reported only while it can be found, which needs it active.
            Transform fill = GameObject.Find("RestartFill")?.transform;
            if (fill)
            {
                parts.Add("restart=" + F(fill.localScale.x));
            }

            // A clip without a name source is printed as "?".
            AddNew(parts, "sounds", AudioSource.Played.Select(p => p.clip ? p.clip.name : "?"), ref sounds);
            AddNew(parts, "videos", VideoPlayer.Played, ref videos);
            AddNew(parts, "vibrations", OVRInput.Vibrations.Select(v => v.controller + ":" + F(v.amplitude)), ref vibrations);
            AddNew(parts, "pulses", SteamVR_Controller.Pulses.Select(p => p.deviceIndex + ":" + p.durationMicroSec), ref pulses);
            AddNew(parts, "rumble", GamePad.Vibrations.Select(v => F(v.leftMotor) + "/" + F(v.rightMotor)), ref rumbles);
            // Swipes are cleared once reported, so each appears in one status only.
            if (swipes.Count > 0)
            {
                parts.Add("swipes=[" + string.Join(",", swipes) + "]");
                swipes.Clear();
            }
            parts.Add("platform=[scale " + F(XRSettings.eyeTextureResolutionScale) + ", " + OVRManager.display.displayFrequency.ToString(Invariant)
                + "Hz, ffr " + OVRManager.fixedFoveatedRenderingLevel + ", quit " + OVRManager.QuitConfirmations + "]");
            return string.Join(" ", parts);
        }

        /// <summary>
        /// The name of a visible watched object, with its alpha while it fades and its scale while a
        /// window grows or shrinks.
        /// </summary>
        private static string Shown(string name)
        {
            // GameObject.Find returns only active objects, so inactive ones count as hidden.
            GameObject shown = GameObject.Find(name);
            if (!shown)
            {
                return null;
            }
            Image image = shown.GetComponent<Image>();
            // An object with a disabled Image counts as hidden even when the object itself is
            // active.
            if (image && !image.enabled)
            {
                return null;
            }
            TextMesh text = shown.GetComponent<TextMesh>();
            Color? colour = null;
            // The colour comes from the Image first, then the TextMesh, and for the Logo from its
            // material. Other objects have none.
            if (image)
            {
                colour = image.color;
            }
            else if (text)
            {
                colour = text.color;
            }
            else if (name == "Logo")
            {
                colour = shown.GetComponent<MeshRenderer>().sharedMaterial.color;
            }
            // Fading takes precedence over scale. For example, an image at alpha 0.5 prints as
            // name(a=0.50).
            if (colour.HasValue && colour.Value.a < 0.99f)
            {
                return name + "(a=" + F(colour.Value.a) + ")";
            }
            float scale = shown.transform.localScale.x;
            // Scale is reported only for windows and the map model, and only when it differs from
            // 1 by more than 0.01. For example, ControlsWindow at 0.5 prints as
            // ControlsWindow(0.50).
            return Mathf.Abs(scale - 1f) > 0.01f && (name.EndsWith("Window", StringComparison.Ordinal) || name == "MapModel")
                ? name + "(" + F(scale) + ")"
                : name;
        }

        private static void AddHand(List<string> parts, string side, VRController hand, Transform pointedAt, Transform held)
        {
            // A hand that is missing or inactive is left out of the status.
            if (!hand || !hand.gameObject.activeInHierarchy)
            {
                return;
            }
            LineRenderer pointer = hand.GetComponentInChildren<LineRenderer>();
            string state = pointer && pointer.enabled ? "pointer" : "hand";
            if (pointedAt)
            {
                state += ">" + pointedAt.name;
            }
            if (held)
            {
                state += " holds " + held.name;
            }
            // Spaces become underscores so the status stays space-separated, for example
            // R=pointer>Lantern_holds_Lantern.
            parts.Add(side + "=" + state.Replace(' ', '_'));
        }

        private static void AddNew(List<string> parts, string label, IEnumerable<string> all, ref int seen)
        {
            List<string> items = all.ToList();
            // For example, if 3 items were seen and the list now has 5, the last 2 are printed and
            // seen becomes 5. If the list shrank, nothing is printed and seen drops to the new
            // count.
            if (items.Count > seen)
            {
                parts.Add(label + "=[" + string.Join(",", items.Skip(seen)) + "]");
            }
            seen = items.Count;
        }

        /// <summary>
        /// Values are printed with two decimals, so 0.8 prints as 0.80.
        /// </summary>
        private static string F(float value) => value.ToString("0.00", Invariant);

        private static string V(Vector3 v) => "(" + F(v.x) + "," + F(v.y) + "," + F(v.z) + ")";
        #endregion
    }
}
