/*
 * Extension methods that set up a ParticleSystem from script by writing into its main, emission,
 * collision, shape and over-lifetime modules. Most settings come as overload families: a single
 * float uses the same value for both bounds, a Vector2 supplies x and y as the two bounds, and
 * both forward to a two-float version that does the work. Those range setters go through
 * SetCurveConstants, which turns a pair of bounds into a Constant or TwoConstants MinMaxCurve.
 * Several setters also switch their module on, and the three-axis rotation and velocity setters
 * switch their feature off when every bound is zero.
 */
using UnityEngine;

using Debug = System.Diagnostics.Debug;

using ParticleSystemCurveMode = UnityEngine.ParticleSystemCurveMode;
using ParticleSystemGradientMode = UnityEngine.ParticleSystemGradientMode;
using ParticleSystemAnimationMode = UnityEngine.ParticleSystemAnimationMode;
using ParticleSystemAnimationType = UnityEngine.ParticleSystemAnimationType;
using ParticleSystemSimulationSpace = UnityEngine.ParticleSystemSimulationSpace;
using ParticleSystemScalingMode = UnityEngine.ParticleSystemScalingMode;
using ParticleSystemCollisionType = UnityEngine.ParticleSystemCollisionType;

using Burst = UnityEngine.ParticleSystem.Burst;
using Gradient = UnityEngine.Gradient;
using MainModule = UnityEngine.ParticleSystem.MainModule;
using MinMaxCurve = UnityEngine.ParticleSystem.MinMaxCurve;
using MinMaxGradient = UnityEngine.ParticleSystem.MinMaxGradient;
using GradientAlphaKey = UnityEngine.GradientAlphaKey;
using GradientColorKey = UnityEngine.GradientColorKey;
using ColorOverLifetimeModule = UnityEngine.ParticleSystem.ColorOverLifetimeModule;
using VelocityOverLifetimeModule = UnityEngine.ParticleSystem.VelocityOverLifetimeModule;
using RotationOverLifetimeModule = UnityEngine.ParticleSystem.RotationOverLifetimeModule;
using SizeOverLifetimeModule = UnityEngine.ParticleSystem.SizeOverLifetimeModule;
using TextureSheetAnimationModule = UnityEngine.ParticleSystem.TextureSheetAnimationModule;
using CollisionModule = UnityEngine.ParticleSystem.CollisionModule;
using EmissionModule = UnityEngine.ParticleSystem.EmissionModule;
using ShapeModule = UnityEngine.ParticleSystem.ShapeModule;
using LimitVelocityOverLifetimeModule = UnityEngine.ParticleSystem.LimitVelocityOverLifetimeModule;

public static class TGParticleSystemExtension
{
    // Start Functions

    public static MinMaxCurve SetCurveConstants(
        MinMaxCurve curve,
        float constant1,
        float constant2)
    {
        // Bounds within Mathf.Approximately of each other collapse to one constant, so (3, 3)
        // gives Constant 3, while (2, 1) gives TwoConstants with min 1 and max 2 whatever order
        // they arrive in.
        if (Mathf.Approximately(constant1, constant2))
        {
            curve.mode = ParticleSystemCurveMode.Constant;
            curve.constant = constant1;
        }
        else
        {
            curve.mode = ParticleSystemCurveMode.TwoConstants;
            curve.constantMin = Mathf.Min(constant1, constant2);
            curve.constantMax = Mathf.Max(constant1, constant2);
        }
        // MinMaxCurve is a struct, so the change lives only in this returned copy; each caller
        // must assign the result back to the module property for it to take effect.
        return curve;
    }

    /// <summary>
    /// Replaces the curve with a straight ramp over normalized time, 0 at time 0 and 1 at time 1,
    /// scaled by end; with end 2 the value is 0 at time 0, 1 at 0.5 and 2 at 1.
    /// </summary>
    public static MinMaxCurve SetCurveLinear(
        MinMaxCurve curve,
        float end)
    {
        curve.mode = ParticleSystemCurveMode.Curve;
        curve.curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
        curve.curveMultiplier = end;
        return curve;
    }

