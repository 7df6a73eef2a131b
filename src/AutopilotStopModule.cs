/*
 * Switches off the autopilot's height, heading and speed controls and stops every earlier
 * Autopilot Start module, including those left running in the background. It then writes
 * LockRigidbody to the aircraft's constraints and completes at once.
 */
using UnityEngine;

public class AutopilotStopModule : Module
{
    /// <summary>
    /// Not assigned in this class, so it keeps the enum default, RigidbodyConstraints.None.
    /// </summary>
    RigidbodyConstraints LockRigidbody;

    public AutopilotStopModule()
    {
        moduleName = "Autopilot Stop";
    }

    public override void Initialize()
    {
        base.Initialize();
        
        GameManager.instance.aircraft.autoPilot.SetDesiredHeight(false, 0);
        GameManager.instance.aircraft.autoPilot.SetHeadingControl(false, 0);
        GameManager.instance.aircraft.autoPilot.SetSpeedControl(false, 0);

        // Only modules before the current index are scanned, because later ones have not started
        // yet.
        for (int i = 0; i < Mission.Instance.index; i++)
        {
            if (Mission.Instance.modules[i].moduleName == "Autopilot Start")
            {
                Mission.Instance.modules[i].Stop();
            }
        }

        GameManager.instance.aircraft.aircraftRigidBody.constraints = LockRigidbody;

        Mission.Instance.OnModuleComplete();
    }
}
