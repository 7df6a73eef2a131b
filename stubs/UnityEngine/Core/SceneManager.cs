// Stand-in for UnityEngine.SceneManagement's SceneManager: scenes are the host's builders (EngineLoop.RegisterScene).
// LoadScene happens at the end of the current frame, LoadSceneAsync at the end of the next one (held while
// allowSceneActivation is false): the objects DontDestroyOnLoad did not keep are destroyed and the scene's builder runs.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            if (!Check(sceneName)) return;
            EngineLoop.RequestScene(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Check(sceneName)) return null;
            AsyncOperation op = new AsyncOperation();
            EngineLoop.RequestScene(sceneName, op);
            return op;
        }

        static bool Check(string sceneName)
        {
            if (EngineLoop.HasScene(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }
    }
}
