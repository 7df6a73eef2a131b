// Stand-in for UnityEngine's QualitySettings and ShadowQuality (plain, in-process): six quality levels
// (0-5; an index out of range is clamped, as Unity does), shadow mode and shadow distance.
namespace UnityEngine
{
    public static class QualitySettings
    {
        const int LevelCount = 6;
        static int level = LevelCount - 1;

        public static ShadowQuality shadows = ShadowQuality.All;
        public static float shadowDistance = 150f;

        public static int GetQualityLevel() { return level; }

        public static void SetQualityLevel(int index)
        {
            level = index < 0 ? 0 : (index >= LevelCount ? LevelCount - 1 : index);
        }
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }
}
