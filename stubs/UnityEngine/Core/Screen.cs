// Stand-in for UnityEngine's Screen: a landscape phone screen of 1920x1080 pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }
}
