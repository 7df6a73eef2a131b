// Stand-in for Cinemachine 2.x's CinemachineMixer (Cinemachine.Timeline; public here, as src's CinemachineTrack names
// it): the behaviour of a Cinemachine track's mixer playable. No timeline is played here, so it holds nothing.
using UnityEngine.Playables;

namespace Cinemachine.Timeline
{
    public sealed class CinemachineMixer : PlayableBehaviour
    {
    }
}
