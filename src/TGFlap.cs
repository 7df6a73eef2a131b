using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that describes a flap group and all its flap surfaces.
/// </summary>
public class TGFlap : MonoBehaviour
{
    /// <summary>
    /// The flap angle for each flap position, used to animate the flap transition.
    /// </summary>
    public AnimationCurve flapsAnglePerPosition;

    /// <summary>
    /// Flap type. Used for smoke and other special effects.
    /// </summary>
    public FlapType flapType;

    /// <summary>
    /// Flap system operation type.
    /// </summary>
    public FlapSystemType flapSystemType;

    /// <summary>
    /// The normalized animation position
    /// </summary>
    public float normalizedAnimationPosition;

    /// <summary>
    /// The normalized position (from 0 to 1).
    /// </summary>
    public float normalizedPosition;

    /// <summary>
    /// The maximum flap positions.
    /// </summary>
    public int maxFlapPositions;

    /// <summary>
    /// Array with all possible flap angles.
    /// </summary>
    public float[] flapAngles;

    /// <summary>
    /// Flap current angle.
    /// </summary>
    public float actualFlapAngle;

    /// <summary>
    /// Flap current position
    /// </summary>
    public int flapPosition;

    /// <summary>
    /// Flap desired angle.
    /// </summary>
    public float desiredFlapAngle;

    /// <summary>
    /// Time elapsed since the current flap transition started.
    /// </summary>
    public float elapsedTime;

    /// <summary>
    /// Start flap angle in the current flap transition.
    /// </summary>
    public float startFlapAngle;

    /// <summary>
    /// Time to complete the transition.
    /// </summary>
    public float totalTimeToAnimate;

    /// <summary>
    /// Maximum flap angle.
    /// </summary>
    public float maxFlapAngle;

    /// <summary>
    /// Transition speed.
    /// </summary>
    public float anglePerSeconds;

    public Animator animationFlapAircraft;
    public string animationName;

    /// <summary>
    /// The aircraft using this flap.
    /// </summary>
    public TGAircraft aircraft;

    /// <summary>
    /// The vapor trail fx.
    /// </summary>
    public TGParticlesConfig vaporTrail;

    /// <summary>
    /// Indicates that the vapor trail is available.
    /// </summary>
    bool hasVaporTrail;

    /// <summary>
    /// Scalar for the total flap coeffient of lift.
    /// </summary>
    public float CL_scalar = 1.0f;

    /// <summary>
    /// Scalar for the total flap coeffient of drag.
    /// </summary>
    public float CD_scalar = 1.0f;

    /// <summary>
    /// Scalar for the total flap coeffient of moment.
    /// </summary>
    public float CM_scalar = 1.0f;

    /// <summary>
    /// The span outboard. Most of the times equals flap span.
    /// </summary>
    public float spanOutboard = 1.0f;

    /// <summary>
    /// Extendeding time.
    /// </summary>
    public float extendingTime = 1.0f;

    /// <summary>
    /// Flap damaging speed.
    /// </summary>
    public float damagingSpeed = 1.0f;

    /// <summary>
    /// Flap blowout speed.
    /// </summary>
    public float blowoutSpeed = 1.0f;

    /// <summary>
    /// Indicates that flaps are in open position.
    /// </summary>
    public bool flapIsOpen;

    /// <summary>
    /// The replay next event index.
    /// </summary>
    int nextReplayIndex = -1;

    /// <summary>
    /// The replay data for this flap's events.
    /// </summary>
    [HideInInspector]
    public List<TGReplayData> replayData;


    Transform myTransform;

    public void StartCustom()
    {
        // The Animator float parameter is always named "flaps", whatever name was set beforehand.
        animationName = "flaps";
        // Seeds the replay with a position-0 event at time 0, so a replay starts with the flaps
        // retracted and the list is never empty.
        replayData = new List<TGReplayData>() { new TGReplayData { time = 0, eventData = new int[1] } };
        hasVaporTrail = vaporTrail != null && vaporTrail.particlePrefab != null;

        myTransform = GetComponent<Transform>();
    }

