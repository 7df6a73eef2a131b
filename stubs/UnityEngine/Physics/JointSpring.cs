// Stand-in for UnityEngine's JointSpring (plain): the WheelCollider's suspension spring. targetPosition is the rest
// point along the suspension travel, 0 fully extended, 1 fully compressed.
namespace UnityEngine
{
    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }
}
