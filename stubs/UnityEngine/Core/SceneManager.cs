// Stand-in for UnityEngine.SceneManagement's SceneManager and Scene: scenes are the host's builders
// (EngineLoop.RegisterScene; the build index is the order of registration). LoadScene happens at the end of the
// current frame, LoadSceneAsync at the end of the next one (held while allowSceneActivation is false): the objects
// DontDestroyOnLoad did not keep are destroyed and the scene's builder runs.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineLoop.CurrentScene, buildIndex = EngineLoop.SceneIndex(EngineLoop.CurrentScene) };
        }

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
