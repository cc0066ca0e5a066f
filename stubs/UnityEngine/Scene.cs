// Stand-in for UnityEngine.SceneManagement: scenes are built by the builders registered with EngineLoop.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string mName;

        internal Scene(string name)
        {
            mName = name;
        }

        public string name
        {
            get { return mName ?? ""; }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return EngineLoop.activeScene;
        }

        // As in Unity, the load takes effect at the start of the next frame.
        public static void LoadScene(string sceneName)
        {
            EngineLoop.RequestScene(sceneName);
        }
    }
}
