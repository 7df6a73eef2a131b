using UnityEngine;

/// <summary>
/// Landing on a moving vehicle: the vehicle (an FSWayPointFollow of type Bus with an
/// FSVehicleLanding trigger under it) drives the closed path through pathParent's children, and
/// FSVehicleLanding completes the step once the aircraft has held its wheels on it for landingTime
/// seconds. The mission marks the vehicle as the moving target.
/// </summary>
public class LandingOnVehicleModule : Module
{
    public Transform vehicleTransform;
    public Transform pathParent;

    public int pathResolution;

    public float landingTime = 3;

    [TextArea]
    public string message = string.Empty;

    FSWayPointFollow vehicle;

    public LandingOnVehicleModule()
    {
        moduleName = "Landing On Vehicle";
    }

    public override void ModuleAwake()
    {
        base.ModuleAwake();
        vehicle = vehicleTransform.GetComponent<FSWayPointFollow>();
        // The bus starts over at the first point when it reaches the end, so its path is closed.
        vehicle.SetPath(Catmul.GetPathPoints(pathParent, 250f, pathResolution, true));
    }

    public override void Initialize()
    {
        base.Initialize();
        vehicle.Initialize(landingTime);
        Mission.Instance.ToggleShowWaypointTarget(true);
        if (message != string.Empty)
            GameManager.ChatBox.showBox(message);
    }

    public override void Stop()
    {
        base.Stop();
        Mission.Instance.ToggleShowWaypointTarget(false);
    }
}
