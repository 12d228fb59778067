// The tour's scenes, laid out in code the way the editor would have saved them: MainScene (intro,
// map, teleport areas, 360 videos and interactables) and SequimScene (map, welcome panels, photo
// viewer). Both stand on the core rig (managers, player, hands, teleport, reticle, restart bar,
// controls window). The rig's root holds the SceneChanger, which keeps that object across loads, so
// a scene builds the rig only when none came over from the scene before. Art is blank: materials,
// meshes, sprites and clips are named placeholders.
using System.Collections.Generic;
using Core;
using Core.Input;
using Core.RapidPrototype;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.XR;

namespace Tour
{
    /// <summary>
    /// Builds each scene's objects in code. Register hands the two build methods to SceneManager
    /// under their scene names. Each build method sets the skybox, calls EnsureCore, then adds the
    /// ground, teleport areas, map and intro, and that scene's own content. BuildCore makes the rig
    /// of managers, player, hands and windows once, and later builds skip it when a SceneChanger is
    /// already found. Component fields that are not assigned directly are filled through Field.Set
    /// by name, so a field renamed in a component only fails, with an ArgumentException, when the
    /// scene is built. Small helpers (Child, Box, Blank, Mat, Clip) make most of the objects,
    /// materials and clips.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Layer 2 is Unity's Ignore Raycast: the hands and markers are on it, so gaze, pointers and
        /// the arc pass through them.
        /// </summary>
        private const int IgnoreRaycast = 2;

        /// <summary>
        /// Session's constructor calls this before it loads MainScene. These names are the same
        /// strings used by that LoadScene call, the map pins' SceneNameToLoad and the rig's
        /// SceneToLoadOnPlay, so renaming one means renaming all of them.
        /// </summary>
        public static void Register()
        {
            SceneManager.Register("MainScene", BuildMainScene);
            SceneManager.Register("SequimScene", BuildSequimScene);
        }

        #region Scenes
        private static void BuildMainScene()
        {
            // The sky is set on every build, so loading a scene replaces the previous scene's
            // skybox. Its material name is what Status prints as sky.
            RenderSettings.skybox = Mat("Sky_Harbor");
            // This must come before BuildIntro, which looks up the rig's SoundManager by type. If
            // the rig did not exist yet, the intro would be given null.
            EnsureCore();

            GameObject environment = new GameObject("Environment");
            Box("Ground", environment.transform, new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
            // Two hotspots, A at x -3 and B at x 3, stand 3 ahead of the start, with one zone 4
            // behind it.
            BuildTeleportAreas(environment.transform, new[] { new Vector3(-3, 0, 3), new Vector3(3, 0, 3) }, new Vector3(0, 0, -4));

            MapControl map = BuildMap("MainScene");
            BuildIntro(map, false);

            // The environment and the map are passed as the objects to hide while media loads, so
            // the ground, teleport areas and map can be hidden together.
            VideoManager videoManager = BuildVideoManager(environment, map.gameObject);
            // Both spheres sit at head height 2.5 ahead of the start. Only the forest one, with
            // lines set to true, gets a line to a label above it.
            VideoSphere(environment.transform, "VideoSphere_Harbor", "harbor", new Vector3(-1.2f, 1.6f, 2.5f), false);
            VideoSphere(environment.transform, "VideoSphere_Forest", "forest", new Vector3(1.2f, 1.6f, 2.5f), true);

            BuildInteractables(environment.transform);
        }

        private static void BuildSequimScene()
        {
            RenderSettings.skybox = Mat("Sky_Sequim");
            EnsureCore();

            GameObject environment = new GameObject("Environment");
            Box("Ground", environment.transform, new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60));
            // Here hotspot A is at x 2 and B at x -2, the reverse of MainScene, and the zone is 7
            // ahead instead of behind.
            BuildTeleportAreas(environment.transform, new[] { new Vector3(2, 0, 3), new Vector3(-2, 0, 3) }, new Vector3(0, 0, 7));

            MapControl map = BuildMap("SequimScene");
            // Unlike MainScene, which passes false, this scene's intro has skipIntro set.
            BuildIntro(map, true);

            // Welcome panels, each press shows the next.
            GameObject panels = new GameObject("WelcomePanels");
            panels.transform.position = new Vector3(0, 1.8f, 2.5f);
            var introController = panels.AddComponent<IntroController>();
            // The panels are handed over in display order, first WelcomePanel1 and then
            // WelcomePanel2.
            introController.introPanels = new[] { Child("WelcomePanel1", panels.transform), Child("WelcomePanel2", panels.transform) };

            // Photo viewer: the frame plays its 360 photo on the skybox in place of the environment.
            GameObject viewer = new GameObject("PhotoViewer");
            var photoManager = viewer.AddComponent<PhotoManager>();
            // The environment goes in as menuEnv, the object the photo viewer sets aside while its
            // photo is on the skybox.
            photoManager.menuEnv = environment;
            photoManager.videoPlayer = viewer.AddComponent<VideoPlayer>();
            photoManager.photoViewer = Child("PhotoViewerPanel", viewer.transform);
            photoManager.photoSphere = Child("PhotoSphere", viewer.transform);
            photoManager.videoSkybox = Mat("PhotoSkybox");
            photoManager.audioSource = viewer.AddComponent<AudioSource>();
            // Turned off so the viewer's audio does not start by itself when the scene loads.
            photoManager.audioSource.playOnAwake = false;
            // Child creates objects active, so the panel has to be switched off here to start
            // hidden. Status lists PhotoViewerPanel only once something turns it on.
            photoManager.photoViewer.SetActive(false);

            GameObject frame = Box("PhotoFrame", environment.transform, new Vector3(1.2f, 1.6f, 2.5f), new Vector3(0.5f, 0.4f, 0.05f));
            // The lambda captures this scene's photoManager, so each selection of the frame asks
            // it to load the same file.
            PointAtInteractable(frame).BeginInteractionEvent.AddListener(() => photoManager.LoadVideo("sequim_bay.mp4"));
        }
        #endregion

