using UnityEngine;

/// <summary>
/// First step of a mission: puts the player's aircraft at this transform and hands on at once.
/// The mission hangs under the terrain, so this position already carries the world offset. A
/// flying start keeps this rotation and leaves at initialSpeed with the gear up and full power; a
/// ground start stands the aircraft on its wheels here, facing this heading, as the free-flight
/// spawn does at an airport.
/// </summary>
public class StartModule : Module
{
    public bool flying;
    public float initialSpeed = 56;

    public StartModule()
    {
        moduleName = "Start";
    }

    public override void Initialize()
    {
        base.Initialize();

        TGAircraft aircraft = GameManager.instance.aircraft;
        Transform aircraftTransform = aircraft.aircraftTransform;

        if (flying)
        {
            aircraftTransform.rotation = transform.rotation;
            aircraftTransform.position = transform.position;
            aircraft.instrumentsManager.SetGearStateImmediate(false);
            aircraft.SetEngineRPMs(aircraft.aircraftEngines[0].MaxRPM);
            GameManager.instance.aircraftUI.slideThrottle.value = 1;
            aircraft.aircraftRigidBody.velocity = aircraftTransform.forward * initialSpeed;
        }
        else
        {
            aircraftTransform.rotation = Quaternion.Euler(aircraft.groundAngle.x, transform.eulerAngles.y, aircraft.groundAngle.z);
            aircraftTransform.position = transform.position + new Vector3(0, aircraft.groundPosition.y + 0.05f, 0) - aircraftTransform.forward * aircraft.groundPosition.z;
            aircraft.aircraftRigidBody.velocity = Vector3.zero;
        }
        aircraft.aircraftRigidBody.angularVelocity = Vector3.zero;

        Mission.Instance.OnModuleComplete();
    }
}
