// Stand-in for UnityEngine's LODGroup (plain, in-process): src only finds and removes it.
namespace UnityEngine
{
    public class LODGroup : Component
    {
    }
}