        #region Core rig
        /// <summary>
        /// The check relies on FindObjectOfType, which skips inactive objects. If the Core object
        /// were inactive when a scene is built, a second rig would be made.
        /// </summary>
        private static void EnsureCore()
        {
            if (Object.FindObjectOfType<SceneChanger>() == null)
            {
                BuildCore();
            }
        }

        /// <summary>
        /// Every manager sits on one Core object, with the player, reticle, hands, teleport
        /// manager, controls window, markers and echo pool as its children.
        /// </summary>
        private static void BuildCore()
        {
            GameObject core = new GameObject("Core");

            // PlatformManager comes first, so its flags are set before the other scripts read them.
            var platform = core.AddComponent<PlatformManager>();
            Field.Set(platform, "setRefreshTo72hz", true);
            Field.Set(platform, "FFRLevel", OVRManager.FixedFoveatedRenderingLevel.High);
            var application = core.AddComponent<ApplicationManager>();
            // The platform and application managers are linked both ways, here and a few lines
            // below, before the InputManager is added.
            platform.ApplicationManager = application;

            var input = core.AddComponent<InputManager>();
            Field.Set(input, "defaultInteractionButton", Buttons.Trigger);
            Field.Set(input, "defaultInteractionHand", Handedness.Both);
            Field.Set(input, "defaultGamepadInteractionButton", GamepadButtons.A);
            Field.Set(input, "AllowGamepadInputs", true);
            // For example, ~(1 << 2) sets every layer bit except bit 2, so interaction checks
            // against this mask skip the hands and markers.
            input.InteractionLayerMask = ~(1 << IgnoreRaycast);
            application.PlatformManager = platform;
            application.InputManager = input;
            // This is the scene the application manager is told to start with, the same one
            // Session loads first.
            application.SceneToLoadOnPlay = "MainScene";
            // InputTypeManager gets its InputManager through a field set by name rather than by
            // lookup.
            Field.Set(core.AddComponent<InputTypeManager>(), "inputManagerRef", input);

            var rpcManager = core.AddComponent<RPCManager>();
            rpcManager.PlaySelectSFX = true;
            // The second argument is the clip's length. The names given here are what Status lists
            // under sounds when a source plays one of these clips.
            rpcManager.SelectSFX = Clip("Select", 0.3f);
            rpcManager.PlayUnSelectSFX = true;
            rpcManager.UnSelectSFX = Clip("Unselect", 0.3f);
            rpcManager.HighlightSFX = Clip("Highlight", 0.2f);
            rpcManager.UnHighlightSFX = Clip("Unhighlight", 0.2f);
            core.AddComponent<RPCUpdateManager>();
            core.AddComponent<HandHaptics>();

            var sound = core.AddComponent<SoundManager>();
            sound.TextWindowClickSFX = Clip("Click", 0.2f);
            sound.WindowOpenSFX = Clip("WindowOpen", 0.5f);
            sound.WindowCloseSFX = Clip("WindowClose", 0.5f);

            var sceneChanger = core.AddComponent<SceneChanger>();
            // Pins use these colours: white when idle and green for the active one.
            sceneChanger.DefaultPinColor = Color.white;
            sceneChanger.ActivePinColor = Color.green;
            Field.Set(sceneChanger, "platformManager", platform);

            core.AddComponent<BackButton>();

            // The player has to exist before the restart bar and controls window, because both are
            // placed under its camera through Camera(player).
            Player player = BuildPlayer(core.transform);

            var restart = core.AddComponent<RestartDemo>();
            // The bar sits 0.2 below and 1 in front of the camera, so it moves with the head.
            GameObject bar = Child("RestartBar", Camera(player).transform, new Vector3(0, -0.2f, 1f));
            Field.Set(restart, "restartParent", bar);
            // The fill's transform is the scaler. Status reads its x scale as restart progress,
            // for example restart=0.50 when it is half grown.
            Field.Set(restart, "restartScaler", Child("RestartFill", bar.transform).transform);
            Field.Set(restart, "restartButton01", Buttons.Trigger);
            // The restart uses two buttons: the trigger and the touchpad.
            Field.Set(restart, "restartButton02", Buttons.Touchpad);
            restart.SkipIntrosOnHardRestart = true;

            BuildReticle(core.transform);
            // The hands are parented to the player, not to Core, so they move with the rig.
            // Session's remote positions are given relative to this parent.
            BuildHands(player.transform);
            BuildTeleportManager(core.transform);
            BuildControlsWindow(core.transform, player);

            // A pool of echo markers that scripts can take from.
            GameObject template = Child("EchoMarker", core.transform);
            // Unity only accepts a tag defined in the project's tag list, so "Echo" has to exist
            // there.
            template.tag = "Echo";
            // The template is kept inactive so it stays out of the scene and out of
            // FindObjectOfType results. The pool makes three copies of it.
            template.SetActive(false);
            var pooler = core.AddComponent<ObjectPooler>();
            pooler.ItemsToPool = new List<ObjectPoolItem> { new ObjectPoolItem { ObjectToPool = template, AmountToPool = 3 } };
        }

