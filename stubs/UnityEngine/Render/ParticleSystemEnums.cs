// Stand-in for UnityEngine's ParticleSystem enums (plain, in-process): the members src names, plus the
// defaults a new ParticleSystem starts with.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoConstants = 3
    }

    // src's name for the "random between two gradients" mode (Unity calls it TwoGradients).
    public enum ParticleSystemGradientMode
    {
        Color = 0,
        RandomBetweenTwoGradients = 3
    }

    public enum ParticleSystemAnimationMode
    {
        Grid = 0
    }

    public enum ParticleSystemAnimationType
    {
        WholeSheet = 0
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1
    }

    public enum ParticleSystemScalingMode
    {
        Hierarchy = 0,
        Local = 1,
        Shape = 2
    }

    public enum ParticleSystemCollisionType
    {
        Planes = 0,
        World = 1
    }

    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Cone = 4,
        Box = 5
    }

    public enum ParticleSystemRenderSpace
    {
        View = 0,
        World = 1,
        Local = 2,
        Facing = 3
    }
}