    public static void SetDuration(
        this ParticleSystem particleSystem,
        Vector2 duration)
    {
        // Unlike the other Vector2 overloads, which store both bounds so the system varies the
        // value, this picks one duration with Random.Range when called; (2, 5) might set 2.7 now
        // and 4.1 on the next call.
        SetDuration(particleSystem, Random.Range(duration.x, duration.y));
    }

    public static void SetDuration(
        this ParticleSystem particleSystem,
        float duration)
    {
        // The main module is a struct that writes through to its particle system, so setting a
        // plain property needs no reassignment; only MinMaxCurve and MinMaxGradient values must be
        // written back.
        var main = particleSystem.main;
        main.duration = duration;
    }

    public static void SetStartDelay(
        this ParticleSystem particleSystem,
        float delay)
    {
        // Passing the same delay as both bounds makes SetCurveConstants store a Constant curve;
        // the same pattern holds for every single-float overload here.
        SetStartDelay(particleSystem, delay, delay);
    }

    public static void SetStartDelay(
        this ParticleSystem particleSystem,
        Vector2 delay)
    {
        SetStartDelay(particleSystem, delay.x, delay.y);
    }

    public static void SetStartDelay(
        this ParticleSystem particleSystem,
        float delay1,
        float delay2)
    {
        var main = particleSystem.main;
        // Starting from the existing startDelay curve and assigning the returned copy back changes
        // only its mode and constants.
        main.startDelay = SetCurveConstants(main.startDelay, delay1, delay2);
    }

    public static void SetStartSpeed(
        this ParticleSystem particleSystem,
        float speed)
    {
        // Same value twice gives a fixed start speed rather than a range.
        SetStartSpeed(particleSystem, speed, speed);
    }

    public static void SetStartSpeed(
        this ParticleSystem particleSystem,
        Vector2 speed)
    {
        // x and y become the two bounds of a random start speed, in either order.
        SetStartSpeed(particleSystem, speed.x, speed.y);
    }

    public static void SetStartSpeed(
        this ParticleSystem particleSystem,
        float speed1,
        float speed2)
    {
        var main = particleSystem.main;
        main.startSpeed = SetCurveConstants(main.startSpeed, speed1, speed2);
    }

    public static void Set3DStartRotationEnabled(
        this ParticleSystem particleSystem,
        bool enable)
    {
        var main = particleSystem.main;
        // Toggles only the flag; the per-axis rotation curves keep whatever values they held.
        main.startRotation3D = enable;
    }

    public static void Set3DStartRotation(
        this ParticleSystem particleSystem,
        float x,
        float y,
        float z)
    {
        // Fixed angle per axis: each repeated pair collapses to a Constant curve.
        Set3DStartRotation(
            particleSystem,
            x, x,
            y, y,
            z, z);
    }

    public static void Set3DStartRotation(
        this ParticleSystem particleSystem,
        Vector2 rotationX,
        Vector2 rotationY,
        Vector2 rotationZ)
    {
        Set3DStartRotation(
            particleSystem,
            rotationX.x, rotationX.y,
            rotationY.x, rotationY.y,
            rotationZ.x, rotationZ.y);
    }

    public static void Set3DStartRotation(
        this ParticleSystem particleSystem,
        float rotationX1, float rotationX2,
        float rotationY1, float rotationY2,
        float rotationZ1, float rotationZ2)
    {
        var main = particleSystem.main;

        // When all six bounds are near zero the X, Y and Z curves are left untouched and only the
        // 3D flag is cleared, so the system goes back to its single startRotation curve.
        if (Mathf.Approximately(rotationX1, 0.0f) &&
            Mathf.Approximately(rotationX2, 0.0f) &&
            Mathf.Approximately(rotationY1, 0.0f) &&
            Mathf.Approximately(rotationY2, 0.0f) &&
            Mathf.Approximately(rotationZ1, 0.0f) &&
            Mathf.Approximately(rotationZ2, 0.0f))
        {
            main.startRotation3D = false;
        }
        else
        {
            // Any non-zero bound turns 3D rotation on and writes all three axes; X bounds (0, 90)
            // give TwoConstants 0 to 90, while Z bounds (45, 45) give Constant 45.
            main.startRotation3D = true;
            main.startRotationX = SetCurveConstants(
                main.startRotationX, rotationX1, rotationX2);
            main.startRotationY = SetCurveConstants(
                main.startRotationY, rotationY1, rotationY2);
            main.startRotationZ = SetCurveConstants(
                main.startRotationZ, rotationZ1, rotationZ2);
        }
    }

