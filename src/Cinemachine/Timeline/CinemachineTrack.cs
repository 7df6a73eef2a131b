/*
 * Timeline track that is bound to a CinemachineBrain and holds CinemachineShot clips. When
 * Timeline builds the graph, it renames each clip after its resolved camera and returns a
 * CinemachineMixer playable with one input slot per clip.
 */
using Cinemachine.Utility;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Cinemachine.Timeline
{
    [TrackColor(0.53f, 0.0f, 0.08f)]
    [TrackClipType(typeof(CinemachineShot))]
    [TrackBindingType(typeof(CinemachineBrain))]
    [System.Serializable]
    public class CinemachineTrack : TrackAsset
    {
        /// <summary>Track asset override, creates the track mixer</summary>
        public override Playable CreateTrackMixer(
            PlayableGraph graph, GameObject go, int inputCount)
        {
            foreach (var clip in GetClips())
            {
                // Provide a friendly name to timeline
                var shot = (CinemachineShot)clip.asset;
                // Resolve goes through the graph's exposed-property resolver, and an unresolved
                // camera leaves the clip's current display name in place.
                var vcam = shot.VirtualCamera.Resolve(graph.GetResolver());
                if (vcam != null)
                    clip.displayName = vcam.Name;
            }
            var mixer = ScriptPlayable<CinemachineMixer>.Create(graph, 0);
            // The mixer is created with no inputs and then sized, so Timeline can connect every
            // clip's playable to it.
            mixer.SetInputCount(inputCount);
            return mixer;
        }
    }
}
