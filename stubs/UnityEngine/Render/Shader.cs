// Stand-in for UnityEngine's Shader (plain, in-process): a named asset (Resources.Load gives a blank one).
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