    public static void SetStartLifetime(
        this ParticleSystem particleSystem,
        float lifetime)
    {
        SetStartLifetime(particleSystem, lifetime, lifetime);
    }

    public static void SetStartLifetime(
        this ParticleSystem particleSystem,
        Vector2 lifetime)
    {
        SetStartLifetime(particleSystem, lifetime.x, lifetime.y);
    }

    public static void SetStartLifetime(
        this ParticleSystem particleSystem,
        float lifetime1,
        float lifetime2)
    {
        var main = particleSystem.main;
        // Each bound is raised to at least 0.1 before the curve is built, so lifetime cannot be
        // zero or negative: (0, 2) becomes TwoConstants 0.1 to 2, and (-1, 0) becomes Constant 0.1
        // because both bounds clamp to the same value.
        main.startLifetime = SetCurveConstants(
            main.startLifetime,
            Mathf.Max(lifetime1, 0.1f),
            Mathf.Max(lifetime2, 0.1f));
    }

    public static void Set3DStartSizeEnabled(
        this ParticleSystem particleSystem,
        bool enable)
    {
        var main = particleSystem.main;
        // Toggles only the flag; the X, Y and Z size curves keep their values.
        main.startSize3D = enable;
    }

    public static void Set3DStartSize(
        this ParticleSystem particleSystem,
        Vector2 startSizeX,
        Vector2 startSizeY,
        Vector2 startSizeZ)
    {
        // Each Vector2 supplies one axis's bounds, x as one end and y as the other.
        Set3DStartSize(
            particleSystem,
            startSizeX.x, startSizeX.y,
            startSizeY.x, startSizeY.y,
            startSizeZ.x, startSizeZ.y);
    }

    public static void Set3DStartSize(
        this ParticleSystem particleSystem,
        float startSizeX1, float startSizeX2,
        float startSizeY1, float startSizeY2,
        float startSizeZ1, float startSizeZ2)
    {
        var main = particleSystem.main;
        // There is no all-zero check here, unlike the rotation and velocity setters: 3D size is
        // always switched on and all three axes written, even when every bound is zero.
        main.startSize3D = true;
        main.startSizeX = SetCurveConstants(
            main.startSizeX, startSizeX1, startSizeX2);
        main.startSizeY = SetCurveConstants(
            main.startSizeY, startSizeY1, startSizeY2);
        main.startSizeZ = SetCurveConstants(
            main.startSizeZ, startSizeZ1, startSizeZ2);
    }

    public static void SetGravityModifier(
        this ParticleSystem particleSystem,
        float gravity)
    {
        SetGravityModifier(particleSystem, gravity, gravity);
    }

    public static void SetGravityModifier(
        this ParticleSystem particleSystem,
        Vector2 gravity)
    {
        SetGravityModifier(particleSystem, gravity.x, gravity.y);
    }

    public static void SetGravityModifier(
        this ParticleSystem particleSystem,
        float gravity1,
        float gravity2)
    {
        var main = particleSystem.main;
        // Bounds are used as given, with no clamping, so negative values reach the gravity
        // modifier unchanged.
        main.gravityModifier = SetCurveConstants(
            main.gravityModifier, gravity1, gravity2);
    }

    public static void SetStartRotation(
        this ParticleSystem particleSystem,
        float rotation)
    {
        SetStartRotation(particleSystem, rotation, rotation);
    }

