using UnityEngine;

/// <summary>
/// Holds the fuel load and drains it while dumping, with a particle effect.
/// </summary>
public class TGFuelManager : MonoBehaviour
{
    /// <summary>
    /// The maximum tanks fuel capacity.
    /// </summary>
    public float maxCapacity;

    /// <summary>
    /// The current fuel capacity.
    /// </summary>
    public float currentCapacity;

    /// <summary>
    /// The fuel dump rate.
    /// </summary>
    public float fuelDumpRate;

    /// <summary>
    /// The fuel dump vfx.
    /// </summary>
    public TGParticlesConfig fuelDump;

    bool dumpingFuel;
    bool emitting;

    Transform myTransform;

    public void StartCustom(float fuelCapacity)
    {
        currentCapacity = fuelCapacity;
        emitting = false;
        myTransform = GetComponent<Transform>();
    }

    /// <summary>
    /// Updates this fuel manager.
    /// </summary>
    public void UpdateCustom()
    {
        // Each update removes a fixed fraction of the maximum, independent of frame time. For
        // example, 10000 × 0.001 removes 10 per update. Capacity can go below zero, which then
        // ends the dump effect.
        if (dumpingFuel && currentCapacity >= 0)
        {
            fuelDump.Play(myTransform.position);
            if (currentCapacity > 0)
            {
                currentCapacity -= maxCapacity * fuelDumpRate;
            }
        }
        else if (emitting)
        {
            fuelDump.Stop(ParticleSystemStopBehavior.StopEmitting);
            emitting = false;
        }

    }
    /// <summary>
    /// Sets the fuel dump state.
    /// </summary>
    public bool SetFuelDump(bool dump)
    {
        // A zero dump rate means this aircraft cannot dump, so the request is refused and false is
        // returned.
        dumpingFuel = dump && !Mathf.Approximately(fuelDumpRate, 0);
        // Only a start sets emitting; UpdateCustom clears it when it stops the effect.
        emitting |= dumpingFuel;
        return dumpingFuel;
    }

    /// <summary>
    /// Indicates that this plane can dump fuel.
    /// </summary>
    public bool CanDumpFuel()
    {
        return !Mathf.Approximately(fuelDumpRate, 0);
    }

    /// <summary>
    /// Gets the fuel normalized between 0 and 1.
    /// </summary>
    public float GetFuelNormalized()
    {
        return currentCapacity / maxCapacity;
    }
}
