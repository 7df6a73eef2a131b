// Stand-in for UnityEngine's BoxCollider (plain): an oriented box of size around center, in the object's local space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override bool GetShape(out PhysShape shape)
        {
            shape = PhysShape.MakeBox(transform, center, size);
            return true;
        }
    }
}
