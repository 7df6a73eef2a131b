// Stand-in for UnityEngine's WheelCollider (plain, in-process): a ray-cast wheel. Each physics step an enabled wheel
// casts from the top of its suspension (its object's point center) down its -up over suspensionDistance + radius
// against the other bodies' and the static colliders. On a hit it pushes its Rigidbody (the nearest one up its
// parents) at the contact with the suspension force (its share of the body's weight, as Unity's sprung mass, plus the
// spring about targetPosition and the damper), and with tyre friction along the ground: motorTorque / radius forward,
// brakeTorque / radius and a small rolling resistance against the rolling speed, and a sideways force that cancels
// the slip; forward is turned by steerAngle about the wheel's up. The wheel is not a solid shape itself.
using System;

namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float suspensionDistance = 0.3f;
        public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;

        const float Grip = 1f;                 // friction coefficient of the tyre, both ways
        const float RollingResistance = 0.015f; // of the wheel's load
        const float Reach = 0.02f;              // ground this far below the fully extended wheel still counts as touching

        [NonSerialized] bool m_Grounded;
        [NonSerialized] WheelHit m_Hit;
        [NonSerialized] float m_Travel = -1f;  // centre below the suspension top (-1: not stepped yet)
        [NonSerialized] float m_Rpm, m_Spin;

        public bool isGrounded { get { return m_Grounded && enabled; } }
        public float rpm { get { return m_Rpm; } }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = isGrounded ? m_Hit : default(WheelHit);
            return isGrounded;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            Transform t = transform;
            Vector3 up = t.up;
            pos = t.TransformPoint(center) - up * (m_Travel < 0f ? suspensionDistance : m_Travel);
            quat = Quaternion.AngleAxis(steerAngle, up) * t.rotation * Quaternion.AngleAxis(m_Spin, Vector3.right);
        }

        /// <summary>One physics step of the wheel; body is its attached Rigidbody (may be null), wheelsOnBody the
        /// enabled wheels sharing it.</summary>
        internal void StepWheel(float dt, Rigidbody body, int wheelsOnBody)
        {
            Transform t = transform;
            Vector3 up = t.up, top = t.TransformPoint(center);
            float s = Math.Max(0f, suspensionDistance), r = Math.Max(1e-3f, radius);
            RaycastHit h;
            // Cast from one radius above the top, so that a wheel pushed past its travel still finds the ground.
            m_Grounded = Physics.WheelCast(top + up * r, -up, out h, s + 2f * r + Reach, body, this);
            if (!m_Grounded)
            {
                m_Travel = s;
                m_Rpm = brakeTorque > 0f ? 0f : m_Rpm * Math.Max(0f, 1f - dt);
                m_Spin += m_Rpm * 6f * dt;
                return;
            }
            float fromTop = h.distance - r;           // suspension top to the ground
            m_Travel = Math.Min(s, Math.Max(0f, fromTop - r));
            float compression = s + r - fromTop;      // from full extension; past s when the wheel bottoms out, down to -Reach

            Vector3 p = h.point, n = h.normal;
            Rigidbody other = h.collider.m_Body != null ? h.collider.m_Body : h.collider.FindBody();
            bool pushOther = other != null && other != body && !other.isKinematic;
            Vector3 vp = (body != null ? body.GetPointVelocity(p) : Vector3.zero) - (pushOther ? other.GetPointVelocity(p) : Vector3.zero);

            Vector3 fwd = Quaternion.AngleAxis(steerAngle, up) * t.forward;
            fwd = (fwd - n * Vector3.Dot(fwd, n)).normalized;
            Vector3 side = Vector3.Cross(n, fwd);
            float vf = Vector3.Dot(vp, fwd), vs = Vector3.Dot(vp, side);

            float load = 0f;
            if (body != null && !body.isKinematic)
            {
                float g = Physics.gravity.magnitude;
                // The weight share comes in over the Reach band, so that the force has no jump where the wheel
                // starts to touch.
                float sprung = body.mass * g / Math.Max(1, wheelsOnBody) * Math.Min(1f, (compression + Reach) / Reach);
                JointSpring k = suspensionSpring;
                float closing = -Vector3.Dot(vp, up);
                load = Math.Max(0f, sprung + k.spring * (compression - k.targetPosition * s) + k.damper * closing);

                float carried = load / Math.Max(g, 1e-3f);       // mass this wheel carries
                float limit = Grip * load;
                float stopF = Math.Abs(vf) * carried / dt;     // force that stops the rolling in this step
                float along = motorTorque / r - Math.Sign(vf) * Math.Min(Math.Max(0f, brakeTorque) / r + RollingResistance * load, stopF);
                along = Math.Max(-limit, Math.Min(limit, along));
                float across = Math.Max(-limit, Math.Min(limit, -vs * carried / dt * 0.5f));

                Vector3 f = n * load + fwd * along + side * across;
                body.AddForceAtPosition(f, p, ForceMode.Force);
                if (pushOther) other.AddForceAtPosition(-f, p, ForceMode.Force);
            }
            m_Hit = new WheelHit { collider = h.collider, point = p, normal = n, force = load };
            m_Rpm = brakeTorque > 0f && Math.Abs(vf) < 0.01f ? 0f : vf / (2f * (float)Math.PI * r) * 60f;
            m_Spin += m_Rpm * 6f * dt;
        }
    }
}
