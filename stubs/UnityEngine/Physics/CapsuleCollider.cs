// Stand-in for UnityEngine's CapsuleCollider (plain): a capsule around center along the local axis direction
// (0 = X, 1 = Y, 2 = Z), of total height and radius, scaled by the object's scale.
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override bool GetShape(out PhysShape shape)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            float along = direction == 0 ? s.x : direction == 2 ? s.z : s.y;
            float across = direction == 0 ? Math.Max(s.y, s.z) : direction == 2 ? Math.Max(s.x, s.y) : Math.Max(s.x, s.z);
            float r = radius * across;
            float half = Math.Max(0f, height * along * 0.5f - r);
            Vector3 axis = t.rotation * (direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up);
            Vector3 c = t.TransformPoint(center);
            shape = PhysShape.MakeCapsule(c - axis * half, c + axis * half, r);
            return true;
        }
    }
}