    public static void SetStartRotation(
        this ParticleSystem particleSystem,
        Vector2 rotation)
    {
        SetStartRotation(particleSystem, rotation.x, rotation.y);
    }

    public static void SetStartRotation(
        this ParticleSystem particleSystem,
        float rotation1,
        float rotation2)
    {
        var main = particleSystem.main;
        // Clearing startRotation3D makes the system use this single startRotation curve instead of
        // the X, Y and Z curves written by Set3DStartRotation; a later non-zero Set3DStartRotation
        // call switches it back.
        main.startRotation3D = false;
        main.startRotation = SetCurveConstants(
            main.startRotation, rotation1, rotation2);
    }

    public static void SetStartColor(
        this ParticleSystem particleSystem,
        Color color)
    {
        // Start Color
        var main = particleSystem.main;
        // startColor is copied out, switched to a single fixed colour and written back, since
        // MinMaxGradient is a struct; any gradient or colour range it held stops being used.
        MinMaxGradient gradient = main.startColor;
        gradient.mode = ParticleSystemGradientMode.Color;
        gradient.color = color;
        main.startColor = gradient;
    }

    public static void SetLooping(
        this ParticleSystem particleSystem,
        bool loop)
    {
        var main = particleSystem.main;
        main.loop = loop;
    }

    public static void SetMaxParticles(
        this ParticleSystem particleSystem,
        int max)
    {
        var main = particleSystem.main;
        // The value is passed through unchanged, with no range check.
        main.maxParticles = max;
    }

    public static void SetSimulationSpace(
        this ParticleSystem particleSystem,
        ParticleSystemSimulationSpace space)
    {
        var main = particleSystem.main;
        main.simulationSpace = space;
    }

    public static void SetPlayOnAwake(
        this ParticleSystem particleSystem,
        bool playOnAwake)
    {
        var main = particleSystem.main;
        main.playOnAwake = playOnAwake;
    }

    public static void SetScalingMode(
        this ParticleSystem particleSystem,
        ParticleSystemScalingMode mode)
    {
        var main = particleSystem.main;
        main.scalingMode = mode;
    }

    public static void SetCollisionEnabled(
        this ParticleSystem particleSystem,
        bool enable)
    {
        CollisionModule col = particleSystem.collision;
        // Toggles collision only; type and bounce keep their current settings.
        col.enabled = enable;
    }

    public static void SetCollisionBounce(
        this ParticleSystem particleSystem,
        float bounce)
    {
        CollisionModule col = particleSystem.collision;
        // Setting a bounce also enables collision and forces World collision type, replacing a
        // Planes setup; the bounce is stored as a Constant curve.
        col.enabled = true;
        col.type = ParticleSystemCollisionType.World;
        col.bounce = SetCurveConstants(col.bounce, bounce, bounce);
    }

    public static void SetEmissionEnabled(
        this ParticleSystem particleSystem,
        bool enable)
    {
        EmissionModule em = particleSystem.emission;
        // Toggles emission only; rate and bursts are kept.
        em.enabled = enable;
    }

    public static void SetEmissionRateOverTime(
        this ParticleSystem particleSystem,
        float particlesPerSecond)
    {
        // One rate for both bounds gives a steady Constant emission rate.
        SetEmissionRateOverTime(
            particleSystem,
            particlesPerSecond,
            particlesPerSecond);
    }

    public static void SetEmissionRateOverTime(
        this ParticleSystem particleSystem,
        Vector2 particlesPerSecond)
    {
        SetEmissionRateOverTime(
            particleSystem,
            particlesPerSecond.x,
            particlesPerSecond.y);
    }

    public static void SetEmissionRateOverTime(
        this ParticleSystem particleSystem,
        float particlesPerSecond1,
        float particlesPerSecond2)
    {
        EmissionModule em = particleSystem.emission;
        // Setting a rate always turns emission on, even for a rate of 0, which emits nothing over
        // time while bursts still fire.
        em.enabled = true;
        em.rateOverTime = SetCurveConstants(
            em.rateOverTime,
            particlesPerSecond1,
            particlesPerSecond2);
    }

