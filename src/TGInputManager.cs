/*
 * Gathers one float per control surface into controllerMap, looked up by casting a
 * TGControllerSurface to an int. Each UpdateCustom reads axes with Input.GetAxis and keys as 1
 * only in the frame they are pressed. It skips one update for any entry set through SetInput with
 * resetNextFrame. When useAccelerometer is on, it then adds low-pass filtered device tilt to the
 * aileron and elevator values. Calibrate, run from StartCustom, captures the current tilt as
 * neutral for the elevator.
 */
using System;
using UnityEngine;

[Serializable]
public class TGControllerMap
{
    public string axisName;
    public TGControllerSurface controllerType;
    public KeyCode keyCode;
    public float inputValue;
    public bool resetNextFrame;
}

[Serializable]
public class TGInputManager : MonoBehaviour
{
    public bool useAccelerometer = true;
    /// <summary>
    /// The position of each entry must equal its enum value, because GetInput and SetInput index by
    /// that cast. Entries without a keyCode keep KeyCode.None and are read as axes.
    /// </summary>
    public TGControllerMap[] controllerMap = new TGControllerMap[] {
            new TGControllerMap { axisName = "ELEVATOR", controllerType = TGControllerSurface.ELEVATOR},
            new TGControllerMap { axisName = "RUDDER", controllerType = TGControllerSurface.RUDDER},
            new TGControllerMap { axisName = "AILERON", controllerType = TGControllerSurface.AILERON},
            new TGControllerMap { axisName = "THROTTLE", controllerType = TGControllerSurface.THROTTLE},
            new TGControllerMap { axisName = "REVERSER", controllerType = TGControllerSurface.REVERSER},
            new TGControllerMap { axisName = "WHEEL_BRAKE", controllerType = TGControllerSurface.WHEEL_BRAKE},
            new TGControllerMap { axisName = "ELEVATOR_TRIM", controllerType = TGControllerSurface.ELEVATOR_TRIM},
            new TGControllerMap { axisName = "PUSH_BACK", controllerType = TGControllerSurface.PUSH_BACK },
            new TGControllerMap { keyCode = KeyCode.G, controllerType = TGControllerSurface.LANDING_GEAR},
            new TGControllerMap { keyCode = KeyCode.F, controllerType = TGControllerSurface.FLAP_OPEN},
            new TGControllerMap { keyCode = KeyCode.H, controllerType = TGControllerSurface.FLAP_CLOSE},
            new TGControllerMap { keyCode = KeyCode.L, controllerType = TGControllerSurface.LIGHTS_SWITCH},
            new TGControllerMap { keyCode = KeyCode.P, controllerType = TGControllerSurface.SPOILER_SWITCH},
            new TGControllerMap { keyCode = KeyCode.O, controllerType = TGControllerSurface.DOORS_SWITCH},
            new TGControllerMap { keyCode = KeyCode.I, controllerType = TGControllerSurface.SWITCH_ENGINES},
            new TGControllerMap { keyCode = KeyCode.C, controllerType = TGControllerSurface.CAMERA_CHANGE},
        };

    Vector3 accel;
    Vector3 prev;
    /// <summary>
    /// The new reading and the previous filtered value count equally. A step from 0 to 1 gives 0.5,
    /// then 0.75 on the next update.
    /// </summary>
    const float kFilterFactor = (0.5f);

    Matrix4x4 calibrationMatrix;
    Vector3 accelerationSnapshot;

    public void StartCustom()
    {
        Calibrate();
    }

    /// <summary>
    /// With resetNextFrame true, the next UpdateCustom leaves this value in place and only clears
    /// the flag, so the value survives one update before normal input overwrites it.
    /// </summary>
    public void SetInput(TGControllerSurface controllerSurface, float value, bool resetNextFrame = true)
    {
        controllerMap[(int)controllerSurface].inputValue = value;
        controllerMap[(int)controllerSurface].resetNextFrame = resetNextFrame;
    }

    public float GetInput(TGControllerSurface controllerType)
    {
        return controllerMap[(int)controllerType].inputValue;
    }

    public void UpdateCustom()
    {
        if (!enabled)
            return;

        accel = Input.acceleration.normalized * kFilterFactor + (1.0f - kFilterFactor) * prev;
        prev = accel;

        for (int i = 0; i < controllerMap.Length; i++)
        {
            if (controllerMap[i].resetNextFrame)
            {
                controllerMap[i].resetNextFrame = false;
                continue;
            }

            if (controllerMap[i].keyCode == KeyCode.None)
            {
                controllerMap[i].inputValue = Input.GetAxis(controllerMap[i].axisName);
            }
            else
            {
                // GetKeyDown is true only in the press frame, so a held key still yields a single
                // 1. A flap key therefore moves TGFlap by one position per press.
                controllerMap[i].inputValue = Input.GetKeyDown(controllerMap[i].keyCode) ? 1 : 0;
            }
        }

        // The tilt is added after the loop, so it also adds to a value that SetInput injected and
        // that was kept this update.
        if (useAccelerometer)
        {
            controllerMap[(int)TGControllerSurface.AILERON].inputValue += accel.x;
            // The aileron uses the raw filtered x, while the elevator uses y after the calibration
            // matrix, so only the elevator is measured relative to the captured neutral tilt.
            controllerMap[(int)TGControllerSurface.ELEVATOR].inputValue += calibrationMatrix.MultiplyVector(accel).y;
        }
    }

    public void Calibrate()
    {
        accel = Input.acceleration.normalized;
        accelerationSnapshot = accel;
        // Builds the rotation from straight down the -Z axis to the current tilt. Its inverse maps
        // the calibrated pose back to -Z, so holding that pose gives an elevator tilt of about 0.
        Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), accelerationSnapshot);
        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1.0f, 1.0f, 1.0f));
        calibrationMatrix = matrix.inverse;
    }
}
