/*
 * Plays one aircraft's warning and event sounds from arrays of TGGeneralSound. StartCustom
 * prepares the arrays and sets the wind sounds running at once. UpdateCustom runs each frame: for
 * the player aircraft only, it checks the gear-up and overspeed conditions and passes
 * aircraftSoundVolume to each sound. Crash and splash sounds are updated for any aircraft. The
 * other Play methods are event hooks called by other components; for example, TGDoors calls the
 * door methods with a clip offset when seeking a replay. The arrays are read through Length
 * without null checks, so they need assigning before StartCustom runs.
 */
using UnityEngine;

/// <summary>
/// Owns every cockpit and event sound of one aircraft and drives each TGGeneralSound through
/// StartCustom and UpdateCustom; sounds start at volume 0 and UpdateCustom applies aircraftSoundVolume.
/// </summary>
public class TGAircraftSoundManager : MonoBehaviour
{
    public static bool isInsideCockpit = false;
    public float engineSoundVolume = 0;
    /// <summary>
    /// Nothing in this class changes it from 0, so it has to be set from outside for the sounds to
    /// get a nonzero volume.
    /// </summary>
    public float aircraftSoundVolume = 0;
    public const float maxVolume = 1f;
    public TGAircraft aircraft;
    public TGGeneralSound[] gearUpWarningSound;
    public TGGeneralSound[] stallWarning;
    public TGGeneralSound[] overspeedWarningSound;
    public TGGeneralSound[] gearDown;
    public TGGeneralSound[] gearUp;
    public TGGeneralSound[] flaps;
    public TGGeneralSound[] crashSound;
    public TGGeneralSound[] splashSound;
    public TGGeneralSound[] exitOpen;
    public TGGeneralSound[] exitClosed;
    public TGGeneralSound[] fuselageScrapeSound;
    public TGGeneralSound[] leftWingScrapeSound;
    public TGGeneralSound[] windAudios;

    public void StartCustom()
    {
        gearUpWarningSound = new TGGeneralSound[0];
        for (int i = 0; i < gearUpWarningSound.Length; i++)
        {
            gearUpWarningSound[i].StartCustom();
        }
        for (int i = 0; i < stallWarning.Length; i++)
        {
            stallWarning[i].StartCustom();
        }
        for (int i = 0; i < overspeedWarningSound.Length; i++)
        {
            overspeedWarningSound[i].StartCustom();
        }
        for (int i = 0; i < gearDown.Length; i++)
        {
            gearDown[i].StartCustom();
        }
        for (int i = 0; i < gearUp.Length; i++)
        {
            gearUp[i].StartCustom();
        }
        for (int i = 0; i < flaps.Length; i++)
        {
            flaps[i].StartCustom();
        }
        for (int i = 0; i < crashSound.Length; i++)
        {
            crashSound[i].StartCustom();
        }
        for (int i = 0; i < splashSound.Length; i++)
        {
            splashSound[i].StartCustom();
        }
        for (int i = 0; i < exitOpen.Length; i++)
        {
            exitOpen[i].StartCustom();
        }
        for (int i = 0; i < exitClosed.Length; i++)
        {
            exitClosed[i].StartCustom();
        }
        for (int i = 0; i < fuselageScrapeSound.Length; i++)
        {
            fuselageScrapeSound[i].StartCustom();
        }
        for (int i = 0; i < leftWingScrapeSound.Length; i++)
        {
            leftWingScrapeSound[i].StartCustom();
        }
        // Wind sounds are the only ones set playing here, from offset 0 and start time 0; the rest
        // wait for an event method.
        for (int i = 0; i < windAudios.Length; i++)
        {
            windAudios[i].StartCustom();
            windAudios[i].PlaySounds(0, 0);
        }
    }

