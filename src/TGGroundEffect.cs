using UnityEngine;

/// <summary>
/// Ground effect of the wing: within one wingspan of the TG_GROUND layer below this object the
/// wings get more lift and less drag, growing as the ground nears. The wings read the multipliers,
/// which stay at 1 until StartCustom runs (the aircraft starts it only for the player).
/// </summary>
public class TGGroundEffect : MonoBehaviour
{
    public float wingSpan = 11f;
    // Effect with the wing on the ground; it fades with the square of the height over the span.
    public float maxLiftIncrease = 0.1f;
    public float maxDragReduction = 0.2f;
    public float liftMultiplier = 1f;
    public float dragMultiplier = 1f;

    TGAircraft aircraft;
    Transform myTransform;
    int groundMask;

    public void StartCustom(TGAircraft aircraft)
    {
        this.aircraft = aircraft;
        myTransform = transform;
        groundMask = LayerMask.GetMask("TG_GROUND");
    }

    void FixedUpdate()
    {
        if (aircraft == null)
            return;
        float effect = 0f;
        RaycastHit hit;
        if (Physics.Raycast(myTransform.position, Vector3.down, out hit, wingSpan, groundMask, QueryTriggerInteraction.Ignore))
        {
            // E.g. 2.75 m over the ground with an 11 m span gives (1 - 0.25)^2 = 0.5625.
            float closeness = 1f - hit.distance / wingSpan;
            effect = closeness * closeness;
        }
        liftMultiplier = 1f + maxLiftIncrease * effect;
        dragMultiplier = 1f - maxDragReduction * effect;
    }
}
