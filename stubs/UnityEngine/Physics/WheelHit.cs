// Stand-in for UnityEngine's WheelHit (plain): where a WheelCollider touches the ground, filled by GetGroundHit.
namespace UnityEngine
{
    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float force;   // suspension force at the contact, N
    }
}
