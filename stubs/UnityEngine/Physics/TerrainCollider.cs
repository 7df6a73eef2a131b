// Stand-in for UnityEngine's TerrainCollider (plain): flat ground at the height of its object, without edges; what is
// below that height is pushed back up.
namespace UnityEngine
{
    public class TerrainCollider : Collider
    {
        internal override bool GetShape(out PhysShape shape)
        {
            shape = PhysShape.MakePlane(transform.position.y);
            return true;
        }
    }
}
