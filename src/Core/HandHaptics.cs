/*
 * Drives vibration on XInput gamepads and on left and right motion controllers through the SteamVR
 * and OVRInput APIs. Callers pass a force and a duration. The code maps the force onto each API's
 * range, then either sends one pulse or starts a coroutine that keeps vibrating and afterwards
 * turns the motor off. The gamepad, the left hand and the right hand each have one tracked
 * coroutine, held in a property whose setter stops the previous one, so a new request replaces an
 * old one rather than stacking on it. OnEnable caches the input manager, which supplies the
 * gamepad and Vive device indices; disabling the component stops the coroutines and zeroes the
 * gamepad.
 */
using System.Collections;
using UnityEngine;
using Core.Input;
using Core.Util;
using Core;

namespace Core {
	public class HandHaptics : Singleton<HandHaptics> {
		#region Main	
		private Core.Input.InputManager inputManager;
		/// <summary>
		/// Cached SteamVR device index for each hand, where -1 means not yet resolved. Each Vive
		/// call asks the input manager again while it is -1, and once a real index is stored it is
		/// never refreshed.
		/// </summary>
		private int viveLeft = -1;
		private int viveRight = -1;
		/// <summary>
		/// Passed as the frequency of every non-zero Oculus vibration, so only the amplitude varies
		/// with force.
		/// </summary>
		private float oculusHapticFrequency = 0.5f; //(0-1)
		/// <summary>
		/// Oculus requests at or below this many seconds are all played as a pulse of exactly this
		/// length.
		/// </summary>
		private float oculusShortHapticDuration = 0.05f;
		#endregion

		#region Unity Editor
		#endregion

		#region Getters & Setters
		IEnumerator ie_GamepadHapticCoroutine = null;
		/// <summary>
		/// Assigning a new enumerator stops the stored one before replacing it, so at most one
		/// gamepad coroutine is tracked, and assigning null stops and forgets it. The left and
		/// right properties below keep the same rule.
		/// </summary>
		private IEnumerator IE_GamepadHapticCoroutine {
			get {
				return ie_GamepadHapticCoroutine;
			}
			set {
				if (ie_GamepadHapticCoroutine == null) {
					ie_GamepadHapticCoroutine = value;
				}
				else {
					StopCoroutine(ie_GamepadHapticCoroutine);
					ie_GamepadHapticCoroutine = null;
					ie_GamepadHapticCoroutine = value;
				}
			}
		}

		IEnumerator ie_RightHapticCoroutine = null;
		private IEnumerator IE_RightHapticCoroutine {
			get {
				return ie_RightHapticCoroutine;
			}
			set {
				if (ie_RightHapticCoroutine == null) {
					ie_RightHapticCoroutine = value;
				}
				else {
					StopCoroutine(ie_RightHapticCoroutine);
					ie_RightHapticCoroutine = null;
					ie_RightHapticCoroutine = value;
				}
			}
		}

		IEnumerator ie_LeftHapticCoroutine = null;
		private IEnumerator IE_LeftHapticCoroutine {
			get {
				return ie_LeftHapticCoroutine;
			}
			set {
				if (ie_LeftHapticCoroutine == null) {
					ie_LeftHapticCoroutine = value;
				}
				else {
					StopCoroutine(ie_LeftHapticCoroutine);
					ie_LeftHapticCoroutine = null;
					ie_LeftHapticCoroutine = value;
				}
			}
		}
		#endregion

		#region Main Methods
		/// <summary>
		/// Must run before StopGamepadHaptics or any Vive call, since those read their indices from
		/// this cached manager.
		/// </summary>
		void OnEnable() {
            inputManager = InputManager.Instance;
		}

		void OnDisable() {
			StopAllHaptics();
		}

		/// <summary>
		/// VR controller pulse: SteamVR once the input manager knows a Vive device index, the
		/// Oculus API otherwise.
		/// </summary>
		public void PlayHaptic(Handedness hand, int force, float time) {
			if (inputManager.ViveLeftDeviceIndex != -1 || inputManager.ViveRightDeviceIndex != -1) {
				PlayViveHaptic(hand, force, time);
			}
			else {
				PlayOculusHaptic(hand, force, time);
			}
		}

