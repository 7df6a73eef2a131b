/*
 * Holds autopilot settings and runs up to three PID loops that write control inputs on each
 * UpdateCustom call. StartCustom must run first: it stores the aircraft and sets gains, limits and
 * setpoints on each controller. Each loop is gated by its controller's enabled flag, which the Set
 * methods switch. The throttle loop chases a target speed in km/h. The aileron loop turns heading
 * error into a target angular velocity. The elevator loop turns height error into a target rate of
 * climb.
 */
using UnityEngine;

public class TGAutoPilot : MonoBehaviour {

    [Header("------------------ AUTO PILOT CONFIG ------------------")]
    //Vehicle Type
    public bool autopilot_available = false;
    public bool flight_director_available = false;

    //Vertical
    public float default_vertical_speed;

    //Throttle
    public bool autothrottle_available = false;
    public bool autothrottle_arming_required = false;
    public float autothrottle_max_rpm;
    public bool autothrottle_takeoff_ga = false;

    //Pitch
    public enum DefaultPitchMode
    {
        NONE,
        PITCH_HOLD,
        ALTITUDE_HOLD
    }
    public DefaultPitchMode default_pitch_mode;
    public float pitch_takeoff_ga = 0f;
    public float max_pitch;
    public float max_pitch_acceleration;
    public float max_pitch_velocity_lo_alt;
    public float max_pitch_velocity_hi_alt;
    public float max_pitch_velocity_lo_alt_breakpoint;
    public float max_pitch_velocity_hi_alt_breakpoint;

    //Roll
    public float max_bank;
    public float max_bank_acceleration;
    /// <summary>
    /// Sets the heading loop's setpoint range, and is also the angular-velocity target reached at a
    /// 180° heading error.
    /// </summary>
    public float max_bank_velocity;

    //Rate limit
    public float max_throttle_rate;

    //NAV control loop
    public float nav_proportional_control;
    public float nav_integrator_control;
    public float nav_derivative_control = 0f;
    public float nav_integrator_boundary;
    public float nav_derivative_boundary;

    //GS control loop
    public float gs_proportional_control;
    public float gs_integrator_control;
    public float gs_derivative_control = 0f;
    public float gs_integrator_boundary;
    public float gs_derivative_boundary;

    public float yaw_damper_gain = 0f;

    //Flight director modes
    public float direction_indicator = 0f;
    public float attitude_indicator;

    public enum DefaultBankMode {
        NONE,
        WING_LEVEL_HOLD,
        HEADING_HOLD
    };

    public DefaultBankMode default_bank_mode;
    public int use_no_default_pitch = 0;


    private TGAircraft aircraft;

    //PID Controllers
    [Header("------------------ PID CONTROLLERS ----------------------")]
    public TGPIDController throttleController;
    public TGPIDController headingController;
    public TGPIDController altitudeController;
    /// <summary>
    /// Compared with GetAirspeedKMH, so this value is in km/h.
    /// </summary>
    public float _desiredSpeed = 200f;
    public float _desiredHeading = 15.0f;
    /// <summary>
    /// Meters, compared against GetAltitudeMeters(false).
    /// </summary>
    public float _desiredHeight = 300.0f;
    /// <summary>
    /// Peak rate of climb or descent, in m/s, that the altitude loop asks for.
    /// </summary>
    public float _desiredVerticalSpeed = 4.0f;


    //Cached Variables
    private float actual_height;
    private float desiredRateOfClimb;
    private float actualRateOfClimb;

    //Public Methods
    public void SetSpeedControl(bool isOn, float desiredSpeedKMH)
    {
        throttleController.enabled = isOn;
        if (isOn)
        {
            _desiredSpeed = desiredSpeedKMH;
        }
    }

    public void SetHeadingControl(bool isOn, float desiredHeadingDegrees)
    {
        headingController.enabled = isOn;
        if (isOn)
        {
            _desiredHeading = desiredHeadingDegrees;
        }
    }

    public void SetDesiredHeight(bool isOn, float desiredHeightMeters)
    {
        altitudeController.enabled = isOn;
        if (isOn)
        {
            _desiredHeight = desiredHeightMeters;
        }
    }