    public static void SetEmissionBurstFirstParticle(
        this ParticleSystem particleSystem)
    {
        // SetBursts replaces the whole burst list with this one entry, dropping any earlier
        // bursts; it emits exactly one particle at time 0, with a cycle count of 1 so it does not
        // repeat. Emission is not enabled here, so pair it with SetEmissionEnabled or a rate
        // setter if the module is off.
        particleSystem.emission.SetBursts(new Burst[]
        {
            new Burst(0.0f, /* time */
                (short)1, /* minCount */
                (short)1, /* maxCount */
                1, /* cycleCount */
                0.0f) /* repeatInterval */
        });
    }

    public static void SetVelocityOverLifetimeEnabled(
        this ParticleSystem particleSystem,
        bool enable)
    {
        VelocityOverLifetimeModule vol = particleSystem.velocityOverLifetime;
        // Toggles the module only; the x, y and z curves keep their values.
        vol.enabled = enable;
    }

    public static void SetVelocityOverLifetime(
        this ParticleSystem particleSystem,
        float velocityX,
        float velocityY,
        float velocityZ)
    {
        // Fixed velocity per axis; each repeated pair collapses to a Constant curve.
        SetVelocityOverLifetime(
            particleSystem,
            velocityX, velocityX,
            velocityY, velocityY,
            velocityZ, velocityZ);
    }

    public static void SetVelocityOverLifetime(
        this ParticleSystem particleSystem,
        Vector2 velocityX,
        Vector2 velocityY,
        Vector2 velocityZ)
    {
        SetVelocityOverLifetime(
            particleSystem,
            velocityX.x, velocityX.y,
            velocityY.x, velocityY.y,
            velocityZ.x, velocityZ.y);
    }

    public static void SetVelocityOverLifetime(
        this ParticleSystem particleSystem,
        float velocityX1, float velocityX2,
        float velocityY1, float velocityY2,
        float velocityZ1, float velocityZ2)
    {
        VelocityOverLifetimeModule vol = particleSystem.velocityOverLifetime;

        // All six bounds near zero switches the module off and leaves x, y and z as they were; any
        // non-zero bound turns it on and rewrites all three axes.
        if (Mathf.Approximately(velocityX1, 0.0f) &&
            Mathf.Approximately(velocityX2, 0.0f) &&
            Mathf.Approximately(velocityY1, 0.0f) &&
            Mathf.Approximately(velocityY2, 0.0f) &&
            Mathf.Approximately(velocityZ1, 0.0f) &&
            Mathf.Approximately(velocityZ2, 0.0f))
        {
            vol.enabled = false;
        }
        else
        {
            vol.enabled = true;
            vol.x = SetCurveConstants(vol.x, velocityX1, velocityX2);
            // y bounds (1, 3) give TwoConstants 1 to 3, while (0, 0) on an axis gives Constant 0.
            vol.y = SetCurveConstants(vol.y, velocityY1, velocityY2);
            vol.z = SetCurveConstants(vol.z, velocityZ1, velocityZ2);
        }
    }

    public static void SetRotationOverLifetimeEnabled(
        this ParticleSystem particleSystem,
        bool enable)
    {
        RotationOverLifetimeModule rol = particleSystem.rotationOverLifetime;
        // Toggles the module only; separateAxes and the curves are left as they are.
        rol.enabled = enable;
    }

    public static void SetRotationOverLifetime(
        this ParticleSystem particleSystem,
        Vector3 rotation)
    {
        // A Vector3 means one fixed rate per axis, while the Vector2 overload below takes a range
        // per axis.
        SetRotationOverLifetime(
            particleSystem,
            rotation.x,
            rotation.y,
            rotation.z);
    }

    public static void SetRotationOverLifetime(
        this ParticleSystem particleSystem,
        float rotationX,
        float rotationY,
        float rotationZ)
    {
        SetRotationOverLifetime(
            particleSystem,
            rotationX, rotationX,
            rotationY, rotationY,
            rotationZ, rotationZ);
    }

