/*
 * Plays and updates an engine's audio as six groups of TGEngineSound objects. StartCustom must run
 * first so that each sound in every group is initialised. Each UpdateCustom turns the engine's RPM
 * into a 0..1 ratio and passes it to the jet whine group and to either the combustion group or the
 * non-combustion group. The engineAudioOn flag picks which of those two groups is updated; only
 * PlayEngineSounds sets it and only PlayShutdownSounds clears it. The start and shutdown methods
 * return a configured time, or 0 when they play nothing.
 */
using UnityEngine;

public class TGEngineSoundManager : MonoBehaviour
{
    public TGEngineSound[] combustionSounds;
    public TGEngineSound[] starterSounds;
    public TGEngineSound[] combustionStartSounds;
    public TGEngineSound[] shutDownSounds;
    public TGEngineSound[] jetWhineSounds;
    public TGEngineSound[] nonCombustionSounds;
    public TGEngine engine;

    float rpmRatio;
    public float startupTime;
    public float nonCombustionStartupTime;
    public float combustionStartTime;
    public float stopTime;

    bool engineAudioOn;

    public void StartCustom()
    {
        for (int i = 0; i < combustionSounds.Length; i++)
        {
            combustionSounds[i].StartCustom();
        }
        for (int i = 0; i < starterSounds.Length; i++)
        {
            starterSounds[i].StartCustom();
        }
        for (int i = 0; i < combustionStartSounds.Length; i++)
        {
            combustionStartSounds[i].StartCustom();
        }
        for (int i = 0; i < shutDownSounds.Length; i++)
        {
            shutDownSounds[i].StartCustom();
        }
        for (int i = 0; i < jetWhineSounds.Length; i++)
        {
            jetWhineSounds[i].StartCustom();
        }
        for (int i = 0; i < nonCombustionSounds.Length; i++)
        {
            nonCombustionSounds[i].StartCustom();
        }
    }

    public void UpdateCustom(float volume)
    {
        // The ratio is clamped, so 9000 RPM against a MaxRPM of 6000 gives 1, not 1.5, and a
        // negative RPM gives 0.
        rpmRatio = Mathf.Clamp01(engine.CurrentRPM / engine.MaxRPM);

        // The two sound groups are exclusive: combustion sounds are updated while engine audio is
        // on, and non-combustion sounds while it is off.
        if (engineAudioOn)
        {
            for (int i = 0; i < combustionSounds.Length; i++)
            {
                combustionSounds[i].UpdateCustom(rpmRatio, volume);
            }
        }
        else
        {
            for (int i = 0; i < nonCombustionSounds.Length; i++)
            {
                nonCombustionSounds[i].UpdateCustom(rpmRatio, volume);
            }
        }
        // Jet whine is updated in every state, so its pitch and volume keep following RPM during
        // spool-down after shutdown.
        for (int i = 0; i < jetWhineSounds.Length; i++)
        {
            jetWhineSounds[i].UpdateCustom(rpmRatio, volume);
        }
    }

    public void PlayEngineSounds()
    {
        // For the player aircraft with a negative fuel capacity this returns early, leaving
        // engineAudioOn unchanged and playing nothing.
        if (engine.aircraft.isPlayer && engine.aircraft.fuelManager.currentCapacity < 0)
            return;

        engineAudioOn = true;

        for (int i = 0; i < combustionSounds.Length; i++)
        {
            combustionSounds[i].PlaySound(true);
        }
        for (int i = 0; i < jetWhineSounds.Length; i++)
        {
            jetWhineSounds[i].PlaySound(true);
        }
    }

    /// <summary>
    /// Returns the time of the group it plays: nonCombustionStartupTime when fuel is 0 or less,
    /// otherwise startupTime. Returns 0 with no sound when engine audio is already on.
    /// </summary>
    public float PlayStartSounds()
    {
        if (!engineAudioOn)
        {
            if (engine.aircraft.fuelManager.currentCapacity <= 0)
            {
                for (int i = 0; i < nonCombustionSounds.Length; i++)
                {
                    nonCombustionSounds[i].PlaySound(true);
                }
                return nonCombustionStartupTime;
            }
            else
            {
                for (int i = 0; i < starterSounds.Length; i++)
                {
                    starterSounds[i].PlaySound(true);
                }
                return startupTime;
            }
        }
        return 0;
    }

    /// <summary>
    /// Plays the ignition and jet whine sounds only when fuel is above 0. It does not set
    /// engineAudioOn, so PlayEngineSounds must still be called to switch UpdateCustom to the
    /// combustion group.
    /// </summary>
    public float PlayCombustionStartSounds()
    {
        if (engine.aircraft.fuelManager.currentCapacity > 0)
        {
            for (int i = 0; i < combustionStartSounds.Length; i++)
            {
                combustionStartSounds[i].PlaySound(true);
            }
            for (int i = 0; i < jetWhineSounds.Length; i++)
            {
                jetWhineSounds[i].PlaySound(true);
            }
            return combustionStartTime;
        }
        return 0;
    }

    public float PlayShutdownSounds()
    {
        // The flag makes a second shutdown call return 0 without replaying the shutdown sounds.
        if (engineAudioOn)
        {
            // The flag is cleared before the loops stop, so the next UpdateCustom drives the
            // non-combustion group.
            engineAudioOn = false;
            for (int i = 0; i < shutDownSounds.Length; i++)
            {
                shutDownSounds[i].PlaySound(true);
            }
            StopEngineSounds();
            return stopTime;
        }
        return 0;
    }

    /// <summary>
    /// Stops only the combustion and jet whine loops and leaves engineAudioOn as it is. Callers
    /// that need the flag cleared must go through PlayShutdownSounds.
    /// </summary>
    public void StopEngineSounds()
    {
        for (int i = 0; i < combustionSounds.Length; i++)
        {
            combustionSounds[i].PlaySound(false);
        }
        for (int i = 0; i < jetWhineSounds.Length; i++)
        {
            jetWhineSounds[i].PlaySound(false);
        }
    }
}
