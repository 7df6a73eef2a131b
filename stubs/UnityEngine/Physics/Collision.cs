// Stand-in for UnityEngine's Collision (plain): what OnCollisionEnter/Stay/Exit receive from the physics step.
// relativeVelocity is the other side's linear velocity minus this side's.
namespace UnityEngine
{
    public class Collision
    {
        internal ContactPoint[] m_Contacts;
        internal Vector3 m_RelativeVelocity;

        public ContactPoint[] contacts { get { return m_Contacts; } }
        public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
    }
}