        /// <summary>
        /// The hierarchy is Player, then CameraParent, then Main Camera, with the fade canvas, SFX
        /// source and grab anchor under the camera.
        /// </summary>
        private static Player BuildPlayer(Transform core)
        {
            GameObject rig = Child("Player", core);
            var player = rig.AddComponent<Player>();
            GameObject cameraParent = Child("CameraParent", rig.transform);
            GameObject cameraObject = Child("Main Camera", cameraParent.transform);
            // The MainCamera tag is what lets Camera.main find this camera, which Session's look
            // action turns.
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();

            GameObject fadeCanvas = Child("FadeCanvas", cameraObject.transform);
            fadeCanvas.AddComponent<Canvas>();
            player.FadeImage = Child("FadeImage", fadeCanvas.transform).AddComponent<Image>();
            // The fade starts fully transparent. Status prints this alpha as fade.
            player.FadeImage.color = Color.clear;

            player.SFXAudioSource = Child("SFX", cameraObject.transform).AddComponent<AudioSource>();
            player.SFXAudioSource.playOnAwake = false;
            // The anchor sits 0.3 below and 0.5 in front of the camera.
            player.DesktopGrabAnchor = Child("DesktopGrabAnchor", cameraObject.transform, new Vector3(0, -0.3f, 0.5f)).transform;
            return player;
        }

