// Stand-in for UnityEngine.SceneManagement.LoadSceneMode: the engine cannot run here.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }
}
