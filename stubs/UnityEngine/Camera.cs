// Stand-in for UnityEngine.Camera: the engine cannot run here. Nothing is rendered; Camera.main is
// the first enabled camera on an active object tagged MainCamera.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }
}
