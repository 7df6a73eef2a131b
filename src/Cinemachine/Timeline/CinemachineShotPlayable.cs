/*
 * Playable behaviour that holds the virtual camera reference for one shot clip.
 */
using UnityEngine.Playables;

// Disable warning about field VirtualCamera
#pragma warning disable 0649

namespace Cinemachine.Timeline
{
    internal sealed class CinemachineShotPlayable : PlayableBehaviour
    {
        public CinemachineVirtualCameraBase VirtualCamera;
    }
}
