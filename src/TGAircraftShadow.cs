/*
 * Keeps the shadow object on the ground below the aircraft, turned to its heading; StartCustom
 * must run first to set the ground layer mask.
 */
using UnityEngine;

[System.Serializable]
public class TGAircraftShadow
{
    public TGAircraft aircraft;
    RaycastHit terrainHit;
    LayerMask terrainMask;

    public void StartCustom()
    {
        terrainMask = LayerMask.GetMask("TG_GROUND");
    }

    public void UpdateCustom()
    {
        // Casting from 10 m above the centre still hits ground lying just above it; on a miss the
        // shadow keeps its last pose.
        if (Physics.Raycast(new Vector3(aircraft.airplaneCenter.position.x, aircraft.airplaneCenter.position.y + 10.0f, aircraft.airplaneCenter.position.z), Vector3.down, out terrainHit, 100000.0f, terrainMask, QueryTriggerInteraction.Ignore))
        {
            Vector3 pos = terrainHit.point;
            pos.y += 0.05f;
            aircraft.shadowTransform.position = pos;
            aircraft.shadowTransform.rotation = Quaternion.Euler(0.0f, aircraft.instrumentsManager.GetHeadingDegrees(), 0.0f);
        }
    }
}
