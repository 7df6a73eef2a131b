// Stand-in for UnityEngine's Mesh (plain, in-process): a named asset with local bounds (zero for a blank
// placeholder; the host may size it).
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Bounds bounds;

        internal Mesh CloneInstance()
        {
            return new Mesh { name = name + " Instance", bounds = bounds };
        }
    }
}
