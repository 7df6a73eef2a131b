/*
 * Drives one AudioSource that plays a random clip from audioClips. While the clip plays, volume
 * and pitch follow airspeed in knots, either from curves or by linear interpolation between
 * configured minimum and maximum points. The source is muted when the cockpit view differs from
 * insideCockpitSound. The second PlaySounds overload adds a start offset and stops playback after
 * a set length. StartCustom must run before UpdateCustom so that hasCurve and the length sentinel
 * are set.
 */
using System;
using UnityEngine;

[Serializable]
public class TGGeneralSound
{
    /// <summary>
    /// Each value is its own power of two, so surfaces can be combined, for example Concrete |
    /// Asphalt equals 34.
    /// </summary>
    [Flags]
    public enum GroundSoundFlags
    {
        NoFlag = 0,
        Disable = 1,
        Concrete = 2,
        SoftBumpyGroundLandable = 4,
        Water = 8,
        VeryBumpyGrassAndMudCrashable = 16,
        Asphalt = 32,
        ShortGrass = 64,
        LongGrass = 128,
        HardTurf = 256,
        Snow = 512,
        Ice = 1024,
        Urban = 2048,
        Forest = 4096,
        DirtRunway = 8192,
        CoralRunway = 16384,
        GravelRunway = 32768,
        OilTreatedTarAndChipRunway = 65536,
        SteelMatsSteelMeshTemporaryRunway = 131072
    }

    public float minimumVolume;
    public float maximumVolume;

    public float minimumRate;
    public float maximumRate;

    public float minimumSpeed;
    public float maximumSpeed;

    public bool insideCockpitSound;

    public AnimationCurve volumeCurve;
    public AnimationCurve pitchCurve;

    public AudioSource audioSource;
    public TGAircraft aircraft;

    /// <summary>
    /// Set only from volumeCurve, but pitchCurve is also evaluated whenever this is true, so both
    /// curves must be assigned together.
    /// </summary>
    bool hasCurve;

    public AudioClip[] audioClips;

    public GroundSoundFlags groundSoundFlags;

    public float initialVolume;

    float playedLength;
    /// <summary>
    /// A value of -1 means no length limit. Any other value is compared with playedLength to stop
    /// the clip early.
    /// </summary>
    float expectedLength;

    public void StartCustom()
    {
        if (volumeCurve != null && volumeCurve.keys.Length > 0)
            hasCurve = true;

        expectedLength = -1;

    }

    public void UpdateCustom(float deltaTime, float volume)
    {
        if (audioSource.isPlaying)
        {
            if (!Mathf.Approximately(expectedLength, -1))
            {
                playedLength += deltaTime;
                if (playedLength > expectedLength)
                {
                    audioSource.Stop();
                    return;
                }
            }

            // When the view does not match, the source keeps playing at volume 0 instead of
            // stopping, so it can resume mid-clip.
            if (TGAircraftSoundManager.isInsideCockpit == insideCockpitSound)
            {
                float speed = aircraft.instrumentsManager.GetAirspeedKnots();
                if (hasCurve)
                {
                    audioSource.volume = volumeCurve.Evaluate(speed) * volume;
                    audioSource.pitch = pitchCurve.Evaluate(speed);
                }
                else
                {
                    // Below minimumSpeed, volume and pitch ramp up from 0. With minimumSpeed 40
                    // and a speed of 20, the factor is 0.5, giving half of minimumVolume and half
                    // of minimumRate.
                    if (speed < minimumSpeed)
                    {
                        float normalizedVolume = speed / minimumSpeed;
                        audioSource.volume = Mathf.Lerp(0, minimumVolume, normalizedVolume) * volume;
                        audioSource.pitch = Mathf.Lerp(0, minimumRate, normalizedVolume);
                    }
                    else if (speed >= maximumSpeed)
                    {
                        audioSource.volume = maximumVolume * volume;
                        audioSource.pitch = maximumRate;
                    }
                    else
                    {
                        // With minimumSpeed 40, maximumSpeed 120 and a speed of 80,
                        // normalizedSpeed is 0.5, which lands halfway between the minimum and
                        // maximum volume and rate.
                        float normalizedSpeed = (speed - minimumSpeed) / (maximumSpeed - minimumSpeed);
                        audioSource.volume = Mathf.Lerp(minimumVolume, maximumVolume, normalizedSpeed) * volume;
                        audioSource.pitch = Mathf.Lerp(minimumRate, maximumRate, normalizedSpeed);
                    }
                }
            }
            else
            {
                audioSource.volume = 0;
            }
        }
    }

    /// <summary>
    /// Does nothing while a clip is already playing, so repeated calls never restart or change the
    /// clip.
    /// </summary>
    public void PlaySounds(float volume, float time = 0)
    {
        if (!audioSource.isPlaying)
        {
            audioSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
            audioSource.volume = volume;
            audioSource.Play();

            if (!Mathf.Approximately(time, 0))
            {
                // Keeps the start offset at least 0.1 s before the clip's end. For a 3 s clip, a
                // requested time of 5 becomes 2.9.
                time = Mathf.Clamp(time, 0, audioSource.clip.length - 0.1f);
                audioSource.time = time;
            }

            expectedLength = -1;
        }
    }

    /// <summary>
    /// A startTime of -1 picks a random offset that leaves room for the requested length. For a 10
    /// s clip and a length of 4, the offset falls in 0..6. If the clip is shorter than the length,
    /// the offset is 0.
    /// </summary>
    public void PlaySounds(float volume, float startTime, float length)
    {
        PlaySounds(volume);
        if (Mathf.Approximately(startTime, -1))
        {
            startTime = UnityEngine.Random.Range(0, audioSource.clip.length - length);
            if (startTime < 0)
            {
                startTime = 0;
            }
        }
        // These assignments run even when the first call played nothing because a clip was already
        // playing, so they reposition the current clip.
        audioSource.time = startTime;
        expectedLength = length;
        playedLength = 0;
    }
}