        private static void BuildReticle(Transform core)
        {
            GameObject reticleObject = Child("Reticle", core);
            var reticle = reticleObject.AddComponent<Reticle>();
            GameObject canvas = Child("ReticleCanvas", reticleObject.transform);
            reticle.ReticleCanvas = canvas.AddComponent<Canvas>();
            GameObject image = Child("ReticleImage", canvas.transform);
            reticle.ReticleImage = image.AddComponent<Image>();
            reticle.ReticleRectTransform = image.AddComponent<RectTransform>();
            reticle.defaultSprite = Named(new Sprite(), "ReticleDot");
            reticle.highlightSprite = Named(new Sprite(), "ReticleRing");
            // The reticle starts on the dot. Status marks it with * when the image shows
            // highlightSprite instead.
            reticle.ReticleImage.sprite = reticle.defaultSprite;
        }

        private static void BuildHands(Transform player)
        {
            GameObject handsObject = Child("HandManager", player);
            var hands = handsObject.AddComponent<HandManager>();
            hands.HideHandsOnHold = true;
            hands.OculusGoControllerMesh = Named(new Mesh(), "GoController");
            hands.OculusGoControllerMaterials.Add(Mat("GoControllerMat"));
            hands.GearVRControllerMesh = Named(new Mesh(), "GearVRController");
            hands.GearVRControllerMaterials.Add(Mat("GearVRControllerMat"));
            hands.TetheredPointerMaterial = Mat("TetheredPointer");
            hands.MobilePointerMaterial = Mat("MobilePointer");
            // Each hand is bound to its XR node through the controller's private hand field.
            hands.LeftHand = Hand("LeftHand", handsObject.transform, XRNode.LeftHand);
            hands.RightHand = Hand("RightHand", handsObject.transform, XRNode.RightHand);
        }

        private static VRController Hand(string name, Transform parent, XRNode node)
        {
            GameObject handObject = Child(name, parent);
            var controller = handObject.AddComponent<VRController>();
            Field.Set(controller, "hand", node);

            GameObject mesh = Child(name + "Mesh", handObject.transform);
            // Only the mesh child is on layer 2. The hand's root and pointer keep the default
            // layer.
            mesh.layer = IgnoreRaycast;
            mesh.AddComponent<MeshFilter>();
            Blank(mesh);
            mesh.AddComponent<Outline>();
            // A 0.1 trigger box around the mesh lets the hand register touches without colliding
            // physically.
            var trigger = mesh.AddComponent<BoxCollider>();
            trigger.size = Vector3.one * 0.1f;
            trigger.isTrigger = true;
            mesh.AddComponent<VRControllerHighlight>().HighlightMaterial = Mat("HandHighlight");
            controller.ControllerMeshTransform = mesh.transform;

            // The pointer is the only LineRenderer under a hand, so Status's AddHand finds it with
            // GetComponentInChildren and reports pointer while it is enabled. Its two positions
            // are the line's start and end.
            var pointer = Child(name + "Pointer", handObject.transform).AddComponent<LineRenderer>();
            pointer.positionCount = 2;
            return controller;
        }

        private static void BuildTeleportManager(Transform core)
        {
            GameObject managerObject = Child("TeleportManager", core);
            var teleport = managerObject.AddComponent<TeleportManager>();
            GameObject arc = Child("TeleportArc", managerObject.transform);
            // The LineRenderer is added before TeleportArc, so it is already on the object when
            // the arc component arrives.
            arc.AddComponent<LineRenderer>();
            Field.Set(teleport, "teleportArc", arc.AddComponent<TeleportArc>());
            Field.Set(teleport, "TeleportHandedness", Handedness.Both);
            Field.Set(teleport, "MobileTeleportButton", Buttons.Touchpad);
            teleport.ArcValidColor = Color.green;
            teleport.ArcInvalidColor = Color.red;
            // Each zone and hotspot state, for both the standard and the mobile look, gets its own
            // half-transparent material named after that state.
            teleport.ZoneVisibleMaterial = Tinted("ZoneVisible");
            teleport.ZoneMobileVisibleMaterial = Tinted("ZoneMobileVisible");
            teleport.ZoneHighlightedMaterial = Tinted("ZoneHighlighted");
            teleport.ZoneMobileHighlightedMaterial = Tinted("ZoneMobileHighlighted");
            teleport.HotspotVisibleMaterial = Tinted("HotspotVisible");
            teleport.HotspotMobileVisibleMaterial = Tinted("HotspotMobileVisible");
            teleport.HotspotHighlightedMaterial = Tinted("HotspotHighlighted");
            teleport.HotspotMobileHighlightedMaterial = Tinted("HotspotMobileHighlighted");
            teleport.HotspotInvalidMaterial = Tinted("HotspotInvalid");
            teleport.HotspotMobileInvalidMaterial = Tinted("HotspotMobileInvalid");
            // Both markers go under Core, not under the teleport manager.
            teleport.DestinationMarker = Marker("DestinationMarker", core);
            teleport.InvalidMarker = Marker("InvalidMarker", core);
        }

