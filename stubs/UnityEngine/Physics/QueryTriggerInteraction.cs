// Stand-in for UnityEngine's QueryTriggerInteraction (plain): whether a ray cast hits trigger colliders
// (UseGlobal hits them, as Physics.queriesHitTriggers is true by default).
namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }
}
