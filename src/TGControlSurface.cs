/*
 * Turns one control axis's input into a deflection angle and rotates the surface's visual models
 * to match. For the player aircraft, it also stores the effective deflection used to bend the wing
 * geometry. StartCustom records each model's starting rotation so UpdateCustom can rebuild the
 * pose every frame. ModifyWingGeometry reads CurrentDeflection to rotate the trailing-edge points
 * about a hinge line. Elevators also apply trim and an airspeed response curve.
 */
using UnityEngine;

public class TGControlSurface : MonoBehaviour
{
    public TGControllerSurface AxisName;
    public float MaxDeflectionDegrees;
    public float DeflectionEffectiveness;
    public Transform[] visualModels;
    /// <summary>
    /// Captured in StartCustom. UpdateCustom resets each model to this rotation before rotating it,
    /// so angles never build up frame over frame.
    /// </summary>
    Quaternion[] visualModelsStartRotation;
    //trim variables
    public float MaxTrimDeflectionDegrees;
    public float TrimEffectiveness;
    public Transform[] visualTrimModels;
    Quaternion[] visualTrimModelsStartRotation;
    public Vector3 ModelRotationAxis = Vector3.left;
    public Vector3 TrimModelRotationAxis = Vector3.left;
    //ailerons only
    public float RootHingeDistanceFromTrailingEdge = 0.25f;
    public float TipHingeDistanceFromTrailingEdge = 0.25f;
    Vector3 WingRootAileronHingePos = Vector3.zero;
    Vector3 WingTipAileronHingePos = Vector3.zero;
    //simple model keyboard response
    public AnimationCurve KeyboardResponse;
    public bool Invert;
    /// <summary>
    /// Degrees. Only written for the player aircraft, so other aircraft keep their previous value.
    /// </summary>
    public float CurrentDeflection;
    //only really shoved into a variable for debugging
    public Vector3 center = Vector3.zero;
    public TGAircraft aircraft;
    public float input_angle;
    public float trim_angle;

    public void StartCustom()
    {
        if (visualModels != null)
        {
            if (visualModels.Length > 0)
            {
                visualModelsStartRotation = new Quaternion[visualModels.Length];
                for (int i = 0; i < visualModels.Length; i++)
                {
                    visualModelsStartRotation[i] = visualModels[i].localRotation;
                }
            }
        }

        //repeat for trim!
        if (visualTrimModels != null)
        {
            if (visualTrimModels.Length > 0)
            {
                visualTrimModelsStartRotation = new Quaternion[visualTrimModels.Length];
                for (int i = 0; i < visualTrimModels.Length; i++)
                {
                    visualTrimModelsStartRotation[i] = visualTrimModels[i].localRotation;
                }
            }
        }
    }

    public void UpdateCustom()
    {
        float responsescalar = 1;
        // Input is scaled to degrees; 0.5 with MaxDeflectionDegrees 20 gives 10°.
        input_angle = aircraft.inputManager.GetInput(AxisName) * MaxDeflectionDegrees;
        if (AxisName == TGControllerSurface.ELEVATOR)
        {
            if (aircraft.isPlayer)
            {
                //added keybaord response curve based on air speed.
                responsescalar = KeyboardResponse.Evaluate(aircraft.instrumentsManager.GetAirspeedKnots());
            }
            // Trim is read only for elevators; for other axes trim_angle keeps its current value.
            trim_angle = aircraft.inputManager.GetInput (TGControllerSurface.ELEVATOR_TRIM) * MaxTrimDeflectionDegrees;
            if (visualTrimModels != null)
            {
                for (int i = 0; i < visualTrimModels.Length; i++)
                {
                    visualTrimModels[i].localRotation = visualTrimModelsStartRotation[i];
                    visualTrimModels[i].Rotate(TrimModelRotationAxis, -trim_angle);
                }
            }
        }
        if (visualModels != null)
        {
            for (int i = 0; i < visualModels.Length; i++)
            {
                visualModels[i].localRotation = visualModelsStartRotation[i];
                // Visuals use input_angle before the Invert sign flip below, so inversion changes
                // only the deflection handed to the wing.
                visualModels[i].Rotate(ModelRotationAxis, input_angle);
            }
        }
        if (aircraft.isPlayer)
        {
            if (Invert)
            {
                input_angle = - input_angle;
                trim_angle = - trim_angle;
            }
            // For example, a 10° input with effectiveness 1, no trim and a response of 0.8 gives
            // 8°.
            CurrentDeflection = (input_angle * DeflectionEffectiveness + trim_angle * TrimEffectiveness) * responsescalar;
        }

    }

    /// <summary>
    /// Moves the trailing-edge points D and C in place, so callers see the deflected shape. The
    /// hinge sits the given fraction of the way from D toward A and from C toward B; 0.25 puts it a
    /// quarter of the way. Both edge offsets are rotated by CurrentDeflection degrees about the
    /// root-to-tip hinge axis, then added back to the hinge points.
    /// </summary>
    public void ModifyWingGeometry(ref Vector3 PointA, ref Vector3 PointB, ref Vector3 PointC, ref Vector3 PointD)
    {
        WingRootAileronHingePos = PointD + ((PointA - PointD) * RootHingeDistanceFromTrailingEdge);
        WingTipAileronHingePos = PointC + ((PointB - PointC) * TipHingeDistanceFromTrailingEdge);
        Vector3 VectorBetweenHingePoints = WingTipAileronHingePos - WingRootAileronHingePos;
        Vector3 VectorToInnerTrailingEdge = PointD - WingRootAileronHingePos;
        Vector3 VectorToOuterTrailingEdge = PointC - WingTipAileronHingePos;
        Quaternion RotateToMatchDeflection = Quaternion.AngleAxis(CurrentDeflection, VectorBetweenHingePoints.normalized);
        VectorToInnerTrailingEdge = RotateToMatchDeflection * VectorToInnerTrailingEdge;
        VectorToOuterTrailingEdge = RotateToMatchDeflection * VectorToOuterTrailingEdge;
        PointD = WingRootAileronHingePos + VectorToInnerTrailingEdge;
        PointC = WingTipAileronHingePos + VectorToOuterTrailingEdge;
    }
}