    /// <summary>
    /// Sets the flap position.
    /// </summary>
    /// <param name="pos">The position index.</param>
    public void SetFlapPosition(int pos)
    {
        // The index is clamped to 0..maxFlapPositions-1, so a press past either end stays there.
        pos = Mathf.Clamp(pos, 0, maxFlapPositions - 1);
        flapIsOpen = pos != 0;

        aircraft.instrumentsManager.FlapStateChanged(pos, gameObject.name);

        // The index is used as the curve time. Curve keys are therefore expected at times 0, 1, 2
        // and so on.
        flapPosition = pos;
        desiredFlapAngle = flapsAnglePerPosition.Evaluate(flapPosition);

        float totalAngle = Mathf.Abs(desiredFlapAngle - actualFlapAngle);

        // Travel time is proportional to the angle change. With a 40° maximum over 4 s (10°/s),
        // moving from 10° to 30° takes 2 s. A zero change gives 0 s, and UpdateCustom then skips
        // the animation.
        totalTimeToAnimate = totalAngle / anglePerSeconds;
        // Restarting from the current angle lets a new command reverse a flap mid-travel without a
        // jump.
        startFlapAngle = actualFlapAngle;
        elapsedTime = 0;
        // With 3 positions, index 1 gives 0.5 and index 2 gives 1.
        normalizedPosition = (float)flapPosition / (float)(maxFlapPositions - 1);

        aircraft.soundsManager.PlayFlapsSound();

        // Only the player's live commands are recorded, so moves replayed from the log are not
        // added again.
        if (aircraft.isPlayer && !aircraft.isReplay)
        {
            replayData.Add(new TGReplayData() { time = aircraft.flightUpdateTime, eventData = new int[] { pos } });
        }
    }

    /// <summary>
    /// Sets the flap parameters.
    /// </summary>
    public void SetFlap(FlapType _flapType, FlapSystemType _flapSystemType, float[] _flapAngles, float _CL_scalar, float _CD_scalar, float _CM_scalar, float _spanOutboard, float _extendingTime, float _damagingSpeed, float _blowoutSpeed, AnimationCurve _flapsAnglePerPosition)
    {
        flapType = _flapType;
        flapSystemType = _flapSystemType;
        CL_scalar = _CL_scalar;
        CD_scalar = _CD_scalar;
        CM_scalar = _CM_scalar;
        spanOutboard = _spanOutboard;
        extendingTime = _extendingTime;
        damagingSpeed = _damagingSpeed;
        blowoutSpeed = _blowoutSpeed;
        flapsAnglePerPosition = _flapsAnglePerPosition;
        // The number of flap positions equals the number of keys in the curve.
        maxFlapPositions = flapsAnglePerPosition.keys.Length;
        flapAngles = _flapAngles;
        // The maximum angle is the curve value at its last key. It sets the travel speed and the
        // animation scale.
        maxFlapAngle = flapsAnglePerPosition.Evaluate(flapsAnglePerPosition.keys[flapsAnglePerPosition.keys.Length - 1].time);

        // extendingTime is the time to travel the full range from 0 to maxFlapAngle.
        anglePerSeconds = maxFlapAngle / extendingTime;
    }

    /// <summary>
    /// Gets the CL known as ΔCL cause by the current deflection.
    /// 
    /// It doesn't take into account the increase of the zero lift angle of attack, neither the increase of the slope of lift
    /// that ocurrs with the flap deflection, therefore in this engine those have to be defined in the curves.
    /// Another characteristic about this implementation is that the scalars can be viewed as an aproximation to the actual
    /// deflection of each type of flap.
    /// 
    /// Notes: 
    /// Rad2Deg = 360/(2PI) 
    /// PI/180 = 0.0174532924f
    /// 
    ///  SUBSTITUTING THE CONSTANTS: ΔCL = ActualFlapAngle * CL_scalar * Constant
    ///  
    /// </summary>
    public float GetCL()
    {
        // Degrees times π/180 gives radians. For example, 20° with a scalar of 1 gives ΔCL of
        // about 0.349.
        return actualFlapAngle * CL_scalar * Mathf.Deg2Rad;
    }

    /// <summary>
    /// Gets the CD known as ΔCD cause by the current deflection.
    /// </summary>
    public float GetCD()
    {
        // Same degree-to-radian conversion as GetCL, scaled by CD_scalar.
        return actualFlapAngle * CD_scalar * Mathf.Deg2Rad;
    }