        private static Transform Marker(string name, Transform parent)
        {
            GameObject marker = Child(name, parent);
            marker.layer = IgnoreRaycast;
            Blank(marker);
            // Markers start inactive. Status finds objects with GameObject.Find, so a marker only
            // appears in shown while it is switched on.
            marker.SetActive(false);
            return marker.transform;
        }

        private static void BuildControlsWindow(Transform core, Player player)
        {
            var controls = Child("ControlsManager", core).AddComponent<ControlsManager>();
            // The window sits 1.5 in front of the camera. Its three images are listed in the order
            // select, teleport, restart.
            GameObject window = Child("ControlsWindow", Camera(player).transform, new Vector3(0, 0, 1.5f));
            window.AddComponent<UIScaler>();
            Field.Set(controls, "textWindow", window);
            Field.Set(controls, "controlsImages", new List<GameObject>
            {
                Child("ControlsImage_Select", window.transform),
                Child("ControlsImage_Teleport", window.transform),
                Child("ControlsImage_Restart", window.transform)
            });
        }
        #endregion

        #region Scene parts
        private static void BuildTeleportAreas(Transform parent, Vector3[] hotspots, Vector3 zone)
        {
            for (int i = 0; i < hotspots.Length; i++)
            {
                // Hotspot names come from 'A' plus the index, giving Hotspot_A and Hotspot_B,
                // which are the names Status watches. A 27th hotspot would go past 'Z'.
                GameObject hotspot = Box("Hotspot_" + (char)('A' + i), parent, hotspots[i], new Vector3(0.8f, 2f, 0.8f));
                // Box centres the collider on the pivot. Moving the centre up 1 makes the 2-tall
                // box stand on the ground instead of sinking halfway into it.
                hotspot.GetComponent<BoxCollider>().center = new Vector3(0, 1f, 0);
                hotspot.GetComponent<BoxCollider>().size = new Vector3(0.8f, 2f, 0.8f);
                // Box leaves the scale at one, so the collider's size alone sets the hotspot's
                // volume.
                hotspot.transform.localScale = Vector3.one;
                hotspot.AddComponent<TeleportHotspot>();
            }
            GameObject zoneObject = Box("Zone", parent, zone, Vector3.one);
            // The zone's collider is a 4 by 4 pad 0.1 thick, centred 0.05 up so its underside
            // rests at the zone's height.
            zoneObject.GetComponent<BoxCollider>().center = new Vector3(0, 0.05f, 0);
            zoneObject.GetComponent<BoxCollider>().size = new Vector3(4f, 0.1f, 4f);
            zoneObject.AddComponent<TeleportZone>();
        }

        /// <summary>
        /// The map and its pins; the pin of the scene being built is the active one.
        /// </summary>
        private static MapControl BuildMap(string sceneName)
        {
            GameObject mapObject = new GameObject("Map");
            var map = mapObject.AddComponent<MapControl>();
            // The map is set to follow the player. Its visible part is the MapModel child, whose
            // scale Status reports when it differs from 1.
            map.FollowPlayer = true;
            GameObject model = Child("MapModel", mapObject.transform);
            Field.Set(map, "mapTransform", model.transform);

            // The four pins are spaced 0.3 apart, from x -0.45 to 0.45: scene pins first, then
            // restart and info.
            Pin(model.transform, "Pin_MainScene", -0.45f).SceneNameToLoad = "MainScene";
            Pin(model.transform, "Pin_SequimScene", -0.15f).SceneNameToLoad = "SequimScene";
            Pin(model.transform, "Pin_Restart", 0.15f).IsRestartButton = true;
            Pin(model.transform, "Pin_Info", 0.45f).IsInformationButton = true;
            return map;
        }

