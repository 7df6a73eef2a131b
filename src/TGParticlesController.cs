/*
 * Plays particle effects as a tree of controllers: Play activates the GameObject, starts the
 * optional audio, then acts according to myType, either passing the position down to child
 * controllers or driving its own ParticleSystems directly. Standard plays every child, Random
 * plays a set of distinct children, Linear plays every child several times at growing offsets,
 * Distance plays nothing, and NoSequence moves and fires childParticles. Stop follows the same
 * split, recursing into children or stopping the particles, and leaves the GameObject active.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TGParticlesController : MonoBehaviour
{
    public enum EffectTypes { wake, water, waterspeed, dirt, concrete, touchdown, contrail, startup, landrotorwash, waterrotorwash, vaportrail_l, vaportrail_r, l_wingtipvortice, r_wingtipvortice, fueldump, enginefire, enginedamage, engineoilleak, skidpavement, snowskitrack, wheelsnowspray, wheelwetspray, wetenginewash, snowenginewash, waterballastdrain, pistonfailure, killed, windshield_rain_effect_available, afterburner };

    /// <summary>
    /// NoSequence is the only type that uses childParticles; every other type works through
    /// childControllers in both Play and Stop.
    /// </summary>
    public enum ControllerTypes { StandardSequence, RandomSequence, LinearSequence, DistanceSequence, NoSequence };
    public ControllerTypes myType;

    public TGParticlesController[] childControllers;
    public ParticleSystem[] childParticles;

    public Vector2 lifetime;
    public Vector2 delay;

    public Vector3 minOffset;
    public Vector3 maxOffset;

    public Vector2 frequency;

    public Vector2 randomCount;

    public float distance;
    public AudioSource fxaudio;

    //plays the system at a certain position
    public void Play(Vector3 worldPosition)
    {
        gameObject.SetActive(true);

        if (fxaudio != null)
        {
            fxaudio.Play();
        }

        switch (myType)
        {
            //when playing, it plays all child controllers
            case ControllerTypes.StandardSequence:
                for (int i = 0; i < childControllers.Length; i++)
                {
                    childControllers[i].Play(worldPosition);
                }
                break;
            //plays a certain amount of controllers that haven't been played before
            case ControllerTypes.RandomSequence:
                // The int overload of Random.Range excludes its maximum, so randomCount (1, 4)
                // yields 1 to 3 children; equal bounds yield exactly that value.
                int count = Random.Range((int)randomCount.x, (int)randomCount.y);

                // Clamping to the child count lets the loop below finish, since it can only
                // collect as many distinct indexes as there are children.
                if (count > childControllers.Length)
                    count = childControllers.Length;

                List<int> playedIndexes = new List<int>();

                // Draws random indexes and keeps only unseen ones until count distinct children
                // are chosen.
                do
                {
                    int index = Random.Range(0, childControllers.Length);

                    if (!playedIndexes.Contains(index))
                        playedIndexes.Add(index);

                } while (playedIndexes.Count < count);

                for (int i = 0; i < playedIndexes.Count; i++)
                {
                    childControllers[playedIndexes[i]].Play(worldPosition);
                }
                break;
            //plays a certain amount of controllers in a linear distance forward
            case ControllerTypes.LinearSequence:
                // The maximum is excluded here too, so frequency (2, 5) gives 2 to 4 repetitions.
                int total = Random.Range((int)frequency.x, (int)frequency.y);

                for (int j = 0; j < total; j++)
                {
                    for (int i = 0; i < childControllers.Length; i++)
                    {
                        // The random offset is added in world space and scaled by j + 1, so an
                        // offset of (0, 0, 5) places repetitions at 5, 10 and 15.
                        childControllers[i].Play(worldPosition + new Vector3(Random.Range(minOffset.x, maxOffset.x), Random.Range(minOffset.y, maxOffset.y), Random.Range(minOffset.z, maxOffset.z)) * (j + 1));
                    }
                }
                break;
            //plays controllers as it flies by them
            case ControllerTypes.DistanceSequence:
                break;
            //plays no controllers
            case ControllerTypes.NoSequence:
                for (int i = 0; i < childParticles.Length; i++)
                {
                    childParticles[i].transform.position = worldPosition;

                    // Looping systems are started with their children, while non-looping ones emit
                    // a single particle per call.
                    if (childParticles[i].main.loop)
                    {
                        childParticles[i].Play(true);
                    }
                    else
                    {
                        childParticles[i].Emit(1);
                    }
                }
                break;
        }
    }

    //stops the system at a certain behaviour
    public void Stop(ParticleSystemStopBehavior behaviour)
    {
        if (fxaudio != null)
        {
            fxaudio.Stop();
        }

        if (myType == ControllerTypes.NoSequence)
        {
            for (int i = 0; i < childParticles.Length; i++)
            {
                // Passing true stops each system's child systems as well, using the given stop
                // behaviour.
                childParticles[i].Stop(true, behaviour);
            }
        }
        else
        {
            for (int i = 0; i < childControllers.Length; i++)
            {
                childControllers[i].Stop(behaviour);
            }
        }

    }
}