    /// <summary>
    /// Gets the CM known as ΔCM cause by the current deflection.
    /// </summary>
    public float GetCM()
    {
        // Same degree-to-radian conversion as GetCL, scaled by CM_scalar.
        return actualFlapAngle * CM_scalar * Mathf.Deg2Rad;
    }

    public void UpdateCustom()
    {
        //The animation only occurs if there is going to be a change in the flap deflection
        if (!Mathf.Approximately(desiredFlapAngle, actualFlapAngle))
        {

            // SmoothStep clamps its fraction to 0..1, so once elapsedTime passes
            // totalTimeToAnimate the angle rests at the desired value.
            elapsedTime += Time.deltaTime;

            // desired position - where we want to end up
            // travelled 			- how far we have travelled up to now. Travelled = elapsedTime / speed;
            // total				- total distance of the lerp. total = desiredFlapAngle - startFlapAngle;
            // result				- the current flap angle to set in rotation
            actualFlapAngle = Mathf.SmoothStep(startFlapAngle, desiredFlapAngle, elapsedTime / totalTimeToAnimate);
            // This is the fraction of the maximum angle that drives the Animator. For example, 20°
            // of 40° gives 0.5.
            normalizedAnimationPosition = actualFlapAngle / maxFlapAngle;
            animationFlapAircraft.SetFloat(animationName, normalizedAnimationPosition);
        }

        if (aircraft.isPlayer)
        {
            // Flap inputs are one-frame key-down pulses, so each press moves the flap by one
            // position. Opening wins if both are pressed.
            if (aircraft.inputManager.GetInput(TGControllerSurface.FLAP_OPEN) > 0)
            {
                SetFlapPosition(flapPosition + 1);
            }
            else if (aircraft.inputManager.GetInput(TGControllerSurface.FLAP_CLOSE) > 0)
            {
                SetFlapPosition(flapPosition - 1);
            }
        }

        if (hasVaporTrail)
        {
            // The trail shows only on trailing flaps deflected past half their maximum at
            // airspeeds above 30 m/s.
            if (flapType == FlapType.Trailing && actualFlapAngle > (maxFlapAngle / 2) && aircraft.instrumentsManager.GetAirspeedMS() > 30)
            {
                vaporTrail.Play(myTransform.position);
            }
            else
            {
                vaporTrail.Stop(ParticleSystemStopBehavior.StopEmitting);
            }
        }
    }

    /// <summary>
    /// Sets the replay time.
    /// </summary>
    public void SetReplayTime()
    {
		// Jumps to the replay time by applying the last event at or before it, then queues the
		// following event, or -1 when none remains.
		int prevEvent = TGReplayData.FindPreviousEvent(replayData, aircraft.replayTime);

        if (replayData.Count > prevEvent + 1)
        {
            nextReplayIndex = prevEvent + 1;
        }
        else
        {
            nextReplayIndex = -1;
        }
        SetFlapPosition(replayData[prevEvent].eventData[0]);
		// For the seed event, a very large elapsed time makes SmoothStep finish at once, so the
		// flap snaps to its starting angle.
		if (prevEvent != 0)
            elapsedTime += aircraft.replayTime - replayData[prevEvent].time;
        else
            elapsedTime = 100000;
        // Applies the new angle immediately instead of waiting for the next frame.
        UpdateCustom();

    }

    /// <summary>
    /// Updates the replay time.
    /// </summary>
    public void UpdateReplayTime()
    {
        UpdateCustom();
        if (nextReplayIndex != -1)
        {
            // An event fires once the replay clock has passed its time, in list order.
            if (replayData[nextReplayIndex].time < aircraft.replayTime)
            {
                SetFlapPosition(replayData[nextReplayIndex].eventData[0]);
                elapsedTime += aircraft.replayTime - replayData[nextReplayIndex].time;

                // Advances to the next event, or -1 when the list is exhausted, which stops
                // further checks.
                if (replayData.Count > nextReplayIndex + 1)
                {
                    nextReplayIndex++;
                }
                else
                {
                    nextReplayIndex = -1;
                }
            }
        }
    }

    /// <summary>
    /// Flap Type. Used for special effects.
    /// </summary>
    public enum FlapType
    {
        None, Trailing, Leading
    }


    /// <summary>
    /// Flap System operation type.
    /// </summary>
    public enum FlapSystemType
    {
        Electric, Hydraulic, Pneumatic, Manual, None
    }
}
