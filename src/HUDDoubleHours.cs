/*
 * Pulses a UI element. After 0.8 seconds of unscaled time, it grows the scale by 0.002 per frame
 * until x is 0.04 above the starting scale. It then shrinks the scale back, snaps it to the start
 * and waits again. Using unscaled time keeps the pulse running when the time scale changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDDoubleHours : MonoBehaviour
{
    public RectTransform myRect;

    Vector3 firstScale;

    Vector3 desloc;

    float time;

    bool scaleUp = true;

    void Start()
    {
        desloc = Vector3.zero;
        firstScale = myRect.localScale;


    }

    void Update()
    {
        time += Time.unscaledDeltaTime;


        if (time > 0.8f)
        {
            desloc = myRect.localScale;
            float add = 0.002f;
            if (scaleUp)
            {
                desloc.x += add;
                desloc.y += add;
                desloc.z += add;

                if (desloc.x >= firstScale.x + 0.04f)
                {
                    scaleUp = false;
                }

            }
            else
            {
                desloc.x -= add;
                desloc.y -= add;
                desloc.z -= add;

                if (desloc.x <= firstScale.x)
                {
                    scaleUp = true;
                    // The timer is reset only here, so the 0.8-second pause starts again after a
                    // full grow-and-shrink cycle.
                    time = 0;
                    desloc = firstScale;
                }

            }
            myRect.localScale = desloc;

        }
    }
}
