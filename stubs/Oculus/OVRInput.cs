// Stand-in for the Oculus SDK's OVRInput: the real SDK and its devices cannot run here. A device
// whose state the host sets (connected controllers, the active one, buttons, touches, the touchpad
// axis, local poses). Update takes one snapshot a frame however many scripts call it, so GetDown and
// GetUp report one edge per press. Vibration and recentering are recorded for the host to read.
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
    [System.Flags]
    public enum Controller
    {
        None = 0,
        LTouch = 1 << 0,
        RTouch = 1 << 1,
        Touch = LTouch | RTouch,
        Remote = 1 << 2,
        Gamepad = 1 << 4,
        Touchpad = 1 << 27,
        LTrackedRemote = 1 << 24,
        RTrackedRemote = 1 << 25,
        Active = 1 << 31,
        All = ~None
    }

    public enum Button
    {
        None,
        One,
        Two,
        Three,
        Four,
        Start,
        Back,
        PrimaryIndexTrigger,
        PrimaryHandTrigger,
        PrimaryTouchpad,
        DpadUp,
        DpadDown,
        DpadLeft,
        DpadRight
    }

    public enum Touch
    {
        None,
        One,
        Two,
        PrimaryTouchpad
    }

    public enum Axis2D
    {
        None,
        PrimaryThumbstick,
        PrimaryTouchpad
    }

    private static readonly HashSet<(Controller, object)> held = new HashSet<(Controller, object)>();
    private static HashSet<(Controller, object)> current = new HashSet<(Controller, object)>();
    private static HashSet<(Controller, object)> previous = new HashSet<(Controller, object)>();
    private static readonly Dictionary<Controller, Vector2> axes = new Dictionary<Controller, Vector2>();
    private static readonly Dictionary<Controller, (Vector3, Quaternion)> poses = new Dictionary<Controller, (Vector3, Quaternion)>();
    private static int updatedOnFrame = -1;

    /// <summary>
    /// Host side: the controllers that are connected.
    /// </summary>
    public static Controller Connected { get; set; }

    /// <summary>
    /// Host side: the controller the runtime reports as active; None lets it follow Connected.
    /// </summary>
    public static Controller ActiveController { get; set; }

    /// <summary>
    /// Host side: each vibration asked for, in order.
    /// </summary>
    public static List<(float frequency, float amplitude, Controller controller)> Vibrations { get; } = new List<(float, float, Controller)>();

    /// <summary>
    /// Host side: how many times a controller was recentered.
    /// </summary>
    public static int Recenters { get; private set; }

    /// <summary>
    /// Host side: holds or lets go of a button on a controller.
    /// </summary>
    public static void SetButton(Button button, Controller controller, bool down) => Set((controller, button), down);

    /// <summary>
    /// Host side: puts a finger on, or takes it off, a touch surface of a controller.
    /// </summary>
    public static void SetTouch(Touch touch, Controller controller, bool down) => Set((controller, touch), down);

    public static void SetAxis(Controller controller, Vector2 value) => axes[controller] = value;

    public static void SetLocalPose(Controller controller, Vector3 position, Quaternion rotation) => poses[controller] = (position, rotation);

    private static void Set((Controller, object) key, bool down)
    {
        if (down)
        {
            held.Add(key);
        }
        else
        {
            held.Remove(key);
        }
    }

    internal static void Reset()
    {
        held.Clear();
        current.Clear();
        previous.Clear();
        axes.Clear();
        poses.Clear();
        Vibrations.Clear();
        Recenters = 0;
        Connected = Controller.None;
        ActiveController = Controller.None;
        updatedOnFrame = -1;
    }

    public static void Update()
    {
        if (updatedOnFrame == Time.frameCount)
        {
            return;
        }
        updatedOnFrame = Time.frameCount;
        previous = current;
        current = new HashSet<(Controller, object)>(held);
    }

    public static void FixedUpdate() => Update();

    public static Controller GetActiveController()
    {
        if (ActiveController != Controller.None)
        {
            return ActiveController;
        }
        foreach (Controller c in new[] { Controller.RTrackedRemote, Controller.LTrackedRemote, Controller.RTouch, Controller.LTouch, Controller.Touchpad })
        {
            if ((Connected & c) != 0)
            {
                return c;
            }
        }
        return Controller.None;
    }

    public static bool IsControllerConnected(Controller controller) => (Connected & Resolve(controller)) != 0;

    private static Controller Resolve(Controller controller) => controller == Controller.Active ? GetActiveController() : controller;

    private static bool In(HashSet<(Controller, object)> state, Controller controller, object input)
    {
        Controller wanted = Resolve(controller) & Connected;
        foreach ((Controller c, object i) in state)
        {
            if ((c & wanted) != 0 && i.Equals(input))
            {
                return true;
            }
        }
        return false;
    }

    public static bool Get(Button button, Controller controller = Controller.Active) => In(current, controller, button);

    public static bool GetDown(Button button, Controller controller = Controller.Active) => In(current, controller, button) && !In(previous, controller, button);

    public static bool GetUp(Button button, Controller controller = Controller.Active) => !In(current, controller, button) && In(previous, controller, button);

    public static bool Get(Touch touch, Controller controller = Controller.Active) => In(current, controller, touch);

    public static bool GetDown(Touch touch, Controller controller = Controller.Active) => In(current, controller, touch) && !In(previous, controller, touch);

    public static bool GetUp(Touch touch, Controller controller = Controller.Active) => !In(current, controller, touch) && In(previous, controller, touch);

    public static Vector2 Get(Axis2D axis, Controller controller = Controller.Active)
    {
        return IsControllerConnected(controller) && axes.TryGetValue(Resolve(controller), out Vector2 v) ? v : Vector2.zero;
    }

    public static Vector3 GetLocalControllerPosition(Controller controller)
    {
        return poses.TryGetValue(Resolve(controller), out var pose) ? pose.Item1 : Vector3.zero;
    }

    public static Quaternion GetLocalControllerRotation(Controller controller)
    {
        return poses.TryGetValue(Resolve(controller), out var pose) ? pose.Item2 : Quaternion.identity;
    }

    public static bool RecenterController(Controller controller)
    {
        Recenters++;
        return true;
    }

    public static void SetControllerVibration(float frequency, float amplitude, Controller controller = Controller.Active)
    {
        Vibrations.Add((frequency, amplitude, Resolve(controller)));
    }
}
