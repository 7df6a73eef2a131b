// Stand-in for UnityEngine's ContactPoint (plain): one point of a Collision; normal points away from otherCollider,
// toward thisCollider.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal Vector3 m_Point, m_Normal;
        internal Collider m_This, m_Other;

        public Vector3 point { get { return m_Point; } }
        public Vector3 normal { get { return m_Normal; } }
        public Collider thisCollider { get { return m_This; } }
        public Collider otherCollider { get { return m_Other; } }
    }
}
