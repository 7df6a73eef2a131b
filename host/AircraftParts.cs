using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers for the aircraft prefab builders: child objects, linear curves, blank art, particle
/// prefabs and the sound entries the aircraft's parts hold, made from the real components.
/// </summary>
public static class AircraftParts
{
    public static GameObject Child(Component parent, string name, Vector3 position, Vector3 euler = default(Vector3))
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.Euler(euler);
        return go;
    }

    /// <summary> A curve through (time, value) pairs with straight segments, as the inspector's linear tangents make. </summary>
    public static AnimationCurve Linear(params float[] tv)
    {
        int n = tv.Length / 2;
        var keys = new Keyframe[n];
        for (int i = 0; i < n; i++)
        {
            float slopeIn = i > 0 ? (tv[2 * i + 1] - tv[2 * i - 1]) / (tv[2 * i] - tv[2 * i - 2]) : 0f;
            float slopeOut = i < n - 1 ? (tv[2 * i + 3] - tv[2 * i + 1]) / (tv[2 * i + 2] - tv[2 * i]) : 0f;
            keys[i] = new Keyframe(tv[2 * i], tv[2 * i + 1], i > 0 ? slopeIn : slopeOut, i < n - 1 ? slopeOut : slopeIn);
        }
        return new AnimationCurve(keys);
    }

    /// <summary> A blank mesh renderer (the art is not written), sized by its mesh bounds. </summary>
    public static MeshRenderer Mesh(GameObject go, Vector3 size)
    {
        var mesh = new Mesh { name = go.name };
        mesh.bounds = new Bounds(Vector3.zero, size);
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        return go.AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// A particle effect prefab (an asset of its own): a NoSequence TGParticlesController playing one
    /// particle system.
    /// </summary>
    public static GameObject ParticlePrefab(string name, bool looping, bool jetBurner = false)
    {
        var root = new GameObject(name);
        var controller = root.AddComponent<TGParticlesController>();
        controller.myType = TGParticlesController.ControllerTypes.NoSequence;
        controller.childControllers = new TGParticlesController[0];
        var ps = Child(root.transform, "particles", Vector3.zero).AddComponent<ParticleSystem>();
        ps.gameObject.AddComponent<ParticleSystemRenderer>();
        var main = ps.main;
        main.loop = looping;
        main.playOnAwake = false;
        controller.childParticles = new[] { ps };
        if (jetBurner)
            root.AddComponent<JetEngineManager>().burnerParticleSystem = ps;
        return root;
    }

    public static TGParticlesConfig Fx(TGAircraft aircraft, Transform holder, GameObject prefab, bool looping)
    {
        return new TGParticlesConfig
        {
            aircraft = aircraft,
            myTransform = holder,
            particlePrefab = prefab,
            particleLocalScale = Vector3.one,
            looping = looping,
            renderSpace = ParticleSystemRenderSpace.World,
        };
    }

    public static AudioSource Source(GameObject holder, bool loop)
    {
        var source = holder.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = loop;
        return source;
    }

    /// <summary> Blank clips named as the sound bank would name them (length as the recordings last). </summary>
    public static AudioClip[] Clips(string name, float length = 1f)
    {
        return new[] { new AudioClip { name = name, length = length } };
    }

    public static TGGeneralSound Sound(TGAircraft aircraft, GameObject holder, string clip, bool loop = false, float length = 1f,
        TGGeneralSound.GroundSoundFlags flags = TGGeneralSound.GroundSoundFlags.NoFlag)
    {
        return new TGGeneralSound
        {
            aircraft = aircraft,
            audioSource = Source(holder, loop),
            audioClips = Clips(clip, length),
            minimumVolume = 0.5f, maximumVolume = 1f,
            minimumRate = 0.9f, maximumRate = 1.1f,
            minimumSpeed = 5f, maximumSpeed = 150f,
            volumeCurve = new AnimationCurve(),
            pitchCurve = new AnimationCurve(),
            groundSoundFlags = flags,
            initialVolume = 1f,
        };
    }

    public static TGGeneralSound[] Sounds(params TGGeneralSound[] sounds) { return sounds; }

    public static TGEngineSound EngineSound(GameObject holder, string clip, bool loop, float length = 1f)
    {
        return new TGEngineSound
        {
            audioSource = Source(holder, loop),
            audioClips = Clips(clip, length),
            volumeCurve = Linear(0f, 0.3f, 1f, 1f),
            pitchCurve = Linear(0f, 0.5f, 1f, 1.3f),
            soundDirection = Quaternion.identity,
            maximumVolume = 1f,
            myTransform = holder.transform,
        };
    }

    public static T[] Array<T>(List<T> list) { return list.ToArray(); }
}