    public static void SetRotationOverLifetime(
        this ParticleSystem particleSystem,
        Vector2 rotationX,
        Vector2 rotationY,
        Vector2 rotationZ)
    {
        SetRotationOverLifetime(
            particleSystem,
            rotationX.x, rotationX.y,
            rotationY.x, rotationY.y,
            rotationZ.x, rotationZ.y);
    }

    public static void SetRotationOverLifetime(
        this ParticleSystem particleSystem,
        float rotationX1, float rotationX2,
        float rotationY1, float rotationY2,
        float rotationZ1, float rotationZ2)
    {
        RotationOverLifetimeModule rol = particleSystem.rotationOverLifetime;

        if (Mathf.Approximately(rotationX1, 0.0f) &&
            Mathf.Approximately(rotationX2, 0.0f) &&
            Mathf.Approximately(rotationY1, 0.0f) &&
            Mathf.Approximately(rotationY2, 0.0f) &&
            Mathf.Approximately(rotationZ1, 0.0f) &&
            Mathf.Approximately(rotationZ2, 0.0f))
        {
            // As with velocity, all-zero bounds switch the module off without touching the curves.
            rol.enabled = false;
        }
        else
        {
            rol.enabled = true;
            // separateAxes must be on for x and y to be used; with it off, only the z curve drives
            // rotation.
            rol.separateAxes = true;
            rol.x = SetCurveConstants(rol.x, rotationX1, rotationX2);
            rol.y = SetCurveConstants(rol.y, rotationY1, rotationY2);
            rol.z = SetCurveConstants(rol.z, rotationZ1, rotationZ2);
        }
    }

    public static void SetShapeModuleEnabled(
        this ParticleSystem particleSystem,
        bool enable)
    {
        ShapeModule shape = particleSystem.shape;
        // Toggles the shape module only; shape type, scale and position are kept.
        shape.enabled = enable;
    }

    public static void SetShapeShape(
        this ParticleSystem particleSystem,
        ParticleSystemShapeType shapeType)
    {
        ShapeModule shape = particleSystem.shape;
        // Sets the emitter shape without enabling the module.
        shape.shapeType = shapeType;
    }

    public static void SetShapeScale(
        this ParticleSystem particleSystem,
        float scaleX,
        float scaleY,
        float scaleZ)
    {
        // Builds a Vector3 and forwards it to the Vector3 overload.
        SetShapeScale(particleSystem, new Vector3(scaleX, scaleY, scaleZ));
    }

    public static void SetShapeScale(
        this ParticleSystem particleSystem,
        Vector3 scale)
    {
        ShapeModule shape = particleSystem.shape;
        // Writes scale directly and does not enable the shape module.
        shape.scale = scale;
    }

    public static void SetShapePosition(
        this ParticleSystem particleSystem,
        float positionX,
        float positionY,
        float positionZ)
    {
        SetShapePosition(
            particleSystem,
            new Vector3(positionX, positionY, positionZ));
    }

    public static void SetShapePosition(
        this ParticleSystem particleSystem,
        Vector3 position)
    {
        ShapeModule shape = particleSystem.shape;
        // Writes the shape offset directly and does not enable the shape module.
        shape.position = position;
    }

