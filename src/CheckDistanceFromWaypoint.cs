using UnityEngine;

/// <summary>
/// Completes as soon as the aircraft is within DistanceToCheck; fails once FailTime passes without
/// getting there.
/// </summary>
public class CheckDistanceFromWaypoint : Module
{
    public float DistanceToCheck = 2000;            // Max range to be from the waypoint before passing Mission module
    public float FailTime = 45;                     // Fail mission in this amount of time
    public string AdditionalMessage = "runway";     // Name of the target shown in the distance message
    float failcount;
    float distance;


    public CheckDistanceFromWaypoint()
    {
        moduleName = "DistnceFromWaypoint";
    }

    public override void Initialize()
    {
        base.Initialize();

        LandingHelper.Instance.SetTargetActive(true, false);
        LandingHelper.Instance.SetTargetPosition(transform.position);
    }

    private void Update()
    {
        if (initialized)
        {
            failcount += Time.deltaTime;
            // Failing stops the module (Stop clears initialized), so it fails once and cannot
            // also complete in the same frame.
            if(failcount > FailTime)
            {
                Mission.Instance.OnMissionFailed();
                return;
            }
            distance = Vector3.Distance(GameManager.instance.aircraft.aircraftTransform.position, transform.position);
            if (distance < DistanceToCheck)
            {
                Mission.Instance.OnModuleComplete();
            }
            else
            {
               GameManager.ChatBox.showBox("Distance from " + AdditionalMessage + "\n" + (distance * TGConversions.MetersToMiles).ToString("F2") + " miles /" + (DistanceToCheck * TGConversions.MetersToMiles).ToString("F2") + " miles");
            }
        }
    }
}
