/*
 * Watches for the aircraft leaving the simulated area, crashes it if it stays out too long, and
 * can put it back inside. Start waits two frames, subscribes to the grid's position-state event,
 * then disables the component so the Update timer does not run. Any state other than InsideGrid
 * shows a warning and enables the component, which starts a countdown in Update, while returning
 * inside hides the message and disables it again. RepositionAircraft uses the last reported state
 * to warp the aircraft to the last valid grid position, turn it back toward the area, correct its
 * height and reset its controls and motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckAirplanePosition : MonoBehaviour {

    /// <summary>
    /// Seconds spent outside since the last warning, reset to zero each time ShowWarning runs.
    /// </summary>
    private float elapsedTime;
    /// <summary>
    /// The same value is the chat box duration, so the message lasts as long as the countdown.
    /// </summary>
    private float toleranceTime = 15f;
    private CityInfo.BoundsGrid.PositionStates posState;

    public Color onColor = new Color(0, 0, 0, 1);
    public Color offColor = new Color(0, 0, 0, 0);

    IEnumerator Start()
    {
        yield return null;
        yield return null;
        // Subscribing two frames after Start requires CityInfo.Grid to exist by then.
        CityInfo.Grid.OnPositionStateChanged += OnPositionStateChanged;
        // Disabled so that Update only counts while a warning is active.
        enabled = false;
    }

    public void OnPositionStateChanged(CityInfo.BoundsGrid.PositionStates state)
    {
        posState = state;
        if (state == CityInfo.BoundsGrid.PositionStates.InsideGrid)
        {
            GameManager.ChatBox.hideBox(); 
            enabled = false;
        }
        else
        {
            // Every change to an outside state restarts the countdown: moving from North to East,
            // for example, shows the warning again with the full 15 seconds.
            ShowWarning();
        }
    }

    public void Update()
    {
        elapsedTime += Time.deltaTime;
        // At 60 fps, about 900 frames of roughly 0.0167 s each reach the 15-second limit.
        if(elapsedTime >= toleranceTime)
        {
            GameManager.instance.aircraft.CrashAirplane(GameManager.WorldOffset, true, false);
            GameManager.instance.explodedOutsideMap = true;
            // Disabling the component makes the crash happen only once.
            enabled = false;
        }
    }

    private void ShowWarning()
    {
        enabled = true;
        elapsedTime = 0;
        GameManager.ChatBox.showBox("You're leaving the simulation area, please turn around.", toleranceTime);
    }

    public void RepositionAircraft()
    {
        
        // InsideGrid matches no case, so only the fade and the camera reset run.
        switch (posState)
        {
            case CityInfo.BoundsGrid.PositionStates.North:
                // The aircraft is warped to the last valid position at its current altitude,
                // turned to face away from the side it left, and moved 1000 units further in. For
                // North, that means facing -forward and moving along -forward.
                GameManager.WarpAircraft((CityInfo.Grid.GetRealWorldPosition(CityInfo.Grid.LastValidPosition, posState) + (Vector3.up * GameManager.AircraftTransform.position.y)));
                GameManager.AircraftTransform.rotation = Quaternion.LookRotation(-Vector3.forward);
                GameManager.AircraftTransform.position += -Vector3.forward * 1000;
                ValidateHeight();
                ResetControls();
                break;
            case CityInfo.BoundsGrid.PositionStates.South:
                GameManager.WarpAircraft((CityInfo.Grid.GetRealWorldPosition(CityInfo.Grid.LastValidPosition, posState) + (Vector3.up * GameManager.AircraftTransform.position.y)));
                GameManager.AircraftTransform.rotation = Quaternion.LookRotation(Vector3.forward);
                GameManager.AircraftTransform.position += Vector3.forward * 1000;
                ValidateHeight();
                ResetControls();
                break;
            case CityInfo.BoundsGrid.PositionStates.East:
                GameManager.WarpAircraft((CityInfo.Grid.GetRealWorldPosition(CityInfo.Grid.LastValidPosition, posState) + (Vector3.up * GameManager.AircraftTransform.position.y)));
                GameManager.AircraftTransform.rotation = Quaternion.LookRotation(-Vector3.right);
                GameManager.AircraftTransform.position += -Vector3.right * 1000;
                ValidateHeight();
                ResetControls();
                break;
            case CityInfo.BoundsGrid.PositionStates.West:
                GameManager.WarpAircraft((CityInfo.Grid.GetRealWorldPosition(CityInfo.Grid.LastValidPosition, posState) + (Vector3.up * GameManager.AircraftTransform.position.y)));
                GameManager.AircraftTransform.rotation = Quaternion.LookRotation(Vector3.right);
                GameManager.AircraftTransform.position += Vector3.right * 1000;
                ValidateHeight();
                ResetControls();
                break;
        }

        Fadeout.Show(onColor, offColor, 0.5f, 0);
        GameManager.instance.cameraManager.ResetCameraView();
    }
    private void ResetControls()
    {
        GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.AILERON, 0, true);
        GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.ELEVATOR_TRIM, 0, true);
        GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.ELEVATOR, 0, true);
        GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.THROTTLE, 1, true);
        GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.RUDDER, 0, true);
        GameManager.instance.aircraftUI.slideTrim.value = 0;
        GameManager.instance.aircraftUI.slideThrottle.value = 1;
        GameManager.instance.aircraftUI.slideRudder.value = 0;
        // Full throttle with a forward speed of 56 along the new heading leaves the aircraft
        // flying straight after the warp, and zeroing the angular velocity stops any leftover
        // spin.
        GameManager.instance.aircraft.aircraftRigidBody.velocity = GameManager.instance.aircraft.aircraftTransform.forward * 56f;
        GameManager.instance.aircraft.aircraftRigidBody.angularVelocity = Vector3.zero;
        // Setting the first engine to its maximum RPM matches the throttle of 1 set above.
        GameManager.instance.aircraft.SetEngineRPMs(GameManager.instance.aircraft.aircraftEngines[0].MaxRPM);
    }

    private void ValidateHeight()
    {
        Ray ray = new Ray();
        ray.origin = GameManager.AircraftTransform.position;
        ray.direction = Vector3.down;
        
        // If there is no ground within 10000 units below, the ray is cast again from y = 30000
        // down 40000 units, reaching y = -10000. On a hit, the aircraft is placed 1000 units above
        // the hit point, with WorldOffset subtracted first.
        if(!Physics.Raycast(ray, 10000f, 1 << LayerMask.NameToLayer("TG_GROUND")))
        {
            ray.origin = new Vector3(ray.origin.x, 30000, ray.origin.z);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 40000f, 1 << LayerMask.NameToLayer("TG_GROUND")))
            {
                GameManager.WarpAircraft(hit.point - GameManager.WorldOffset + Vector3.up * 1000);
            }
        }
        else
        {
            // When there is ground below, the altitude is raised to at least 300.
            if(GameManager.AircraftTransform.position.y < 300)
            {
                GameManager.AircraftTransform.position = new Vector3(GameManager.AircraftTransform.position.x, 300, GameManager.AircraftTransform.position.z);
            }
        }
    }

}
