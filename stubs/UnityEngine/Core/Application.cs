// Stand-in for UnityEngine's Application: the game is always playing; streamingAssetsPath is a folder beside the
// program (the asset bundle stand-ins give blank art by name, so nothing needs to be there).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static string streamingAssetsPath { get { return Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets"); } }
    }
}
