// Stand-in for the game engine's UnityEngine.SceneManagement; not the engine itself.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>Scenes are registered by the start program; a load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = EngineLoop.activeScene };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            EngineLoop.pendingScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            EngineLoop.pendingScene = EngineLoop.SceneIndex(sceneName);
        }
    }
}
