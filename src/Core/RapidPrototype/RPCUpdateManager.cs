/*
 * Runs the per-frame work of the components that register with it, from one Update instead of an
 * Update on each of them: video spheres drawing their lines and camera-tracking objects. Components
 * add themselves when enabled and remove themselves when disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.RapidPrototype
{
    public class RPCUpdateManager : Singleton<RPCUpdateManager>
    {
        /// <summary>
        /// Created with the component, so registrations that arrive before this component's own
        /// Awake are kept.
        /// </summary>
        private readonly List<VideoSphere> videoSpheres = new List<VideoSphere>();
        private readonly List<RPC_CameraTracking> cameraTrackingComponents = new List<RPC_CameraTracking>();

        public void AddVideoSphere(VideoSphere videoSphere)
        {
            if (!videoSpheres.Contains(videoSphere))
            {
                videoSpheres.Add(videoSphere);
            }
        }

        public void RemoveVideoSphere(VideoSphere videoSphere)
        {
            videoSpheres.Remove(videoSphere);
        }

        public void AddCameraTrackingComponent(RPC_CameraTracking cameraTracking)
        {
            if (!cameraTrackingComponents.Contains(cameraTracking))
            {
                cameraTrackingComponents.Add(cameraTracking);
            }
        }

        public void RemoveCameraTrackingComponent(RPC_CameraTracking cameraTracking)
        {
            cameraTrackingComponents.Remove(cameraTracking);
        }

        /// <summary>
        /// Walks copies of the lists, so a component may remove itself during its ManagedUpdate.
        /// </summary>
        private void Update()
        {
            foreach (VideoSphere videoSphere in videoSpheres.ToArray())
            {
                videoSphere.ManagedUpdate();
            }

            foreach (RPC_CameraTracking cameraTracking in cameraTrackingComponents.ToArray())
            {
                cameraTracking.ManagedUpdate();
            }
        }
    }
}
