// Stand-in for UnityEngine.Application: the engine cannot run here. The folder the app's data would be in.
namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath => System.AppContext.BaseDirectory.TrimEnd('/', '\\');
    }
}