		/// <summary>
		/// This uses a different method and force is clamped between 0-1
		/// </summary>
		/// <param name="leftForce">0-1, or 0-100 when above 1</param>
		/// <param name="rightForce">0-1, or 0-100 when above 1</param>
		/// <param name="time">0 = one short pulse</param>
		public void PlayGamepadHaptic(XInputDotNetPure.PlayerIndex gamepadIndex, float leftForce, float rightForce, float time, bool directFeed) {
			// When the pad at this index is not connected nothing happens, and a running pulse is
			// not stopped either.
			var state = XInputDotNetPure.GamePad.GetState(gamepadIndex);
			if (state.IsConnected) {
				// A value above 1 is read as a percentage on 0–100 and anything else is clamped to
				// 0–1, so exactly 1 means full strength while 1.5 counts as a percentage.
				leftForce = leftForce > 1 ? leftForce.RemapRangeClamped(0, 100, 0, 1) : Mathf.Clamp01(leftForce);
				rightForce = rightForce > 1 ? rightForce.RemapRangeClamped(0, 100, 0, 1) : Mathf.Clamp01(rightForce);
				// A direct feed leaves the motors on until changed and does not touch the tracked
				// coroutine, so a timed pulse that is still running will later set them back to
				// zero.
				if(directFeed) {
					XInputDotNetPure.GamePad.SetVibration(gamepadIndex, leftForce, rightForce);
				}
				else {
					// The setter first stops the previous timed pulse, so its delayed reset cannot
					// cut this one short.
					IE_GamepadHapticCoroutine = GamepadHaptic(gamepadIndex, leftForce, rightForce, time);
					StartCoroutine(IE_GamepadHapticCoroutine);
				}
			}
		}

        public void StopAllHaptics()
        {
			// Stopping a gamepad pulse mid-wait would skip its reset and leave the pad vibrating,
			// so the pad is zeroed afterwards. The properties are also cleared so later stops
			// don't act on dead enumerators.
			StopAllCoroutines();

			IE_LeftHapticCoroutine = null;
			IE_RightHapticCoroutine = null;
			IE_GamepadHapticCoroutine = null;

			StopGamepadHaptics();
		}

		public void StopAllLeftHaptics() {
			if (IE_LeftHapticCoroutine != null) {
				StopCoroutine(IE_LeftHapticCoroutine);
				IE_LeftHapticCoroutine = null;
			}
		}

		public void StopAllRightHaptics() {
			if (IE_RightHapticCoroutine != null) {
				StopCoroutine(IE_RightHapticCoroutine);
				IE_RightHapticCoroutine = null;
			}
		}

		public void StopGamepadHaptics() {
			// Zeroes only the pad at the input manager's index, which need not be the index passed
			// to PlayGamepadHaptic.
			XInputDotNetPure.GamePad.SetVibration(inputManager.GamepadIndex, 0, 0);
		}
		#endregion

		#region Vive (SteamVR)
		private void PlayViveHaptic(Handedness hand, int force, float time) {
			// Maps 1–100 onto the 1–3999 range handed to TriggerHapticPulse, and the result is
			// cast to ushort below.
			force = force.RemapRangeClamped(1, 100, 1, 3999);//SteamVR API
			viveLeft = viveLeft == -1 ? inputManager.ViveLeftDeviceIndex : viveLeft;
			viveRight = viveRight == -1 ? inputManager.ViveRightDeviceIndex : viveRight;

			// A time of exactly zero sends one pulse, and any other time, negative included, goes
			// to the frame loop.
			if (time == 0) {
				switch (hand) {
					// Any other Handedness value plays nothing.
					default:
						return;

					case Handedness.Left:
						// Stops a running long pulse on this hand so that the single pulse is not
						// followed by more.
						StopAllLeftHaptics();
						if (viveLeft != -1) {
							SteamVR_Controller.Input(viveLeft).TriggerHapticPulse((ushort)force, Valve.VR.EVRButtonId.k_EButton_Axis0);
						}
						break;

					case Handedness.Right:
						StopAllRightHaptics();
						if (viveRight != -1) {
							SteamVR_Controller.Input(viveRight).TriggerHapticPulse((ushort)force, Valve.VR.EVRButtonId.k_EButton_Axis0);
						}
						break;

					case Handedness.Both:
						StopAllLeftHaptics();
						if (viveLeft != -1) {
							SteamVR_Controller.Input(viveLeft).TriggerHapticPulse((ushort)force, Valve.VR.EVRButtonId.k_EButton_Axis0);
						}
						StopAllRightHaptics();
						if (viveRight != -1) {
							SteamVR_Controller.Input(viveRight).TriggerHapticPulse((ushort)force, Valve.VR.EVRButtonId.k_EButton_Axis0);
						}
						break;
				}
			}
			else{
				switch (hand) {
					default:
						return;

					case Handedness.Left:
						IE_LeftHapticCoroutine = PlayViveLeftHaptic_Long(force, time);
						StartCoroutine(IE_LeftHapticCoroutine);
						break;

					case Handedness.Right:
						IE_RightHapticCoroutine = PlayViveRightHaptic_Long(force, time);
						StartCoroutine(IE_RightHapticCoroutine);
						break;

					case Handedness.Both:
						IE_LeftHapticCoroutine = PlayViveLeftHaptic_Long(force, time);
						StartCoroutine(IE_LeftHapticCoroutine);

						IE_RightHapticCoroutine = PlayViveRightHaptic_Long(force, time);
						StartCoroutine(IE_RightHapticCoroutine);
						break;
				}
			}
		}

