// Stand-in for Cinemachine 2.x's CinemachineOrbitalTransposer: keeps the virtual camera at m_FollowOffset from the
// Follow target, in the target's frame turned about its up axis by the heading bias (degrees).
using System;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineOrbitalTransposer : MonoBehaviour
    {
        [Serializable]
        public struct Heading
        {
            public float m_HeadingBias;
        }

        public Vector3 m_FollowOffset = new Vector3(0f, 0f, -10f);
        public Heading m_Heading;

        internal Quaternion Orientation(Transform target)
        {
            return target.rotation * Quaternion.AngleAxis(m_Heading.m_HeadingBias, Vector3.up);
        }

        internal Vector3 CameraPosition(Transform target)
        {
            return target.position + Orientation(target) * m_FollowOffset;
        }
    }
}
