// Stand-in for Cinemachine 2.x's CinemachineVirtualCamera: its body (a CinemachineOrbitalTransposer on it or on its
// pipeline child) places it relative to the Follow target; it aims at the LookAt target (with none, it faces along
// the orbit). Without a body or target it stays where its transform is put.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_Follow;
        public Transform m_LookAt;

        public override Transform Follow { get => m_Follow; set => m_Follow = value; }
        public override Transform LookAt { get => m_LookAt; set => m_LookAt = value; }

        internal override void UpdateCameraState()
        {
            CinemachineOrbitalTransposer body = GetComponentInChildren<CinemachineOrbitalTransposer>();
            if (body != null && m_Follow != null)
            {
                transform.position = body.CameraPosition(m_Follow);
                if (m_LookAt == null)
                    transform.rotation = body.Orientation(m_Follow);
            }
            if (m_LookAt != null)
            {
                Vector3 toTarget = m_LookAt.position - transform.position;
                if (toTarget.sqrMagnitude > 1e-8f)
                    transform.rotation = Quaternion.LookRotation(toTarget, Vector3.up);
            }
        }
    }
}
