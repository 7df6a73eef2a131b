using UnityEngine;

/// <summary>
/// One lifting panel (a wing half, a tailplane or a fin), split along its span into sections.
/// Each fixed step every section takes the airflow at its quarter chord, reads CL, CD and CM from
/// the aerofoil at its angle of attack, adds the flap and spoiler increments, and applies lift, drag
/// and pitching moment to the aircraft's rigidbody at that point.
/// Geometry is in the wing's local space: the root leading edge sits at the origin, the span runs
/// along +x (along -x when the object carries a TGMirrorWing) and the chord runs back along -z, so
/// local y is the lifting side. Dihedral and incidence come from the transform's rotation. Each
/// section has the points A (root leading edge), B (tip leading edge), C (tip trailing edge) and
/// D (root trailing edge), as TGControlSurface.ModifyWingGeometry expects.
/// </summary>
public class TGWing : MonoBehaviour
{
    public TGAircraft aircraft;
    public TGAerofoil aerofoil;
    public float rootChord = 1.5f;
    public float tipChord = 1.5f;
    public float span = 5f;
    // How far the tip leading edge sits behind the root leading edge, in metres.
    public float tipSweep = 0f;
    public int sectionCount = 4;
    // Surfaces, flaps, spoilers and prop wash of this panel; surfaces and flaps act on every section.
    public TGControlSurface[] controlSurfaces = new TGControlSurface[0];
    public TGFlap[] flaps = new TGFlap[0];
    public TGSpoiler[] spoilers = new TGSpoiler[0];
    public TGPropWash[] propWashes = new TGPropWash[0];
    // Off for tail surfaces and for the showroom aircraft.
    public bool evaluateStall = true;
    public bool isStalling;

    Transform myTransform;
    float mirrorSign = 1f;
    Vector3 rootLE, tipLE, tipTE, rootTE;
    float[] sectionArea;
    float[] sectionChord;
    float stallAngleHigh = 90f, stallAngleLow = -90f;
    // Below this airflow (m/s) the angle of attack means nothing, so a section never counts as stalled.
    const float stallMinAirspeed = 10f;

    public void StartCustom()
    {
        myTransform = transform;
        mirrorSign = GetComponent<TGMirrorWing>() != null ? -1f : 1f;
        sectionCount = Mathf.Max(sectionCount, 1);
        rootLE = Vector3.zero;
        rootTE = new Vector3(0f, 0f, -rootChord);
        tipLE = new Vector3(span * mirrorSign, 0f, -tipSweep);
        tipTE = tipLE + new Vector3(0f, 0f, -tipChord);

        sectionArea = new float[sectionCount];
        sectionChord = new float[sectionCount];
        for (int i = 0; i < sectionCount; i++)
        {
            // Mean chord of the section, e.g. root 1.6 and tip 1.2 in one section gives 1.4.
            sectionChord[i] = Mathf.Lerp(rootChord, tipChord, (i + 0.5f) / sectionCount);
            sectionArea[i] = sectionChord[i] * span / sectionCount;
        }

        // The stall angles are where the CL curve peaks on either side of zero.
        float maxCL = float.MinValue, minCL = float.MaxValue;
        for (float a = 0f; a <= 90f; a += 0.5f)
        {
            float cl = aerofoil.CL.Evaluate(a);
            if (cl > maxCL) { maxCL = cl; stallAngleHigh = a; }
            cl = aerofoil.CL.Evaluate(-a);
            if (cl < minCL) { minCL = cl; stallAngleLow = -a; }
        }
    }

