// Stand-in for UnityEngine.Rendering's ShadowCastingMode (plain, in-process). src imports the namespace
// (CityLights) without using a member; this enum is what makes the namespace exist.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
