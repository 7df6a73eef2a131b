using UnityEngine;

/// <summary>
/// The "Landing" step: completes when the aircraft stands on its wheels within radius of this
/// point, slower than maxSpeedKnots. The mission marks this point as the landing target.
/// </summary>
public class LandingModule : Module
{
    public float radius = 300;
    public float maxSpeedKnots = 5;
    [TextArea]
    public string message = string.Empty;
    bool messageShown;

    public LandingModule()
    {
        moduleName = "Landing";
    }

    public override void Initialize()
    {
        base.Initialize();
        messageShown = false;
        Mission.Instance.ToggleShowWaypointTarget(true);
    }

    public override void Stop()
    {
        base.Stop();
        Mission.Instance.ToggleShowWaypointTarget(false);
        if (messageShown)
            GameManager.ChatBox.hideBox();
    }

    private void Update()
    {
        if (!initialized)
            return;

        if (!messageShown && message != string.Empty)
        {
            GameManager.ChatBox.showBox(message);
            messageShown = true;
        }

        TGAircraft aircraft = GameManager.instance.aircraft;
        if (aircraft.instrumentsManager.IsOnGround()
            && aircraft.instrumentsManager.GetAirspeedKnots() < maxSpeedKnots
            && Vector3.Distance(aircraft.aircraftTransform.position, transform.position) < radius)
        {
            Mission.Instance.OnModuleComplete();
        }
    }
}