		/// <summary>
		/// Calls TriggerHapticPulse every frame, because each call is one short pulse. t is
		/// advanced before the pulse, so with time 0.1 and 0.02 s frames it pulses about six times,
		/// and a negative time pulses none.
		/// </summary>
		IEnumerator PlayViveLeftHaptic_Long(int force, float time) {
			viveLeft = viveLeft == -1 ? inputManager.ViveLeftDeviceIndex : viveLeft;
			float t = 0;
			while (t <= time) {
				t += Time.deltaTime;
				if (viveLeft != -1) {
					SteamVR_Controller.Input(viveLeft).TriggerHapticPulse((ushort)force, Valve.VR.EVRButtonId.k_EButton_Axis0);
				}
				yield return null;
			}
		}

		/// <summary>
		/// Mirror of the left loop, driving the right device index.
		/// </summary>
		IEnumerator PlayViveRightHaptic_Long(int force, float time) {
			viveRight = viveRight == -1 ? inputManager.ViveRightDeviceIndex : viveRight;
			float t = 0;
			while (t <= time) {
				t += Time.deltaTime;
				if (viveRight != -1) {
					SteamVR_Controller.Input(viveRight).TriggerHapticPulse((ushort)force, Valve.VR.EVRButtonId.k_EButton_Axis0);
				}
				yield return null;
			}
		}
		#endregion

		#region Oculus
		private void PlayOculusHaptic(Handedness hand, int force, float time) {
			// Maps force 1–100 onto the 0–1 amplitude that OVRInput takes.
			float f = ((float)force).RemapRangeClamped(1f, 100f, 0f, 1f);//Oculus API

			// Short requests, zero included, all last the fixed 0.05 s whatever time was passed.
			if (time <= oculusShortHapticDuration) {               
				switch (hand) {
					default:
						return;

					case Handedness.Left:
						// Stopping first supersedes any running vibration on this hand, and the
						// new coroutine then sets the amplitude itself.
						StopAllLeftHaptics();
						IE_LeftHapticCoroutine = PlayOculusLeftHaptic(f, oculusShortHapticDuration);
						StartCoroutine(IE_LeftHapticCoroutine);                        
						break;

					case Handedness.Right:
						StopAllRightHaptics();
						IE_RightHapticCoroutine = PlayOculusRightHaptic(f, oculusShortHapticDuration);
						StartCoroutine(IE_RightHapticCoroutine);                        
						break;

					case Handedness.Both:
						StopAllLeftHaptics();
						IE_LeftHapticCoroutine = PlayOculusLeftHaptic(f, oculusShortHapticDuration);
						StartCoroutine(IE_LeftHapticCoroutine);

						StopAllRightHaptics();
						IE_RightHapticCoroutine = PlayOculusRightHaptic(f, oculusShortHapticDuration);
						StartCoroutine(IE_RightHapticCoroutine);
						break;
				}
			}
			else {
				switch (hand) {
					default:
						return;

					case Handedness.Left:
						StopAllLeftHaptics();
						IE_LeftHapticCoroutine = PlayOculusLeftHaptic_Long(f, time);
						StartCoroutine(IE_LeftHapticCoroutine); 
						break;

					case Handedness.Right:
						StopAllRightHaptics();
						IE_RightHapticCoroutine = PlayOculusRightHaptic_Long(f, time);
						StartCoroutine(IE_RightHapticCoroutine);
						break;

					case Handedness.Both:
						StopAllLeftHaptics();
						IE_LeftHapticCoroutine = PlayOculusLeftHaptic_Long(f, time);
						StartCoroutine(IE_LeftHapticCoroutine);

						StopAllRightHaptics();
						IE_RightHapticCoroutine = PlayOculusRightHaptic_Long(f, time);
						StartCoroutine(IE_RightHapticCoroutine);
						break;
				}
			}
		}

