// Stand-in for UnityEngine's SphereCollider (plain): a sphere around center (local space), its radius scaled by the
// largest axis of the object's scale.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override bool GetShape(out PhysShape shape)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = t.TransformPoint(center);
            shape = PhysShape.MakeCapsule(c, c, r);
            return true;
        }
    }
}
