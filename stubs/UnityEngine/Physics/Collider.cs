// Stand-in for UnityEngine's Collider (plain, in-process): the base of the shapes the physics step and the ray casts
// see. A collider belongs to the nearest Rigidbody on its object or up its parents; without one it is static. bounds is the world axis-aligned box of the shape.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;

        [NonSerialized] internal PhysShape m_Shape;      // world shape of the current physics step
        [NonSerialized] internal Rigidbody m_Body;       // attached body of the current physics step

        public Collider() { Physics.Register(this); }

        public Bounds bounds
        {
            get
            {
                PhysShape s;
                if (!GetShape(out s)) return new Bounds(transform.position, Vector3.zero);
                if (s.kind == PhysShape.Plane) return new Bounds(new Vector3(transform.position.x, s.r, transform.position.z), new Vector3(2e6f, 0f, 2e6f));
                return new Bounds((s.min + s.max) * 0.5f, s.max - s.min);
            }
        }

        internal Rigidbody FindBody()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody rb = t.GetComponent<Rigidbody>();
                if (rb != null) return rb;
            }
            return null;
        }

        /// <summary>The world shape now; false for colliders that are not solid shapes (WheelCollider).</summary>
        internal virtual bool GetShape(out PhysShape shape) { shape = default(PhysShape); return false; }
    }
}
