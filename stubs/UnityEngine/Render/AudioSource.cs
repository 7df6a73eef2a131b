// Stand-in for UnityEngine's AudioSource (plain, in-process): holds clip, volume, pitch, loop and the play
// position. Time advances by dt * pitch each frame while playing; a clip that is not looped stops at its
// end. Like Unity, a source plays only while active and enabled, stops when its object is deactivated,
// and plays its clip by itself when enabled if playOnAwake is set (the default).
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;

        float vol = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float position;
        [NonSerialized] int playFrame = -1;      // frame of the last Play()
        [NonSerialized] int lastSeenFrame = -1;  // last frame this source was active and enabled

        public float volume
        {
            get { return vol; }
            set { vol = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        /// <summary>The play position in seconds; setting it seeks (also before Play).</summary>
        public float time
        {
            get { return position; }
            set
            {
                float len = clip != null ? clip.length : 0f;
                position = value < 0f ? 0f : (value > len ? len : value);
            }
        }

        public bool isPlaying
        {
            get { return playing && enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        /// <summary>Starts the clip from the current position (0 after Stop or the clip's end).</summary>
        public void Play()
        {
            if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
            if (playing) position = 0f;   // playing again restarts
            playing = true;
            playFrame = Time.frameCount;
        }

        public void Stop()
        {
            playing = false;
            position = 0f;
        }

        internal override void EngineFrame(float dt)
        {
            if (!enabled) return;
            bool justEnabled = lastSeenFrame != Time.frameCount - 1 && lastSeenFrame != Time.frameCount;
            if (justEnabled)
            {
                // It was inactive or disabled meanwhile: that stopped it, unless Play came after.
                if (lastSeenFrame >= 0 && playFrame <= lastSeenFrame) Stop();
                if (playOnAwake && !playing) Play();
            }
            lastSeenFrame = Time.frameCount;
            if (!playing) return;
            if (clip == null) { Stop(); return; }
            position += dt * pitch;
            float len = clip.length;
            if (position >= len || position < 0f)
            {
                if (loop && len > 0f)
                {
                    position %= len;
                    if (position < 0f) position += len;
                }
                else Stop();
            }
        }
    }
}