    public void FixedUpdateCustom(float totalFixedTime)
    {
        Rigidbody body = aircraft.aircraftRigidBody;
        float density = AirDensity(myTransform.position.y);

        float groundLift = 1f, groundDrag = 1f;
        for (int i = 0; i < aircraft.groundEffects.Length; i++)
        {
            groundLift = Mathf.Max(groundLift, aircraft.groundEffects[i].liftMultiplier);
            groundDrag = Mathf.Min(groundDrag, aircraft.groundEffects[i].dragMultiplier);
        }

        float flapCL = 0f, flapCD = 0f, flapCM = 0f;
        for (int i = 0; i < flaps.Length; i++)
        {
            flapCL += flaps[i].GetCL();
            flapCD += flaps[i].GetCD();
            flapCM += flaps[i].GetCM();
        }
        for (int i = 0; i < spoilers.Length; i++)
        {
            flapCL += spoilers[i].GetCL();
            flapCD += spoilers[i].GetCD();
            flapCM += spoilers[i].GetCM();
        }

        bool stalled = false;
        for (int i = 0; i < sectionCount; i++)
        {
            float t0 = (float)i / sectionCount, t1 = (float)(i + 1) / sectionCount;
            Vector3 a = Vector3.Lerp(rootLE, tipLE, t0);
            Vector3 b = Vector3.Lerp(rootLE, tipLE, t1);
            Vector3 c = Vector3.Lerp(rootTE, tipTE, t1);
            Vector3 d = Vector3.Lerp(rootTE, tipTE, t0);
            // Deflections swing the trailing edge, which turns the chord and so the angle of attack.
            for (int j = 0; j < controlSurfaces.Length; j++)
            {
                controlSurfaces[j].ModifyWingGeometry(ref a, ref b, ref c, ref d);
            }

            Vector3 leadingEdge = myTransform.TransformPoint((a + b) * 0.5f);
            Vector3 trailingEdge = myTransform.TransformPoint((c + d) * 0.5f);
            Vector3 spanDir = myTransform.TransformDirection(b + c - a - d).normalized;
            Vector3 chordDir = Vector3.ProjectOnPlane(leadingEdge - trailingEdge, spanDir).normalized;
            Vector3 upDir = Vector3.Cross(spanDir, -chordDir) * mirrorSign;
            Vector3 point = Vector3.Lerp(trailingEdge, leadingEdge, 0.75f);

            // Airflow relative to the section: the point's own motion reversed, plus the prop wash
            // blown back against the thrust. The code supplies no wind.
            Vector3 airflow = -body.GetPointVelocity(point);
            for (int j = 0; j < propWashes.Length; j++)
            {
                bool[] affected = propWashes[j].AffectedSections;
                if (affected != null && i < affected.Length && affected[i])
                {
                    airflow -= propWashes[j].GetPropWash() * propWashes[j].PropWashStrength;
                }
            }
            // Only the flow across the span makes lift (simple sweep theory).
            airflow = Vector3.ProjectOnPlane(airflow, spanDir);
            float speed = airflow.magnitude;
            if (speed < 0.1f)
                continue;
            Vector3 flowDir = airflow / speed;

            // Positive when the air comes from the lifting side's underneath, e.g. air moving back and
            // up at 5 degrees gives +5.
            float alpha = Mathf.Atan2(Vector3.Dot(flowDir, upDir), -Vector3.Dot(flowDir, chordDir)) * Mathf.Rad2Deg;
            float cl = (aerofoil.CL.Evaluate(alpha) + flapCL) * groundLift;
            float cd = (aerofoil.CD.Evaluate(alpha) + flapCD) * groundDrag;
            float cm = aerofoil.CM.Evaluate(alpha) + flapCM;

            // Dynamic pressure times area, e.g. 1.225 kg/m3 at 50 m/s over 2 m2 gives 3062.5 N.
            float qS = 0.5f * density * speed * speed * sectionArea[i];
            Vector3 liftDir = Vector3.Cross(spanDir, flowDir) * mirrorSign;
            body.AddForceAtPosition((liftDir * cl + flowDir * cd) * qS, point, ForceMode.Force);
            // A positive CM turns the leading edge toward the lift (nose up).
            body.AddTorque(Vector3.Cross(-flowDir, liftDir) * (cm * qS * sectionChord[i]), ForceMode.Force);

            if (speed > stallMinAirspeed && (alpha > stallAngleHigh || alpha < stallAngleLow))
                stalled = true;
        }

        isStalling = evaluateStall && stalled;
        if (evaluateStall && aircraft.isPlayer)
        {
            // The aircraft stalls while any wing that evaluates the stall is stalled.
            bool anyStalling = false;
            for (int i = 0; i < aircraft.wings.Length; i++)
            {
                anyStalling |= aircraft.wings[i].isStalling;
            }
            aircraft.instrumentsManager.isStalling = anyStalling;
            aircraft.soundsManager.PlayStallWarning(anyStalling);
        }
    }

    /// <summary>
    /// Air density in kg/m3 of the standard atmosphere at a height in metres: 1.225 at sea level,
    /// about 0.905 at 3000 m, 0.364 at 11000 m.
    /// </summary>
    static float AirDensity(float altitude)
    {
        altitude = Mathf.Max(altitude, 0f);
        if (altitude < 11000f)
            return 1.225f * Mathf.Pow(1f - 2.25577e-5f * altitude, 4.2559f);
        return 0.3639f * Mathf.Exp((11000f - altitude) / 6341.6f);
    }
}
