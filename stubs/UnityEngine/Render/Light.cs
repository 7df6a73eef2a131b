// Stand-in for UnityEngine's Light, LightShadows and LightType (plain, in-process): holds the light's
// settings; type tells RenderSettings which lights can be the sun.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public LightType type = LightType.Point;   // Unity's default for a new Light
        public float intensity = 1f;
        public Color color = Color.white;
        public LightShadows shadows = LightShadows.None;
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }
}
