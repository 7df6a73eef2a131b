// Stand-in for UnityEngine's Rigidbody (plain, in-process): a body moved by the physics step. Forces, torques and
// impulses gather until the next step, which integrates them (semi-implicit Euler) with gravity, drag and the
// constraints, about the centre of mass, and writes the object's world position and rotation. The centre of mass and
// the inertia tensor come from the box around the body's colliders unless centerOfMass is set. Kinematic bodies are
// not moved by the step.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        // Unity's default cap on the angular speed, rad/s.
        internal const float MaxAngularVelocity = 7f;

        Vector3 m_CenterOfMass;
        bool m_CenterOfMassSet;

        // Gathered until the next step: linear acceleration and velocity change; torque and angular impulse (through
        // the inertia), angular acceleration and angular velocity change.
        [NonSerialized] Vector3 m_Accel, m_DeltaV, m_Torque, m_AngImpulse, m_AngAccel, m_DeltaW;
        // Derived from the colliders (refreshed every step, or on demand).
        [NonSerialized] bool m_AutoValid;
        [NonSerialized] Vector3 m_AutoCenter, m_AutoInertia = Vector3.one;

        public Rigidbody() { Physics.Register(this); }

        public Vector3 centerOfMass
        {
            get { if (m_CenterOfMassSet) return m_CenterOfMass; EnsureAuto(); return m_AutoCenter; }
            set { m_CenterOfMass = value; m_CenterOfMassSet = true; }
        }

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        /// <summary>Diagonal inertia in the body's axes: a solid box around its colliders, of the body's mass.</summary>
        public Vector3 inertiaTensor { get { EnsureAuto(); return m_AutoInertia * Mass; } }

        float Mass { get { return mass > 1e-7f ? mass : 1e-7f; } }

        // ---- forces ----

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force / Mass; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: m_DeltaV += force / Mass; break;
                default: m_DeltaV += force; break;
            }
        }


        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Torque += torque; break;
                case ForceMode.Acceleration: m_AngAccel += torque; break;
                case ForceMode.Impulse: m_AngImpulse += torque; break;
                default: m_DeltaW += torque; break;
            }
        }

        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
        public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }


        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            // The mass-independent modes act on the body as its mass times the vector would.
            if (mode == ForceMode.Acceleration) { force *= Mass; mode = ForceMode.Force; }
            else if (mode == ForceMode.VelocityChange) { force *= Mass; mode = ForceMode.Impulse; }
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        /// <summary>A push away from the explosion at the centre of mass, falling off linearly to nothing at
        /// explosionRadius (radius 0: full force at any distance).</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = worldCenterOfMass - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float f = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
            AddForce((dist > 1e-6f ? d / dist : Vector3.up) * f, ForceMode.Force);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
        }

        // ---- the step ----

        void EnsureAuto()
        {
            if (!m_AutoValid) UpdateAuto(GetComponentsInChildren<Collider>());
        }

        /// <summary>Centre of mass and unit-mass inertia from the box (in this body's space) around its own solid
        /// colliders; a unit box at the origin without any.</summary>
        internal void UpdateAuto(System.Collections.Generic.IList<Collider> all)
        {
            Transform t = transform;
            bool any = false;
            Vector3 lo = Vector3.zero, hi = Vector3.zero;
            foreach (Collider c in all)
            {
                PhysShape s;
                if (c == null || !c.enabled || c.isTrigger || !c.GetShape(out s) || s.kind == PhysShape.Plane) continue;
                if (c.FindBody() != this) continue;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = t.InverseTransformPoint(new Vector3((i & 1) != 0 ? s.max.x : s.min.x, (i & 2) != 0 ? s.max.y : s.min.y, (i & 4) != 0 ? s.max.z : s.min.z));
                    if (!any) { lo = hi = p; any = true; }
                    else { lo = Vector3.Min(lo, p); hi = Vector3.Max(hi, p); }
                }
            }
            Vector3 size = any ? hi - lo : Vector3.one;
            size = new Vector3(Math.Max(size.x, 0.1f), Math.Max(size.y, 0.1f), Math.Max(size.z, 0.1f));
            m_AutoCenter = any ? (lo + hi) * 0.5f : Vector3.zero;
            m_AutoInertia = new Vector3(size.y * size.y + size.z * size.z, size.x * size.x + size.z * size.z, size.x * size.x + size.y * size.y) / 12f;
            m_AutoValid = true;
        }

        /// <summary>Inverse inertia applied to a world vector.</summary>
        internal Vector3 InvInertia(Vector3 v)
        {
            if (isKinematic) return Vector3.zero;
            Quaternion q = transform.rotation;
            Vector3 l = Quaternion.Inverse(q) * v;
            Vector3 it = inertiaTensor;
            return q * new Vector3(l.x / it.x, l.y / it.y, l.z / it.z);
        }

        internal float InvMass { get { return isKinematic ? 0f : 1f / Mass; } }

        internal void ClearForces()
        {
            m_Accel = m_DeltaV = m_Torque = m_AngImpulse = m_AngAccel = m_DeltaW = Vector3.zero;
        }

        internal void Integrate(float dt)
        {
            Vector3 g = useGravity ? Physics.gravity : Vector3.zero;
            velocity += (m_Accel + g) * dt + m_DeltaV;
            angularVelocity += InvInertia(m_Torque * dt + m_AngImpulse) + m_AngAccel * dt + m_DeltaW;
            ClearForces();
            velocity *= 1f / (1f + dt * Math.Max(0f, drag));
            angularVelocity *= 1f / (1f + dt * Math.Max(0f, angularDrag));
            ApplyConstraints();

            Transform t = transform;
            Vector3 com = worldCenterOfMass, pos = t.position;
            Quaternion dq = Quaternion.identity;
            float w = angularVelocity.magnitude;
            if (w > 1e-9f) dq = Quaternion.AngleAxis(w * dt * 57.29578f, angularVelocity / w);
            t.rotation = Quaternion.Normalize(dq * t.rotation);
            t.position = com + velocity * dt + dq * (pos - com);
        }

        /// <summary>Zeroes the frozen parts of the motion: positions along world axes, rotations about the body's
        /// own axes; and caps the angular speed.</summary>
        internal void ApplyConstraints()
        {
            RigidbodyConstraints k = constraints;
            if ((k & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            if ((k & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
            if ((k & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
            if ((k & (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ)) != 0)
            {
                Quaternion q = transform.rotation;
                Vector3 l = Quaternion.Inverse(q) * angularVelocity;
                if ((k & RigidbodyConstraints.FreezeRotationX) != 0) l.x = 0f;
                if ((k & RigidbodyConstraints.FreezeRotationY) != 0) l.y = 0f;
                if ((k & RigidbodyConstraints.FreezeRotationZ) != 0) l.z = 0f;
                angularVelocity = q * l;
            }
            float w = angularVelocity.magnitude;
            if (w > MaxAngularVelocity) angularVelocity *= MaxAngularVelocity / w;
        }
    }
}
