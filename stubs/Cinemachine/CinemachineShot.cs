// Stand-in for Cinemachine 2.x's CinemachineShot (Cinemachine.Timeline): the clip asset of a Cinemachine track,
// naming the virtual camera the shot cuts to.
using UnityEngine;
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    public sealed class CinemachineShot : PlayableAsset
    {
        public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;
    }
}
