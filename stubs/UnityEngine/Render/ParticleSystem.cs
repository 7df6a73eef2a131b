// Stand-in for UnityEngine's ParticleSystem (plain, in-process) with the nested modules and structs src
// uses. Modules are structs that write straight through to the owning system, as in Unity
// (`var em = ps.emission; em.enabled = false;` changes ps). A plain particle model runs each frame:
// while playing, particles are emitted at rateOverTime and by bursts (the midpoint of a random range is
// used), start at the shape position moving along the system's forward axis at startSpeed, live
// startLifetime seconds, and the system stops playing once a non-looping run has ended and its
// particles are gone. Like Unity, it plays by itself when its object becomes active if
// main.playOnAwake is set (the default), and deactivating its object stops and clears it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // ---- serialized settings, one data class per module (copied with the component) ----
        [Serializable] internal class MainData
        {
            public float duration = 5f;
            public bool loop = true, playOnAwake = true, startSize3D, startRotation3D;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public MinMaxCurve gravityModifier = MinMaxCurve.Const(0f), startDelay = MinMaxCurve.Const(0f),
                startSpeed = MinMaxCurve.Const(5f), startLifetime = MinMaxCurve.Const(5f),
                startSize = MinMaxCurve.Const(1f), startSizeX = MinMaxCurve.Const(1f), startSizeY = MinMaxCurve.Const(1f),
                startSizeZ = MinMaxCurve.Const(1f), startRotation = MinMaxCurve.Const(0f), startRotationX = MinMaxCurve.Const(0f),
                startRotationY = MinMaxCurve.Const(0f), startRotationZ = MinMaxCurve.Const(0f);
            public MinMaxGradient startColor = new MinMaxGradient { color = Color.white };
        }
        [Serializable] internal class EmissionData
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime = MinMaxCurve.Const(10f);
            public Burst[] bursts = new Burst[0];
        }
        [Serializable] internal class CollisionData
        {
            public bool enabled;
            public ParticleSystemCollisionType type = ParticleSystemCollisionType.Planes;
            public MinMaxCurve bounce = MinMaxCurve.Const(1f);
        }
        [Serializable] internal class ShapeData
        {
            public bool enabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public Vector3 scale = Vector3.one, position = Vector3.zero;
        }
        [Serializable] internal class AxesData
        {
            public bool enabled, separateAxes;
            public MinMaxCurve x, y, z;
            public AxesData(float x0, float y0, float z0) { x = MinMaxCurve.Const(x0); y = MinMaxCurve.Const(y0); z = MinMaxCurve.Const(z0); }
            public AxesData() { }
        }
        [Serializable] internal class ColorData
        {
            public bool enabled;
            public MinMaxGradient color = new MinMaxGradient { color = Color.white };
        }
        [Serializable] internal class SheetData
        {
            public bool enabled;
            public ParticleSystemAnimationMode mode = ParticleSystemAnimationMode.Grid;
            public int numTilesX = 1, numTilesY = 1;
            public ParticleSystemAnimationType animation = ParticleSystemAnimationType.WholeSheet;
            public MinMaxCurve startFrame = MinMaxCurve.Const(0f), frameOverTime = MinMaxCurve.Const(1f);
        }
        [Serializable] internal class LimitData
        {
            public bool enabled, multiplyDragByParticleSize = true, multiplyDragByParticleVelocity = true;
            public MinMaxCurve drag = MinMaxCurve.Const(0f);
        }

        internal MainData mainData = new MainData();
        internal EmissionData emissionData = new EmissionData();
        internal CollisionData collisionData = new CollisionData();
        internal ShapeData shapeData = new ShapeData();
        internal AxesData velocityData = new AxesData(0f, 0f, 0f);
        internal AxesData rotationData = new AxesData(0f, 0f, 45f);
        internal AxesData sizeData = new AxesData(1f, 1f, 1f);
        internal ColorData colorData = new ColorData();
        internal SheetData sheetData = new SheetData();
        internal LimitData limitData = new LimitData();

        public MainModule main { get { return new MainModule(mainData); } }
        public EmissionModule emission { get { return new EmissionModule(emissionData); } }
        public CollisionModule collision { get { return new CollisionModule(collisionData); } }
        public ShapeModule shape { get { return new ShapeModule(shapeData); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(velocityData); } }
        public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule(rotationData); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(sizeData); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(colorData); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(sheetData); } }
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime { get { return new LimitVelocityOverLifetimeModule(limitData); } }

        // ---- runtime state (not copied by Instantiate) ----
        [NonSerialized] List<Particle> live = new List<Particle>();
        [NonSerialized] bool playing, emitting;
        [NonSerialized] float delayLeft, cycleTime, rateCarry;
        [NonSerialized] int playFrame = -1, lastSeenFrame = -1;

        public bool isPlaying { get { return playing; } }

        public int particleCount { get { return live.Count; } }

        public void Play(bool withChildren = true)
        {
            PlaySelf();
            if (withChildren)
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                    if (ps != this) ps.PlaySelf();
        }

        void PlaySelf()
        {
            playFrame = Time.frameCount;
            if (playing) return;
            playing = emitting = true;
            delayLeft = mainData.startDelay.Mid();
            cycleTime = -1e-6f;   // just before 0, so bursts at time 0 fire
            rateCarry = 0f;
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            StopSelf(stopBehavior);
            if (withChildren)
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                    if (ps != this) ps.StopSelf(stopBehavior);
        }

        void StopSelf(ParticleSystemStopBehavior stopBehavior)
        {
            playing = emitting = false;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) live.Clear();
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) Spawn();
        }

        /// <summary>Copies the live particles into the array; returns how many were copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, live.Count);
            for (int i = 0; i < n; i++) particles[i] = live[i];
            return n;
        }

        /// <summary>Replaces the live particles by the first size entries of the array.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            live.Clear();
            int n = Math.Min(Math.Min(size, particles.Length), mainData.maxParticles);
            for (int i = 0; i < n; i++) live.Add(particles[i]);
        }

        void Spawn()
        {
            if (live.Count >= mainData.maxParticles) return;
            float life = mainData.startLifetime.Mid();
            // Every particle starts at the one shape position, heading straight along the forward
            // axis; shapeType and scale are never read. Unity instead spreads emission over the
            // shape, which is a cone by default.
            Vector3 pos = shapeData.position, vel = Vector3.forward * mainData.startSpeed.Mid();
            if (mainData.simulationSpace == ParticleSystemSimulationSpace.World)
            {
                pos = transform.TransformPoint(pos);
                vel = transform.forward * mainData.startSpeed.Mid();
            }
            live.Add(new Particle { position = pos, velocity = vel, remainingLifetime = life, startLifetime = life });
        }

        internal override void EngineFrame(float dt)
        {
            bool justActive = lastSeenFrame != Time.frameCount - 1;
            if (justActive)
            {
                // Deactivation stopped and cleared it, unless Play came after.
                if (lastSeenFrame >= 0 && playFrame <= lastSeenFrame) StopSelf(ParticleSystemStopBehavior.StopEmittingAndClear);
                if (mainData.playOnAwake && !playing) PlaySelf();
            }
            lastSeenFrame = Time.frameCount;

            for (int i = live.Count - 1; i >= 0; i--)
            {
                Particle p = live[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f) { live.RemoveAt(i); continue; }
                // Particles move only by their start velocity. gravityModifier and the collision,
                // velocity, limit, size, rotation, colour and sheet modules are stored but never
                // applied, unlike Unity, where each changes the particles while it is enabled.
                p.position += p.velocity * dt;
                live[i] = p;
            }

            if (emitting) Advance(dt);
            if (playing && !emitting && live.Count == 0) playing = false;
        }

        void Advance(float dt)
        {
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f) return;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            float duration = Mathf.Max(mainData.duration, 0.05f);
            if (emissionData.enabled)
            {
                rateCarry += emissionData.rateOverTime.Evaluate(Mathf.Clamp01(cycleTime / duration)) * dt;
                int n = (int)rateCarry;
                rateCarry -= n;
                Emit(n);
            }
            float from = cycleTime;
            cycleTime += dt;
            FireBursts(from, Mathf.Min(cycleTime, duration));
            if (cycleTime >= duration)
            {
                if (mainData.loop)
                {
                    cycleTime -= duration;
                    FireBursts(-1e-6f, cycleTime);
                }
                else emitting = false;
            }
        }

        void FireBursts(float from, float to)
        {
            if (!emissionData.enabled) return;
            foreach (Burst b in emissionData.bursts)
            {
                int cycles = b.cycleCount <= 0 ? int.MaxValue : b.cycleCount;
                for (int c = 0; c < cycles; c++)
                {
                    float t = b.time + c * b.repeatInterval;
                    if (t > to) break;
                    // Each burst gives a fixed count, the integer midpoint of its range. For
                    // example, 3 and 6 give (3 + 6) / 2 = 4, and 4 is used every time. Unity picks
                    // a random count between minCount and maxCount for each burst.
                    if (t > from) Emit((b.minCount + b.maxCount) / 2);
                    if (b.repeatInterval <= 0f) break;
                }
            }
        }

        // ---- nested structs ----

        public struct Particle
        {
            public Vector3 position;
            /// <summary>
            /// These fields are internal here. In Unity, velocity, remainingLifetime and
            /// startLifetime are public properties of the particle.
            /// </summary>
            internal Vector3 velocity;
            internal float remainingLifetime, startLifetime;
        }

        public struct Burst
        {
            internal float time, repeatInterval;
            internal short minCount, maxCount;
            internal int cycleCount;

            public Burst(float _time, short _minCount, short _maxCount, int _cycleCount, float _repeatInterval)
            {
                time = _time; minCount = _minCount; maxCount = _maxCount; cycleCount = _cycleCount; repeatInterval = _repeatInterval;
            }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant, constantMin, constantMax, curveMultiplier;
            public AnimationCurve curve;

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min; constantMax = max; constant = max; curveMultiplier = 1f; curve = null;
            }

            internal static MinMaxCurve Const(float v)
            {
                return new MinMaxCurve { mode = ParticleSystemCurveMode.Constant, constant = v, constantMin = v, constantMax = v, curveMultiplier = 1f };
            }

            /// <summary>The value at a point (0..1) of the run; two constants give their midpoint.</summary>
            internal float Evaluate(float t)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants: return (constantMin + constantMax) * 0.5f;
                    case ParticleSystemCurveMode.Curve: return (curve != null ? curve.Evaluate(t) : 1f) * curveMultiplier;
                    // TwoCurves also lands here and returns constant, ignoring both curves. Unity
                    // evaluates the curves in that mode.
                    default: return constant;
                }
            }

            internal float Mid() { return Evaluate(0f); }
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode;
            public Color color;
            public Gradient gradientMin, gradientMax;
        }

        public struct MainModule
        {
            readonly MainData d;
            internal MainModule(MainData d) { this.d = d; }
            public float duration { get { return d.duration; } set { d.duration = value; } }
            public bool loop { get { return d.loop; } set { d.loop = value; } }
            public bool playOnAwake { get { return d.playOnAwake; } set { d.playOnAwake = value; } }
            public int maxParticles { get { return d.maxParticles; } set { d.maxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return d.simulationSpace; } set { d.simulationSpace = value; } }
            public ParticleSystemScalingMode scalingMode { get { return d.scalingMode; } set { d.scalingMode = value; } }
            public MinMaxCurve gravityModifier { get { return d.gravityModifier; } set { d.gravityModifier = value; } }
            public MinMaxCurve startDelay { get { return d.startDelay; } set { d.startDelay = value; } }
            public MinMaxCurve startSpeed { get { return d.startSpeed; } set { d.startSpeed = value; } }
            public MinMaxCurve startLifetime { get { return d.startLifetime; } set { d.startLifetime = value; } }
            public MinMaxCurve startSize { get { return d.startSize; } set { d.startSize = value; } }
            public bool startSize3D { get { return d.startSize3D; } set { d.startSize3D = value; } }
            public MinMaxCurve startSizeX { get { return d.startSizeX; } set { d.startSizeX = value; } }
            public MinMaxCurve startSizeY { get { return d.startSizeY; } set { d.startSizeY = value; } }
            public MinMaxCurve startSizeZ { get { return d.startSizeZ; } set { d.startSizeZ = value; } }
            public bool startRotation3D { get { return d.startRotation3D; } set { d.startRotation3D = value; } }
            public MinMaxCurve startRotation { get { return d.startRotation; } set { d.startRotation = value; } }
            public MinMaxCurve startRotationX { get { return d.startRotationX; } set { d.startRotationX = value; } }
            public MinMaxCurve startRotationY { get { return d.startRotationY; } set { d.startRotationY = value; } }
            public MinMaxCurve startRotationZ { get { return d.startRotationZ; } set { d.startRotationZ = value; } }
            public MinMaxGradient startColor { get { return d.startColor; } set { d.startColor = value; } }
        }

        public struct EmissionModule
        {
            readonly EmissionData d;
            internal EmissionModule(EmissionData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public MinMaxCurve rateOverTime { get { return d.rateOverTime; } set { d.rateOverTime = value; } }
            public void SetBursts(Burst[] bursts) { d.bursts = bursts == null ? new Burst[0] : (Burst[])bursts.Clone(); }
        }

        public struct CollisionModule
        {
            readonly CollisionData d;
            internal CollisionModule(CollisionData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public ParticleSystemCollisionType type { get { return d.type; } set { d.type = value; } }
            public MinMaxCurve bounce { get { return d.bounce; } set { d.bounce = value; } }
        }

        public struct ShapeModule
        {
            readonly ShapeData d;
            internal ShapeModule(ShapeData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public ParticleSystemShapeType shapeType { get { return d.shapeType; } set { d.shapeType = value; } }
            public Vector3 scale { get { return d.scale; } set { d.scale = value; } }
            public Vector3 position { get { return d.position; } set { d.position = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly AxesData d;
            internal VelocityOverLifetimeModule(AxesData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public MinMaxCurve x { get { return d.x; } set { d.x = value; } }
            public MinMaxCurve y { get { return d.y; } set { d.y = value; } }
            public MinMaxCurve z { get { return d.z; } set { d.z = value; } }
        }

        public struct RotationOverLifetimeModule
        {
            readonly AxesData d;
            internal RotationOverLifetimeModule(AxesData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public bool separateAxes { get { return d.separateAxes; } set { d.separateAxes = value; } }
            public MinMaxCurve x { get { return d.x; } set { d.x = value; } }
            public MinMaxCurve y { get { return d.y; } set { d.y = value; } }
            public MinMaxCurve z { get { return d.z; } set { d.z = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            readonly AxesData d;
            internal SizeOverLifetimeModule(AxesData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public bool separateAxes { get { return d.separateAxes; } set { d.separateAxes = value; } }
            public MinMaxCurve x { get { return d.x; } set { d.x = value; } }
            public MinMaxCurve y { get { return d.y; } set { d.y = value; } }
            public MinMaxCurve z { get { return d.z; } set { d.z = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ColorData d;
            internal ColorOverLifetimeModule(ColorData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public MinMaxGradient color { get { return d.color; } set { d.color = value; } }
        }

        public struct TextureSheetAnimationModule
        {
            readonly SheetData d;
            internal TextureSheetAnimationModule(SheetData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public ParticleSystemAnimationMode mode { get { return d.mode; } set { d.mode = value; } }
            public int numTilesX { get { return d.numTilesX; } set { d.numTilesX = value; } }
            public int numTilesY { get { return d.numTilesY; } set { d.numTilesY = value; } }
            public ParticleSystemAnimationType animation { get { return d.animation; } set { d.animation = value; } }
            public MinMaxCurve startFrame { get { return d.startFrame; } set { d.startFrame = value; } }
            public MinMaxCurve frameOverTime { get { return d.frameOverTime; } set { d.frameOverTime = value; } }
        }

        public struct LimitVelocityOverLifetimeModule
        {
            readonly LimitData d;
            internal LimitVelocityOverLifetimeModule(LimitData d) { this.d = d; }
            public bool enabled { get { return d.enabled; } set { d.enabled = value; } }
            public bool multiplyDragByParticleSize { get { return d.multiplyDragByParticleSize; } set { d.multiplyDragByParticleSize = value; } }
            public bool multiplyDragByParticleVelocity { get { return d.multiplyDragByParticleVelocity; } set { d.multiplyDragByParticleVelocity = value; } }
            public MinMaxCurve drag { get { return d.drag; } set { d.drag = value; } }
        }
    }
}
