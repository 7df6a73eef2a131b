// Stand-in for UnityEngine's ForceMode (plain): how Rigidbody.AddForce/AddTorque apply their vector.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,          // mass-dependent, over the step
        Acceleration = 5,   // mass-independent, over the step
        Impulse = 1,        // mass-dependent, at once
        VelocityChange = 2  // mass-independent, at once
    }
}
