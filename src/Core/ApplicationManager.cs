/*
 * Holds the application-wide configuration that other scripts reach through
 * Singleton<ApplicationManager>.Instance: the platform and input managers of the scene and the
 * name of the scene that starts the experience, which is loaded again on a restart.
 */
using Core.Input;
using UnityEngine;

namespace Core
{
    public class ApplicationManager : Singleton<ApplicationManager>
    {
        /// <summary>
        /// Reference for PlatformManager.
        /// </summary>
        [Tooltip("Reference for PlatformManager.")]
        [SerializeField] public PlatformManager PlatformManager;

        /// <summary>
        /// Reference for InputManager.
        /// </summary>
        [Tooltip("Reference for InputManager.")]
        [SerializeField] public InputManager InputManager;

        /// <summary>
        /// Name of the scene the experience starts in; restarting loads it again.
        /// </summary>
        [Tooltip("Name of the scene the experience starts in; restarting loads it again.")]
        [SerializeField] public string SceneToLoadOnPlay = "MainScene";
    }
}