        private static SceneChangeButton Pin(Transform map, string name, float x)
        {
            // Box sets a world position. The map and its model are at the origin while pins are
            // made, so these values also end up as offsets from the model.
            GameObject pin = Box(name, map, new Vector3(x, 1.0f, 0.8f), Vector3.one * 0.12f);
            var button = pin.AddComponent<SceneChangeButton>();
            // Selecting a pin calls the button's click handler, which holds the pin's scene name
            // or its restart or info flag.
            PointAtInteractable(pin).BeginInteractionEvent.AddListener(button.ButtonClickedOn);
            return button;
        }

        private static void BuildIntro(MapControl map, bool skip)
        {
            GameObject logoObject = new GameObject("LogoControl");
            var logo = logoObject.AddComponent<LogoControl>();
            // The logo floats 1.6 up and 3 ahead. Its material comes from Blank, which names it
            // after the object.
            logo.Logos = Child("Logo", logoObject.transform, new Vector3(0, 1.6f, 3f));
            Blank(logo.Logos);
            // This is the same shared material the renderer draws with, and Status reads the
            // Logo's alpha from it.
            logo.LogoMat = logo.Logos.GetComponent<MeshRenderer>().sharedMaterial;
            logo.FullColor = Color.white;
            logo.EmptyColor = Color.clear;

            GameObject window = new GameObject("IntroWindow");
            window.transform.position = new Vector3(0, 1.6f, 2f);
            window.AddComponent<UIScaler>();

            GameObject introObject = new GameObject("IntroManager");
            var intro = introObject.AddComponent<IntroManager>();
            var audio = introObject.AddComponent<AudioSource>();
            audio.playOnAwake = false;
            audio.clip = Clip("IntroMusic", 20f);
            Field.Set(intro, "skipIntro", skip);
            // This lookup is why the rig has to exist first; it finds whichever SoundManager the
            // rig holds.
            Field.Set(intro, "soundManager", Object.FindObjectOfType<SoundManager>());
            Field.Set(intro, "map", map);
            Field.Set(intro, "logo", logo);
            Field.Set(intro, "textWindow", window);
            Field.Set(intro, "introAudioSource", audio);
            // The intro texts are listed in order: welcome, controls, map.
            Field.Set(intro, "introTexts", new List<GameObject>
            {
                Child("IntroText_Welcome", window.transform),
                Child("IntroText_Controls", window.transform),
                Child("IntroText_Map", window.transform)
            });
        }

        private static VideoManager BuildVideoManager(params GameObject[] hideOnMedia)
        {
            GameObject managerObject = new GameObject("VideoManager");
            var videoManager = managerObject.AddComponent<VideoManager>();
            videoManager.VideoPlayer = managerObject.AddComponent<VideoPlayer>();
            videoManager.VideoSkybox = Mat("VideoSkybox");
            // The params array is copied into a new list before it is stored.
            Field.Set(videoManager, "ObjectsToHideOnMediaLoad", new List<GameObject>(hideOnMedia));

            GameObject overlayObject = new GameObject("VideoOverlay");
            // The overlay sits 1.6 up and 2 ahead and keeps facing the main camera.
            overlayObject.transform.position = new Vector3(0, 1.6f, 2f);
            overlayObject.AddComponent<FaceMainCamera>();
            var overlay = overlayObject.AddComponent<VideoOverlayController>();
            GameObject text = Child("OverlayText", overlayObject.transform);
            Field.Set(overlay, "textGameObject", text);
            Field.Set(overlay, "textMesh", text.AddComponent<TextMesh>());
            var image = Child("OverlayImage", overlayObject.transform).AddComponent<Image>();
            // At alpha 0.8 the image is below Status's 0.99 cut-off, so while visible it shows as
            // OverlayImage(a=0.80).
            image.color = new Color(1f, 1f, 1f, 0.8f);
            Field.Set(overlay, "image", image);
            return videoManager;
        }