		/// <summary>
		/// Sets the amplitude once, waits, then turns the left controller off. The connection is
		/// checked at both ends, so a controller lost during the wait is skipped.
		/// </summary>
		IEnumerator PlayOculusLeftHaptic(float force, float time) {
			if (OVRInput.IsControllerConnected(OVRInput.Controller.LTouch)) {
				OVRInput.SetControllerVibration(oculusHapticFrequency, force, OVRInput.Controller.LTouch);
			}

			yield return new WaitForSeconds(time);

			if(OVRInput.IsControllerConnected(OVRInput.Controller.LTouch)) {
				OVRInput.SetControllerVibration(0, 0, OVRInput.Controller.LTouch);
			}
		}

		IEnumerator PlayOculusRightHaptic(float force, float time) {
			if (OVRInput.IsControllerConnected(OVRInput.Controller.RTouch)) {
				OVRInput.SetControllerVibration(oculusHapticFrequency, force, OVRInput.Controller.RTouch);
			}

			yield return new WaitForSeconds(time);

			if (OVRInput.IsControllerConnected(OVRInput.Controller.RTouch)) {
				OVRInput.SetControllerVibration(0, 0, OVRInput.Controller.RTouch);
			}
		}

		/// <summary>
		/// Re-sends the vibration every frame until t exceeds time and then switches it off. A stop
		/// before the end skips that final reset.
		/// </summary>
		IEnumerator PlayOculusLeftHaptic_Long(float force, float time) {
			float t = 0;
			while (t <= time) {
				t += Time.deltaTime;
				if (OVRInput.IsControllerConnected(OVRInput.Controller.LTouch)) {
					OVRInput.SetControllerVibration(oculusHapticFrequency, force, OVRInput.Controller.LTouch);
				}
				yield return null;
			}

			if (OVRInput.IsControllerConnected(OVRInput.Controller.LTouch)) {
				OVRInput.SetControllerVibration(0, 0, OVRInput.Controller.LTouch);
			}
		}

		/// <summary>
		/// Right-hand copy of the loop above.
		/// </summary>
		IEnumerator PlayOculusRightHaptic_Long(float force, float time) {
			float t = 0;
			while (t <= time) {
				t += Time.deltaTime;
				if (OVRInput.IsControllerConnected(OVRInput.Controller.RTouch)) {
					OVRInput.SetControllerVibration(oculusHapticFrequency, force, OVRInput.Controller.RTouch);
				}
				yield return null;
			}

			if (OVRInput.IsControllerConnected(OVRInput.Controller.RTouch)) {
				OVRInput.SetControllerVibration(0, 0, OVRInput.Controller.RTouch);
			}
		}
		#endregion

		#region Gamepad
		/// <summary>
		/// Timed gamepad pulse behind the non-direct path of PlayGamepadHaptic, which ends with
		/// both motors at zero unless it is stopped first.
		/// </summary>
		IEnumerator GamepadHaptic(XInputDotNetPure.PlayerIndex gamepadIndex, float leftForce, float rightForce, float time) {
			if(time == 0.0f) {
				// For a pulse only the stronger force is kept, so 0.3 and 0.8 give 0.8 on the
				// right motor with the left motor off.
				rightForce = Mathf.Max(leftForce, rightForce); // use the bigger value only
				XInputDotNetPure.GamePad.SetVibration(gamepadIndex, 0, rightForce);
				// Ten fixed timesteps, which is 0.2 s at Unity's default 0.02 s step.
				yield return new WaitForSeconds(Time.fixedDeltaTime * 10.0f);
				XInputDotNetPure.GamePad.SetVibration(gamepadIndex, 0, 0);
			}
			else {
				XInputDotNetPure.GamePad.SetVibration(gamepadIndex, leftForce, rightForce);
				yield return new WaitForSeconds(time);
				XInputDotNetPure.GamePad.SetVibration(gamepadIndex, 0, 0);
			}			
		}
		#endregion

		#region Helper Methods
		#endregion

		#region Update
		void Update() {
		}
		#endregion
	}
}
