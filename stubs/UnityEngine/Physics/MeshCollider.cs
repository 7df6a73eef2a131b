// Stand-in for UnityEngine's MeshCollider (plain): the box of the object's mesh bounds (MeshFilter.sharedMesh), or a
// unit box when the mesh has none, in the object's local space (so scaled and turned with it).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        internal override bool GetShape(out PhysShape shape)
        {
            MeshFilter mf = GetComponent<MeshFilter>();
            Mesh m = mf != null ? mf.sharedMesh : null;
            if (m != null && m.bounds.size.sqrMagnitude > 0f)
                shape = PhysShape.MakeBox(transform, m.bounds.center, m.bounds.size);
            else
                shape = PhysShape.MakeBox(transform, Vector3.zero, Vector3.one);
            return true;
        }
    }
}
