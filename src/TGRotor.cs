/*
 * Simulates one rotor's speed and how it looks. FixedUpdateCustom toggles the engine on a fresh
 * switch press, picks a target RPM from throttle and engine state, eases the current RPM towards
 * it and cuts the engine when fuel runs out. UpdateCustom reads that RPM to fade between the fixed
 * and blurred propeller renderers and to spin the rotor. StartCustom must run before UpdateCustom,
 * because it caches whether each renderer is usable.
 */
using UnityEngine;

public class TGRotor : MonoBehaviour
{
    public enum RotorStateEnum
    {
        UNKNOWN,
        OFF,
        RUNNING
    }

    public float IdleRPM = 280f;
    public float MaxRPM = 2800f;
    public float DesiredRPM = 0;
    public float CurrentRPM = 0f;
    public RotorStateEnum engineState = RotorStateEnum.RUNNING;
    public TGAircraft aircraft;
    public Renderer propellerFixedRenderer;
    public Renderer propellerBlurRenderer;
    public Transform rotorTransform;
    public int engineIndex;

    private bool hasPropellerBlur;
    private bool hasPropellerFixed;
    private bool switchWasPressed;

    public void StartCustom()
    {
        hasPropellerBlur = null != propellerBlurRenderer && propellerBlurRenderer.material != null;
        hasPropellerFixed = null != propellerFixedRenderer && propellerFixedRenderer.material != null;
    }

    public void FixedUpdateCustom(float totalFixedTime)
    {
        // Toggles once per press: the input can stay above 0 for more than one fixed step.
        bool switchPressed = aircraft.inputManager.GetInput(TGControllerSurface.SWITCH_ENGINES) > 0f;
        if (switchPressed && !switchWasPressed)
        {
            SwitchEngine();
        }
        switchWasPressed = switchPressed;

        var input = aircraft.inputManager.GetInput(TGControllerSurface.THROTTLE);
        input = Mathf.Clamp(input, 0, 1f);

        switch (engineState)
        {
            case RotorStateEnum.OFF:
                DesiredRPM = 0f;
                break;
            case RotorStateEnum.RUNNING:
                // Throttle maps linearly from idle to max: with the defaults, throttle 0.5 gives
                // 280 + 2520 × 0.5 = 1540 RPM. The UNKNOWN state keeps the previous target.
                DesiredRPM = IdleRPM + (MaxRPM - IdleRPM) * input;
                break;
        }

        // Each step closes a fraction of the gap equal to Time.fixedDeltaTime, so at 0.02 s the
        // RPM moves 2% of the way per step and never overshoots.
        CurrentRPM = Mathf.Lerp(CurrentRPM, DesiredRPM, Time.fixedDeltaTime);

        if (aircraft.fuelManager.currentCapacity <= 0f && engineState == RotorStateEnum.RUNNING)
        {
            SetEngineOff();
        }
    }

    public void UpdateCustom()
    {
        var rpmRatio = CurrentRPM / MaxRPM;
        if (hasPropellerBlur)
        {
            propellerBlurRenderer.material.SetFloat("_Alpha", rpmRatio);
        }
        if (hasPropellerFixed)
        {
            propellerFixedRenderer.material.SetFloat("_Alpha", 1f - rpmRatio);
        }
        // One RPM is 360 degrees per 60 seconds, hence 6 degrees per second for each RPM.
        rotorTransform.Rotate(Vector3.forward, CurrentRPM * 6f * Time.deltaTime);
    }

    public void SwitchEngine()
    {
        // A destroyed aircraft ignores the switch, and an UNKNOWN state is never toggled.
        if (!aircraft.destroyed)
        {
            switch (engineState)
            {
                case RotorStateEnum.OFF:
                    SetEngineOn();
                    break;
                case RotorStateEnum.RUNNING:
                    SetEngineOff();
                    break;
            }
        }
    }

    public void SetEngineOff()
    {
        if (engineState != RotorStateEnum.OFF)
        {
            engineState = RotorStateEnum.OFF;
        }
    }

    public void SetEngineOn()
    {
        if (engineState != RotorStateEnum.RUNNING)
        {
            engineState = RotorStateEnum.RUNNING;
        }
    }
}