        private static void VideoSphere(Transform parent, string name, string video, Vector3 position, bool lines)
        {
            GameObject sphereObject = new GameObject(name);
            // SetParent comes before the position, so the position given is in world space.
            sphereObject.transform.SetParent(parent, false);
            sphereObject.transform.position = position;
            Blank(sphereObject);
            sphereObject.AddComponent<SphereCollider>().radius = 0.25f;
            var sphere = sphereObject.AddComponent<VideoSphere>();
            sphere.VideoName = video;
            if (lines)
            {
                var line = sphereObject.AddComponent<LineRenderer>();
                line.positionCount = 2;
                Field.Set(sphere, "displayLines", true);
                Field.Set(sphere, "lineRenderer", line);
                // The line runs from the sphere itself to a label 0.6 above it.
                Field.Set(sphere, "lineStart", sphereObject.transform);
                Field.Set(sphere, "lineEnd", Child(name + "Label", sphereObject.transform, new Vector3(0, 0.6f, 0)).transform);
            }
            // Selecting a sphere calls its click handler, which holds the VideoName set above.
            PointAtInteractable(sphereObject).BeginInteractionEvent.AddListener(sphere.VideoSphereClickedOn);
        }

        private static void BuildInteractables(Transform parent)
        {
            // A ball beside the first hotspot, taken from a short distance and thrown with the hand's
            // motion.
            GameObject ball = new GameObject("Ball");
            ball.transform.SetParent(parent, false);
            ball.transform.position = new Vector3(-2.7f, 1.1f, 3.45f);
            Blank(ball);
            ball.AddComponent<SphereCollider>().radius = 0.05f;
            Grab(ball.AddComponent<RPC_Pickup>(), GrabType.Distance, GrabMotion.Instant, ReleaseType.StayPut);
            // The attachment is set after Grab, on the pickup just configured. The ball is grabbed
            // from a distance, arrives at once and attaches to the hand.
            ball.GetComponent<RPC_Pickup>().GrabAttachment = GrabAttachment.AttachToHand;
            ball.AddComponent<RPC_Physics>();
            ball.AddComponent<RPC_ForceFeedback>();
            ball.AddComponent<RPC_SFX>();

            // A bottle beside the ball that stays still until something knocks into it.
            var bottle = Box("Bottle", parent, new Vector3(-2.8f, 1.2f, 3.65f), Vector3.one * 0.1f).AddComponent<RPC_Physics>();
            // The bottle overrides the global settings: it is not simulated on release, only once
            // it collides.
            bottle.OverrideGlobal = true;
            bottle.SimulateOnRelease = false;
            bottle.SimulateOnCollision = true;

            // A lantern picked with the pointer; it flies to the hand, tells its story and snaps back
            // on release.
            GameObject lantern = Box("Lantern", parent, new Vector3(0.8f, 1.3f, 1.5f), Vector3.one * 0.2f);
            // The lantern is picked with the pointer, moves to the hand by interpolation, snaps
            // back on release and highlights itself.
            Grab(lantern.AddComponent<RPC_Pickup>(), GrabType.PointAt, GrabMotion.Interpolate, ReleaseType.SnapBack);
            lantern.GetComponent<RPC_Pickup>().SelfHighlight = true;
            lantern.AddComponent<RPC_ForceFeedback>();
            lantern.AddComponent<RPC_SFX>();
            var vo = lantern.AddComponent<RPC_VO>();
            vo.VoiceOverToPlay.Add(Clip("Lantern_VO1", 2f));
            vo.VoiceOverToPlay.Add(Clip("Lantern_VO2", 2f));
            // The two voice-over clips are queued in order, with PlayOnce set.
            vo.PlayOnce = true;

            // A drawer that slides out and back on each selection and lights up while held.
            GameObject drawer = Box("Drawer", parent, new Vector3(-0.8f, 1.0f, 1.5f), new Vector3(0.4f, 0.15f, 0.3f));
            var drawerInteractable = drawer.AddComponent<RPC_Interactable>();
            Grab(drawerInteractable, GrabType.PointAt, GrabMotion.Instant, ReleaseType.StayPut);
            var slide = drawer.AddComponent<RPC_Animation>();
            // The drawer's slide covers 0.3.
            slide.AnimDistance = 0.3f;
            // The light is a child of the environment, not of the drawer, so it stays in place
            // while the drawer slides.
            GameObject light = Child("DrawerLight", parent, new Vector3(-0.8f, 1.3f, 1.5f));
            light.SetActive(false);
            var bridge = drawer.AddComponent<RPC_InteractionBridgeAdvanced>();
            // Fresh events are assigned so the AddListener calls below always have an event to add
            // to, whatever the component started with.
            bridge.BeginInteractionEvent = new UnityEvent();
            bridge.EndInteractionEvent = new UnityEvent();
            bridge.BeginHighlightEvent = new UnityEvent();
            bridge.EndHighlightEvent = new UnityEvent();
            // The light is on only between the begin and end of an interaction. Status watches
            // DrawerLight, so it appears there while on.
            bridge.BeginInteractionEvent.AddListener(() => light.SetActive(true));
            bridge.EndInteractionEvent.AddListener(() => light.SetActive(false));

            // A shell taken by touching it with the left hand; it uses the global pickup settings.
            GameObject shell = Box("Shell", parent, new Vector3(-0.2f, 1.2f, 0.32f), Vector3.one * 0.06f);
            // Grab is not called here, so OverrideGlobal keeps the pickup's own default.
            shell.AddComponent<RPC_Pickup>();
            shell.AddComponent<RPC_ForceFeedback>();

            // A sign that keeps turned toward the camera.
            GameObject sign = Box("Sign", parent, new Vector3(0, 2.4f, 3f), new Vector3(0.6f, 0.3f, 0.02f));
            var tracking = sign.AddComponent<RPC_CameraTracking>();
            // These fields are set by name: override the globals, face the camera and constrain y.
            Field.Set(tracking, "OverrideGlobal", true);
            Field.Set(tracking, "faceCamera", true);
            Field.Set(tracking, "constrainY", true);
        }

