// Stand-in for UnityEngine.IExposedPropertyTable: the table (e.g. a PlayableDirector) that maps exposed reference
// names to scene objects.
namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }
}
