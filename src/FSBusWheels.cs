/*
 * Spins a bus's four wheel children about their local X axis at 250 degrees per second, scaled by
 * frame time.
 */
using UnityEngine;

public class FSBusWheels : MonoBehaviour
{
    private Transform[] WheelTransforms;

    private float DeltaTimer;

    private void Start()
    {
        WheelTransforms = new Transform[4];

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name.StartsWith("Wheel"))
            {
                // Each matching child goes into the slot one below its child index, so the wheels
                // are expected as children 1 to 4.
                WheelTransforms[i - 1] = transform.GetChild(i);
            }
        }
    }

    private void Update()
    {
        DeltaTimer = Time.deltaTime;

        for (int i = 0; i < WheelTransforms.Length; i++)
        {
            // At 60 frames per second deltaTime is about 0.0167, which gives roughly 4.2 degrees
            // per frame.
            WheelTransforms[i].Rotate(250f * DeltaTimer, 0, 0, Space.Self);
        }
    }
}
