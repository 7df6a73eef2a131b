// Stand-in for UnityEngine's AudioClip (plain, in-process): a blank named clip whose length (1 s unless
// the host sets another) drives AudioSource playback.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }
}