        /// <summary>
        /// A pointer-selected interactable with a basic bridge whose begin event the caller wires.
        /// </summary>
        private static RPC_InteractionBridge PointAtInteractable(GameObject target)
        {
            // Every pointer-selected object uses the same setup: point to select, instant motion,
            // stay put on release.
            Grab(target.AddComponent<RPC_Interactable>(), GrabType.PointAt, GrabMotion.Instant, ReleaseType.StayPut);
            var bridge = target.AddComponent<RPC_InteractionBridge>();
            // Both events are created here, so callers can add listeners to BeginInteractionEvent
            // straight away.
            bridge.BeginInteractionEvent = new UnityEvent();
            bridge.EndInteractionEvent = new UnityEvent();
            return bridge;
        }

        private static void Grab(RPC_Interactable interactable, GrabType type, GrabMotion motion, ReleaseType release)
        {
            // OverrideGlobal is set together with the three choices, so a caller cannot pass
            // settings that the global ones would replace.
            interactable.OverrideGlobal = true;
            interactable.GrabType = type;
            interactable.GrabMotion = motion;
            interactable.ReleaseType = release;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Passing true lets the search include inactive children, so the camera is found even if
        /// part of the rig is off.
        /// </summary>
        private static GameObject Camera(Player player) => player.GetComponentInChildren<Camera>(true).gameObject;

        private static GameObject Child(string name, Transform parent) => Child(name, parent, Vector3.zero);

        private static GameObject Child(string name, Transform parent, Vector3 localPosition)
        {
            var child = new GameObject(name);
            // Passing false keeps local values, so the localPosition set next is an offset from
            // the parent.
            child.transform.SetParent(parent, false);
            child.transform.localPosition = localPosition;
            return child;
        }

        /// <summary>
        /// A blank box: a renderer and a collider of the given size, placed in the world.
        /// </summary>
        private static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size)
        {
            var box = new GameObject(name);
            box.transform.SetParent(parent, false);
            box.transform.position = position;
            Blank(box);
            // The size goes to the collider, not the scale, so the box's transform scale stays
            // one.
            box.AddComponent<BoxCollider>().size = size;
            return box;
        }

        /// <summary>
        /// A renderer with one blank material named after its object.
        /// </summary>
        private static void Blank(GameObject target) => target.AddComponent<MeshRenderer>().sharedMaterial = Mat(target.name);

        /// <summary>
        /// Every material uses Unlit/Color and carries its own name, which Status prints for the
        /// sky and Blank uses for object materials.
        /// </summary>
        private static Material Mat(string name) => new Material(Shader.Find("Unlit/Color")) { name = name };

        private static Material Tinted(string name)
        {
            Material material = Mat(name);
            // Tinted materials are Mat's material with a half-transparent white set under
            // "_TintColor".
            material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.5f));
            return material;
        }

        private static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

        private static T Named<T>(T obj, string name) where T : Object
        {
            // The object is returned so it can be named and assigned in one expression.
            obj.name = name;
            return obj;
        }
        #endregion
    }
}
