// Stand-in for UnityEngine.RenderSettings: the engine cannot run here. Holds the scene's skybox material.
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }
}
