/*
 * Logs the aircraft's bank angle every frame. Forward is flattened onto the horizontal plane to
 * get the roll axis. The aircraft's up, projected across that axis, is measured against world up,
 * giving 0 with the wings level and a signed value when rolled.
 */
using UnityEngine;

public class SignedBankDegreesTest : MonoBehaviour
{
    public TGAircraft aircraft;

    void Start()
    {

    }

    void Update()
    {
        if (aircraft == null)
            return;

        Debug.Log("===================");
        Debug.Log(GetBankDegreesSigned());
    }

    public float GetBankDegreesSigned()
    {
        var planetUpPlaneCrossingAircraft = Vector3.ProjectOnPlane(aircraft.aircraftTransform.forward, Vector3.up);
        return Vector3.SignedAngle(
                Vector3.ProjectOnPlane(aircraft.aircraftTransform.up, planetUpPlaneCrossingAircraft),
                Vector3.up,
                planetUpPlaneCrossingAircraft
            );
    }
}
