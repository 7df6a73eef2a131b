/*
 * Turns on the aircraft autopilot as a mission module. It either holds the current altitude at
 * maximum speed or flies to an inspector-set altitude, heading and speed. If the rigidbody lock is
 * already due at start, the module completes normally. Otherwise the Mission advances with
 * preventStop, and Update keeps levelling pitch until it can snap it to zero, apply LockRigidbody
 * and stop itself.
 */
using UnityEngine;

public class AutopilotStartModule : Module
{
    public enum AutopilotBehavior
    {
        KeepCurrentState,
        Custom
    }

    public AutopilotBehavior behavior;
    public RigidbodyConstraints LockRigidbody = RigidbodyConstraints.FreezeRotationX;
    public float speed;
    public float heading;
    public float altitude;

    public AutopilotStartModule()
    {
        moduleName = "Autopilot Start";
    }

    public override void Initialize()
    {
        base.Initialize();

        bool callModuleComplete = false;

        if (behavior == AutopilotBehavior.KeepCurrentState)
        {
            TGAutoPilot autoPilot = GameManager.AircraftTransform.GetComponent<TGAutoPilot>();
            autoPilot.SetDesiredHeight(true, GameManager.AircraftTransform.position.y);
            // The aircraft's maximum speed is converted from knots to km/h before it is handed to
            // the speed control.
            autoPilot.SetSpeedControl(true, GameManager.instance.aircraft.maxIndicatedSpeedKnots * TGConversions.KnotsToKMH);

            // eulerAngles.x lies in 0..360, so together these checks accept pitch from 0 up to
            // just under 10 degrees.
            if (GameManager.AircraftTransform.eulerAngles.x < 10)
            {
                if (GameManager.AircraftTransform.eulerAngles.x >= 0)
                {
                    GameManager.instance.aircraft.aircraftRigidBody.constraints = LockRigidbody;
                    callModuleComplete = true;
                }
            }
        }
        else if (behavior == AutopilotBehavior.Custom)
        {
            TGAutoPilot autoPilot = GameManager.AircraftTransform.GetComponent<TGAutoPilot>();
            autoPilot.SetDesiredHeight(true, altitude);
            autoPilot.SetHeadingControl(true, heading);
            autoPilot.SetSpeedControl(true, speed);
        }

        // preventStop is true when a lock is configured and was not applied above, which includes
        // every Custom start. The Mission then moves to the next module while Update here keeps
        // running.
        Mission.Instance.OnModuleComplete(LockRigidbody != RigidbodyConstraints.None && !callModuleComplete);//Passa ela como complete, por que ela vai contruindo até o aviao ficar reto para quando ativar o autopilot stop ele congela a nave sem ter solavancos.
    }

    /// <summary>
    /// Sign of the previous frame's pitch. It is 0 before the first Update, which keeps the
    /// sign-flip test from firing on that frame.
    /// </summary>
    float sign;

    void Update()
    {
        if (!initialized)
            return;

        // DeltaAngle turns the 0..360 angle into a signed one; for example, 350 becomes -10.
        float currentxAngle = Mathf.DeltaAngle(0f, GameManager.AircraftTransform.eulerAngles.x);
        float signXangle = Mathf.Sign(currentxAngle);

        // Snaps pitch (signed, -180..180) to zero when it is within 1 degree of zero or when its
        // sign flips between frames.
        if (currentxAngle > -1 && currentxAngle < 1 || (sign != 0 && sign != signXangle))
        {
            Vector3 currentRotation = GameManager.AircraftTransform.eulerAngles;
            currentRotation.x = 0;
            GameManager.AircraftTransform.eulerAngles = currentRotation;

            // Applying the lock and calling Stop in the same step means the snap happens only
            // once.
            GameManager.instance.aircraft.aircraftRigidBody.constraints = LockRigidbody;

            Stop();
        }

        sign = signXangle;
    }
}