    /// <summary>
    /// Takes effect on the next UpdateCustom, but the altitude controller's setpoint range stays as
    /// StartCustom sized it from the earlier value.
    /// </summary>
    public void SetVerticalSpeed(float desiredVerticalSpeedMetersPerSecond)
    {
        _desiredVerticalSpeed = desiredVerticalSpeedMetersPerSecond;
    }

    /// <summary>
    /// Must run before UpdateCustom, which dereferences aircraft. It also resets
    /// _desiredVerticalSpeed from default_vertical_speed, so SetVerticalSpeed belongs after it.
    /// </summary>
    public void StartCustom(TGAircraft _aircraft)
    {
        aircraft = _aircraft;
        throttleController.setPID(0.15f, 0f, 0f);
        throttleController.setOutputLimits(0f, 1f);
        throttleController.setMaxIOutput(1f);
        throttleController.setOutputFilter(0.25f);
        throttleController.setSetpointRange(aircraft.maxIndicatedSpeedKnots * 2f);
        throttleController.setSetPoint(_desiredSpeed);

        headingController.setPID(0.1f, 0f, 0f);
        headingController.setOutputLimits(1f);
        headingController.setOutputRampRate(0.1f);
        headingController.setOutputFilter(0.3f);
        headingController.setSetpointRange(max_bank_velocity);
        headingController.setSetPoint(_desiredHeading);

        _desiredVerticalSpeed = default_vertical_speed; //in meters per second

        altitudeController.setPID(1f, 0f, 0f);
        altitudeController.setInvertedDirection(true);
        altitudeController.setOutputLimits(1f);
        altitudeController.setOutputRampRate(0.1f);
        altitudeController.setOutputFilter(0.9f);
        // The altitude loop's setpoint is a climb rate, so its range is twice the configured
        // vertical speed; 4 m/s gives 8.
        altitudeController.setSetpointRange(_desiredVerticalSpeed * 2f);
        altitudeController.setSetPoint(_desiredVerticalSpeed);
    }

    public void UpdateCustom()
    {
        if (throttleController.enabled)
        {
            throttleController.setSetPoint(_desiredSpeed);
            aircraft.inputManager.SetInput(TGControllerSurface.THROTTLE, throttleController.getOutput(aircraft.instrumentsManager.GetAirspeedKMH()), true);
        }

        if (headingController.enabled)
        {
            // DeltaAngle takes the shorter way round, giving -1..1 after dividing by 180. For
            // example, heading 350° and target 10° give 20/180 ≈ 0.11; with max_bank_velocity 9,
            // the target angular velocity is 1.
            float heading_error_normalized = Mathf.DeltaAngle(aircraft.instrumentsManager.GetHeadingDegrees(), _desiredHeading) / 180f;
            float setpoint_to_pid = Mathf.LerpUnclamped(0f, max_bank_velocity, heading_error_normalized);

            headingController.setSetPoint(setpoint_to_pid);
            // The measured angular velocity is compared against that target, and the result drives
            // the aileron.
            aircraft.inputManager.SetInput(TGControllerSurface.AILERON, headingController.getOutput(aircraft.instrumentsManager.GetAngularVelocity()), true);
        }

        if (altitudeController.enabled)
        {
            actual_height = aircraft.instrumentsManager.GetAltitudeMeters(false);

            // Below target, the climb rate shrinks linearly as height approaches the target. At
            // 150 m of 300 m with 4 m/s, 1 - 0.5 = 0.5 gives 2 m/s, falling to 0 at the target.
            if (actual_height < _desiredHeight)
                desiredRateOfClimb = Mathf.Lerp(0f, _desiredVerticalSpeed, 1f - (actual_height / _desiredHeight));
            else
                desiredRateOfClimb = -Mathf.Lerp(_desiredVerticalSpeed, 0f, (_desiredHeight / actual_height));

            altitudeController.setSetPoint(desiredRateOfClimb);
            actualRateOfClimb = aircraft.instrumentsManager.GetRateOfClimbMPS();
            aircraft.inputManager.SetInput(TGControllerSurface.ELEVATOR, altitudeController.getOutput(actualRateOfClimb), true);

        }
    }
}
