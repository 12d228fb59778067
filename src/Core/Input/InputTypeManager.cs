/*
 * Turns directional-pad presses on the currently active Oculus controller into swipe events,
 * raised through the static SwipeAction event and always tagged as the Mobile controller. Update
 * refreshes OVRInput and then checks the four directions, and FixedUpdate advances OVRInput at the
 * physics rate. The swipe duration, length, timing and position fields are configured here but are
 * not read by the shown methods.
 */
using UnityEngine;

namespace Core.Input
{
	public class InputTypeManager : Singleton<InputTypeManager>
	{
		//SWIPE DETECTION
		#region Swipe Detection
		//inputs
		[SerializeField]private InputManager inputManagerRef;

		/// <summary>
		/// Maximum duration a swipe can happen in to register as a swipe.
		/// </summary>
		[Tooltip("Maximum duration a swipe can happen in to register as a swipe.")]
		public float SwipeDuration = 0.35f;
		/// <summary>
		/// Swipes must be at least this long to register as a swipe.
		/// </summary>
		[Tooltip("Swipes must be at least this long to register as a swipe.")]
		public float SwipeLength = 0.5f;
		private float tR; //time
		private float tL;

		private bool isSwipingR; //tracking swipe conditions
		private bool swipeEndingR;
		private bool isSwipingL;
		private bool swipeEndingL;

		private Vector2 swipeStartPosR; //Where each swipe started and ended
		private Vector2 swipeEndPosR;
		private Vector2 swipeStartPosL;
		private Vector2 swipeEndPosL;

		/// <summary>
		/// Delegate defining what a swipe sends
		/// </summary>
		/// <param name="swipeDir">Direction swiped.</param>
		/// <param name="controller">Controller used (Left, Right, etc.)</param>
		public delegate void SwipeEvent(Direction swipeDir, Controller controller);
		/// <summary>
		/// Event trigger when right or left control is swiped.
		/// </summary>
		public static event SwipeEvent SwipeAction = delegate (Direction a, Controller b) { };

		/// <summary>
		/// Raises a swipe event for each directional input pressed on the active controller this frame.
		/// </summary>
		private void Update()
		{
			// OVRInput.Update must run before the GetDown checks below, because GetDown compares
			// this frame's button state with the previous frame's.
			OVRInput.Update();
			//Right swipe
			if (OVRInput.GetDown(OVRInput.Button.DpadRight, OVRInput.Controller.Active))
			{
				// Each direction is tested on its own, so a diagonal press that registers two dpad
				// buttons in one frame raises two events, for example Right and then Up.
				SwipeAction(Direction.Right, Controller.Mobile);
			}
			//Left swipe
			if (OVRInput.GetDown(OVRInput.Button.DpadLeft, OVRInput.Controller.Active))
			{
				SwipeAction(Direction.Left, Controller.Mobile);
			}
			//Up swipe
			if (OVRInput.GetDown(OVRInput.Button.DpadUp, OVRInput.Controller.Active))
			{
				SwipeAction(Direction.Up, Controller.Mobile);
			}
			//Down swipe
			if (OVRInput.GetDown(OVRInput.Button.DpadDown, OVRInput.Controller.Active))
			{
				SwipeAction(Direction.Down, Controller.Mobile);
			}
		}

		/// <summary>
		/// Keeps OVRInput's fixed-rate controller state in step with physics ticks, separately from
		/// the per-frame update in Update.
		/// </summary>
		private void FixedUpdate()
		{
			OVRInput.FixedUpdate();
		}
		#endregion
	}
}