    public static void SetColorOverLifetimeAlpha(
        this ParticleSystem particleSystem,
        Vector2 start,
        Vector2 end)
    {
        ColorOverLifetimeModule col = particleSystem.colorOverLifetime;
        // Enabling the module here means a single call is enough for the alpha fade to show.
        col.enabled = true;

        MinMaxGradient gradient = col.color;
        // Fresh gradients are created only when the mode changes; when the mode is already two
        // gradients, the existing Gradient objects and their colour keys, such as those from
        // SetColorOverLifetimeColor, are kept.
        if (gradient.mode != ParticleSystemGradientMode.RandomBetweenTwoGradients)
        {
            gradient.mode = ParticleSystemGradientMode.RandomBetweenTwoGradients;
            gradient.gradientMin = new Gradient();
            gradient.gradientMax = new Gradient();
        }

        // Existing colour keys are read back and passed to SetKeys unchanged, so only alpha is
        // replaced: 0 at time 0, 1 at start.x, still 1 at end.x, then 0 at the last key. With
        // start (0.1, 0.2) and end (0.8, 0.9), the min gradient is fully opaque by 0.1 and begins
        // fading at 0.8.
        var colorKeysMin = gradient.gradientMin.colorKeys;
        GradientAlphaKey[] alphaKeysMin = new GradientAlphaKey[4];
        alphaKeysMin[0] = new GradientAlphaKey(0.0f, 0.0f);
        alphaKeysMin[1] = new GradientAlphaKey(1.0f, start.x);
        alphaKeysMin[2] = new GradientAlphaKey(1.0f, end.x);
        alphaKeysMin[3] = new GradientAlphaKey(0.0f, 100.0f);
        gradient.gradientMin.SetKeys(colorKeysMin, alphaKeysMin);

        // The max gradient takes the y components, so start and end each carry a (min, max) pair
        // rather than a start and end time; in the example above it is opaque by 0.2 and fades
        // from 0.9.
        var colorKeysMax = gradient.gradientMax.colorKeys;
        GradientAlphaKey[] alphaKeysMax = new GradientAlphaKey[4];
        alphaKeysMax[0] = new GradientAlphaKey(0.0f, 0.0f);
        alphaKeysMax[1] = new GradientAlphaKey(1.0f, start.y);
        alphaKeysMax[2] = new GradientAlphaKey(1.0f, end.y);
        alphaKeysMax[3] = new GradientAlphaKey(0.0f, 100.0f);
        gradient.gradientMax.SetKeys(colorKeysMax, alphaKeysMax);

        // Writing the struct back stores the mode change and the new Gradient references, which
        // are held inside the MinMaxGradient value.
        col.color = gradient;
    }

    public static void SetColorOverLifetimeColor(
        this ParticleSystem particleSystem,
        Vector2 rate,
        Color start,
        Color end)
    {
        ColorOverLifetimeModule col = particleSystem.colorOverLifetime;
        // Like the alpha setter, this enables the module and ensures two-gradient mode before
        // editing keys.
        col.enabled = true;

        MinMaxGradient gradient = col.color;
        if (gradient.mode != ParticleSystemGradientMode.RandomBetweenTwoGradients)
        {
            gradient.mode = ParticleSystemGradientMode.RandomBetweenTwoGradients;
            gradient.gradientMin = new Gradient();
            gradient.gradientMax = new Gradient();
        }

        // Existing alpha keys are kept and only colour keys replaced: the start colour holds from
        // 0 to rate.x, blends to the end colour by rate.y, then holds to the last key. With rate
        // (0.2, 0.6), particles keep the start colour until 0.2 and reach the end colour at 0.6.
        var alphaKeysMin = gradient.gradientMin.alphaKeys;
        GradientColorKey[] colorKeysMin = new GradientColorKey[4];
        colorKeysMin[0] = new GradientColorKey(start, 0.0f);
        colorKeysMin[1] = new GradientColorKey(start, rate.x);
        colorKeysMin[2] = new GradientColorKey(end, rate.y);
        colorKeysMin[3] = new GradientColorKey(end, 100.0f);
        gradient.gradientMin.SetKeys(colorKeysMin, alphaKeysMin);

        // Both gradients get identical colour keys, so the random choice between them varies only
        // alpha. Because each method keeps the other's keys once the mode is two gradients, this
        // and SetColorOverLifetimeAlpha can be called in either order.
        var alphaKeysMax = gradient.gradientMax.alphaKeys;
        GradientColorKey[] colorKeysMax = new GradientColorKey[4];
        colorKeysMax[0] = new GradientColorKey(start, 0.0f);
        colorKeysMax[1] = new GradientColorKey(start, rate.x);
        colorKeysMax[2] = new GradientColorKey(end, rate.y);
        colorKeysMax[3] = new GradientColorKey(end, 100.0f);
        gradient.gradientMax.SetKeys(colorKeysMax, alphaKeysMax);

        // Assigning the struct back stores the mode and gradient references.
        col.color = gradient;
    }

