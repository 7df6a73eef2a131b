// Stand-in for Cinemachine 2.x's CinemachineBrain (a component on the Camera): each frame, while enabled, it puts its
// camera's transform at the live virtual camera: the enabled one (on an active GameObject) of highest priority,
// the most recently enabled among equals. No blends: it cuts.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineVirtualCameraBase ActiveVirtualCamera { get; private set; }

        internal override void EngineFrame(float dt)
        {
            if (!enabled)
                return;
            CinemachineVirtualCameraBase live = null;
            foreach (CinemachineVirtualCameraBase vcam in FindObjectsOfType<CinemachineVirtualCameraBase>())
            {
                if (vcam == null || !vcam.enabled || !vcam.gameObject.activeInHierarchy)
                    continue;
                if (live == null || vcam.m_Priority > live.m_Priority
                    || (vcam.m_Priority == live.m_Priority && vcam.activationOrder > live.activationOrder))
                    live = vcam;
            }
            ActiveVirtualCamera = live;
            if (live == null)
                return;
            live.UpdateCameraState();
            transform.position = live.transform.position;
            transform.rotation = live.transform.rotation;
        }
    }
}