    public void UpdateCustom(float totalTime, float deltaTime)
    {
        // Warning, gear, flap, door, scrape and wind sounds are checked and updated only when this
        // aircraft is the player.
        if (aircraft.isPlayer)
        {
            PlayGearUpWarningSound();
            PlayOverspeedWarning();
            for (int i = 0; i < gearUpWarningSound.Length; i++)
            {
                gearUpWarningSound[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < stallWarning.Length; i++)
            {
                stallWarning[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < overspeedWarningSound.Length; i++)
            {
                overspeedWarningSound[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < gearDown.Length; i++)
            {
                gearDown[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < gearUp.Length; i++)
            {
                gearUp[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < flaps.Length; i++)
            {
                flaps[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < exitOpen.Length; i++)
            {
                exitOpen[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < exitClosed.Length; i++)
            {
                exitClosed[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < fuselageScrapeSound.Length; i++)
            {
                fuselageScrapeSound[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < leftWingScrapeSound.Length; i++)
            {
                leftWingScrapeSound[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
            for (int i = 0; i < windAudios.Length; i++)
            {
                windAudios[i].UpdateCustom(deltaTime, aircraftSoundVolume);
            }
        }
        // Crash and splash sounds sit outside the player check, so their volume keeps updating on
        // AI aircraft too.
        for (int i = 0; i < crashSound.Length; i++)
        {
            crashSound[i].UpdateCustom(deltaTime, aircraftSoundVolume);
        }
        for (int i = 0; i < splashSound.Length; i++)
        {
            splashSound[i].UpdateCustom(deltaTime, aircraftSoundVolume);
        }
    }

    /// <summary>
    /// Plays the warning when three things hold: altitude under 300 ft, throttle input under 0.5,
    /// and at least one landing gear not down and locked. For example, 250 ft with throttle 0.3 and
    /// one of three gears up plays it. The method returns after the first unlocked gear, so the
    /// sounds are triggered once per call. Unlike PlayOverspeedWarning, it has no branch that stops
    /// them.
    /// </summary>
    void PlayGearUpWarningSound()
    {
        if (gearUpWarningSound.Length > 0)
        {
            if (aircraft.instrumentsManager.GetAltitudeFeet(true) < 300 && aircraft.inputManager.GetInput(TGControllerSurface.THROTTLE) < 0.5f)
            {
                for (int i = 0; i < aircraft.landingGears.Length; i++)
                {
                    if (!aircraft.landingGears[i].IsDownAndLocked())
                    {
                        for (int j = 0; j < gearUpWarningSound.Length; j++)
                        {
                            gearUpWarningSound[j].PlaySounds(0, 0f);
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The caller decides the state: true triggers every stall sound, while false stops each audio
    /// source at once rather than letting the clip finish.
    /// </summary>
    public void PlayStallWarning(bool play)
    {
        if (play)
        {
            for (int i = 0; i < stallWarning.Length; i++)
            {
                stallWarning[i].PlaySounds(0, 0f);
            }
        }
        else
        {
            for (int i = 0; i < stallWarning.Length; i++)
            {
                stallWarning[i].audioSource.Stop();
            }
        }
    }

    /// <summary>
    /// Called from UpdateCustom on each player frame. The comparison is strict, so an airspeed
    /// exactly equal to maxIndicatedSpeedKnots falls to the stop branch.
    /// </summary>
    public void PlayOverspeedWarning()
    {
        if (aircraft.instrumentsManager.GetAirspeedKnots() > aircraft.maxIndicatedSpeedKnots)
        {
            for (int i = 0; i < overspeedWarningSound.Length; i++)
            {
                overspeedWarningSound[i].PlaySounds(0, 0f);
            }
        }
        else
        {
            for (int i = 0; i < overspeedWarningSound.Length; i++)
            {
                overspeedWarningSound[i].audioSource.Stop();
            }
        }
    }

    /// <summary>
    /// time is passed on as the start time in PlaySounds' second argument; the default 0 plays from
    /// the beginning.
    /// </summary>
    public void PlayGearDownSound(float time = 0f)
    {
        for (int i = 0; i < gearDown.Length; i++)
        {
            gearDown[i].PlaySounds(0f, time);
        }
    }

    public void PlayGearUpSound(float time = 0f)
    {
        for (int i = 0; i < gearUp.Length; i++)
        {
            gearUp[i].PlaySounds(0f, time);
        }
    }

    /// <summary>
    /// Walks the array in order, triggering each sound, and returns at the first one already
    /// playing. A running flap sound is therefore not restarted, and the sounds after it are
    /// skipped on this call.
    /// </summary>
    public void PlayFlapsSound()
    {
        for (int i = 0; i < flaps.Length; i++)
        {
            if (flaps[i].audioSource.isPlaying)
            {
                return;
            }
            flaps[i].PlaySounds(0, 0f);
        }
    }

    /// <summary>
    /// Same stop-at-first-playing rule as PlayFlapsSound, so repeated crash calls leave a running
    /// crash sound alone.
    /// </summary>
    public void PlayCrashSound()
    {
        for (int i = 0; i < crashSound.Length; i++)
        {
            if (crashSound[i].audioSource.isPlaying)
            {
                return;
            }
            crashSound[i].PlaySounds(0, 0f);
        }
    }

    /// <summary>
    /// Same rule again, so a splash already playing is not retriggered by repeated calls.
    /// </summary>
    public void PlaySplashSound()
    {
        for (int i = 0; i < splashSound.Length; i++)
        {
            if (splashSound[i].audioSource.isPlaying)
            {
                return;
            }
            splashSound[i].PlaySounds(0, 0f);
        }
    }

    /// <summary>
    /// TGDoors.SetReplayTime passes the seconds since the open event, so the clip resumes partway
    /// through during a replay.
    /// </summary>
    public void PlayDoorOpenSound(float time = 0f)
    {
        for (int i = 0; i < exitOpen.Length; i++)
        {
            exitOpen[i].PlaySounds(0f, time);
        }
    }

    /// <summary>
    /// During a replay TGDoors passes the time since the close event, matching the door's position
    /// in its movement.
    /// </summary>
    public void PlayDoorCloseSound(float time = 0f)
    {
        for (int i = 0; i < exitClosed.Length; i++)
        {
            exitClosed[i].PlaySounds(0f, time);
        }
    }

    /// <summary>
    /// Plays 0.5 s of the clip from a random start (start time -1), using the 3-argument
    /// TGGeneralSound.PlaySounds.
    /// </summary>
    public void PlayFuselageScrapeSound()
    {
        for (int i = 0; i < fuselageScrapeSound.Length; i++)
        {
            fuselageScrapeSound[i].PlaySounds(0f, -1f, 0.5f);
        }
    }
}