    public static void SetSizeOverLifetimeLinearCurve(
        this ParticleSystem particleSystem,
        float scaleX,
        float scaleY,
        float scaleZ)
    {
        SizeOverLifetimeModule sol = particleSystem.sizeOverLifetime;
        // Each axis ramps linearly from 0 at normalized time 0 to its scale at time 1 through
        // SetCurveLinear, so the size multiplier starts at zero; separateAxes lets x, y and z use
        // different targets.
        sol.enabled = true;
        sol.separateAxes = true;
        sol.x = SetCurveLinear(sol.x, scaleX);
        sol.y = SetCurveLinear(sol.y, scaleY);
        sol.z = SetCurveLinear(sol.z, scaleZ);
    }

    public static void SetSizeOverLifetimeConstants(
        this ParticleSystem particleSystem,
        float scaleX,
        float scaleY,
        float scaleZ)
    {
        SizeOverLifetimeModule sol = particleSystem.sizeOverLifetime;
        // Each axis keeps one fixed multiplier for the whole lifetime; passing the value twice
        // yields a Constant curve.
        sol.enabled = true;
        sol.separateAxes = true;
        sol.x = SetCurveConstants(sol.x, scaleX, scaleX);
        sol.y = SetCurveConstants(sol.y, scaleY, scaleY);
        sol.z = SetCurveConstants(sol.z, scaleZ, scaleZ);
    }

    public static void SetTextureSheetAnimation(
        this ParticleSystem particleSystem,
        int tilesX,
        int tilesY,
        int cellStart,
        int cellEnd)
    {
        TextureSheetAnimationModule tsa = particleSystem.textureSheetAnimation;
        tsa.enabled = true;
        // Grid mode with WholeSheet animation steps through every tile of the tilesX by tilesY
        // sheet rather than a single row.
        tsa.mode = ParticleSystemAnimationMode.Grid;
        tsa.numTilesX = tilesX;
        tsa.numTilesY = tilesY;
        tsa.animation = ParticleSystemAnimationType.WholeSheet;
        // The start frame is stored as a Constant curve holding cellStart.
        tsa.startFrame = SetCurveConstants(tsa.startFrame, cellStart, cellStart);
        // The ramp ends at cellEnd divided by the tile count: with 4 by 4 tiles and cellEnd 8, it
        // reaches 0.5, halfway through the 16 tiles, at time 1. With zero tiles, the float
        // division gives infinity or NaN instead of throwing.
        tsa.frameOverTime = SetCurveLinear(tsa.frameOverTime,
            cellEnd / (float)(tilesX * tilesY));
    }

    public static void SetLimitVelocityOverLifetimeDrag(
        this ParticleSystem particleSystem,
        float drag)
    {
        // One drag value for both bounds gives a Constant drag curve.
        SetLimitVelocityOverLifetimeDrag(particleSystem, drag, drag);
    }

    public static void SetLimitVelocityOverLifetimeDrag(
        this ParticleSystem particleSystem,
        Vector2 drag)
    {
        SetLimitVelocityOverLifetimeDrag(particleSystem, drag.x, drag.y);
    }

    public static void SetLimitVelocityOverLifetimeDrag(
        this ParticleSystem particleSystem,
        float drag1,
        float drag2)
    {
        LimitVelocityOverLifetimeModule lvol = particleSystem.limitVelocityOverLifetime;
        // The module is switched on and both multiply flags cleared, so drag applies as the given
        // value regardless of particle size or speed; the velocity limit settings are not changed.
        lvol.enabled = true;
        lvol.multiplyDragByParticleSize = false;
        lvol.multiplyDragByParticleVelocity = false;
        lvol.drag = SetCurveConstants(lvol.drag, drag1, drag2);
    }
}
