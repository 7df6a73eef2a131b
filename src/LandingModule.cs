/// <summary>
/// The "Landing" step: completes when the aircraft stands on its wheels within radius of this
/// point, slower than maxSpeedKnots. The mission marks this point as the landing target.
/// </summary>
public class LandingModule : WaypointModule
{
    public float maxSpeedKnots = 5;

    public LandingModule()
    {
        moduleName = "Landing";
        radius = 300;
    }

    protected override bool Reached()
    {
        TGAircraft aircraft = GameManager.instance.aircraft;
        return aircraft.instrumentsManager.IsOnGround()
            && aircraft.instrumentsManager.GetAirspeedKnots() < maxSpeedKnots
            && base.Reached();
    }
}
