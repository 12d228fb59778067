// The host's side of the engine stand-in (Unity itself cannot run here): the world's objects and the
// frame loop that the start program and the tests drive. One Step is one frame of 1/60 s: pending
// scene loads, Start, fixed steps with the physics overlap pass, Update, coroutines, LateUpdate and
// pending destroys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Loop
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Object> toDestroy = new List<Object>();

        /// <summary>
        /// While true, new objects wait to be awoken until the scene that builds them is complete.
        /// </summary>
        internal static bool Deferring { get; set; }

        internal static SceneManagement.Scene SceneForNewObjects => SceneManagement.SceneManager.SceneForNewObjects;

        /// <summary>
        /// Exceptions and errors logged by scripts since the last Reset.
        /// </summary>
        public static List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Runs one frame.
        /// </summary>
        public static void Step()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            SceneManagement.SceneManager.LoadPending();
            StartNew();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                Physics.OverlapPass();
                Time.deltaTime = FrameTime;
            }
            Send("Update");
            foreach (MonoBehaviour b in Behaviours().OfType<MonoBehaviour>())
            {
                if (b && b.gameObject.activeInHierarchy)
                {
                    b.RunCoroutines();
                }
            }
            Send("LateUpdate");
            foreach (Object o in toDestroy.ToList())
            {
                DestroyNow(o);
            }
            toDestroy.Clear();
        }

        /// <summary>
        /// Runs frames for the given number of seconds.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Destroys every object and empties the clock, as if the program had just started.
        /// </summary>
        public static void Reset()
        {
            // The old world is torn down as on quitting, so its scripts let go of static events and
            // its objects count as destroyed.
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            Objects.Clear();
            toDestroy.Clear();
            Errors.Clear();
            Deferring = false;
            Time.frameCount = 0;
            Time.time = Time.fixedTime = 0f;
            Time.deltaTime = FrameTime;
            SceneManagement.SceneManager.Reset();
            Physics.Reset();
            RenderSettings.skybox = null;
            XR.InputTracking.Reset();
            XR.XRSettings.eyeTextureResolutionScale = 1f;
            AudioSource.Played.Clear();
            Video.VideoPlayer.Played.Clear();
            OVRInput.Reset();
            OVRManager.Reset();
            OVRPlugin.Headset = OVRPlugin.SystemHeadset.None;
            SteamVR_Controller.Pulses.Clear();
            XInputDotNetPure.GamePad.Reset();
        }

        private static IEnumerable<Behaviour> Behaviours()
        {
            return Objects.ToList().SelectMany(go => go.components.ToList()).OfType<Behaviour>();
        }

        private static void StartNew()
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
        }

        private static void Send(string message)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b && b.started && b.isActiveAndEnabled)
                {
                    b.Send(message);
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj)
            {
                toDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    go.ForEachInTree(g => true, c => c.Sleep());
                }
                foreach (Transform t in go.transform.GetComponentsInChildren<Transform>(true))
                {
                    foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().Where(b => b.awoken))
                    {
                        b.Send("OnDestroy");
                    }
                    foreach (Component c in t.gameObject.components)
                    {
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                    Objects.Remove(t.gameObject);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    c.Sleep();
                }
                if (c is Behaviour b && b.awoken)
                {
                    b.Send("OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Builds objects with their Awake and OnEnable held back until the build is done, the way a
        /// scene's objects all exist, with their fields set, before any of them wakes.
        /// </summary>
        internal static void Build(Action build)
        {
            bool outer = Deferring;
            Deferring = true;
            try
            {
                build();
            }
            finally
            {
                Deferring = outer;
            }
            if (!outer)
            {
                GameObject.WakeAll(Objects.Where(go => !go.awake).ToList());
            }
        }
    }
}
