// Stand-in for UnityEngine.SceneManagement (the Unity engine isn't here): a load takes effect at the start of the next frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineHost.pendingScene = sceneName;
            EngineHost.pendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return EngineHost.pendingOp = new AsyncOperation();
        }

    }
}
