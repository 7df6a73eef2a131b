/*
 * Briefly shows four HUD labels by fading each one in, holding it, and fading it out. Each label
 * has a frame counter; a fadeIn call resets it to 0, and Update raises every counter by one each
 * frame. A counter at or above max means that label is idle.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDNamesFade : MonoBehaviour
{
    #region Variables

    public TextMeshProUGUI lblGear;
    public TextMeshProUGUI lblSpoiler;
    public TextMeshProUGUI lblBrake;
    public TextMeshProUGUI lblCamera;

    Color colorGear;
    Color colorSpoiler;
    Color colorBrake;
    Color colorCamera;

    /// <summary>
    /// Frames per fade cycle. With 200 the thirds fall at 66 and 132, and colorStep is 1/66, about
    /// 0.015 alpha per frame.
    /// </summary>
    int max = 200;
    int ctdGear = 0;
    int ctdSpoiler = 0;
    int ctdBrake = 0;
    int ctdCamera = 0;

    int maxOneThird;
    int maxTwoThird;

    float colorStep;
    bool brakePressed = false;

    #endregion

    #region Functions

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Hides every label and parks the counters at max, so nothing shows until a fadeIn call.
    /// </summary>
    public void Initialize()
    {
        maxOneThird = max / 3;
        maxTwoThird = maxOneThird + maxOneThird;
        colorStep = 1f / maxOneThird;

        colorGear = lblGear.color;
        colorGear.a = 0;
        lblGear.color = colorGear;

        colorSpoiler = lblSpoiler.color;
        colorSpoiler.a = 0;
        lblSpoiler.color = colorSpoiler;

        colorBrake = lblBrake.color;
        colorBrake.a = 0;
        lblBrake.color = colorBrake;

        colorCamera = lblCamera.color;
        colorCamera.a = 0;
        lblCamera.color = colorCamera;

        ctdGear = max;
        ctdSpoiler = max;
        ctdBrake = max;
        ctdCamera = max;

    }

    void Update()
    {
        if (ctdGear < max)
        {
            colorGear = lblGear.color;
            // Frames below 66 add colorStep, frames 66 to 132 add 1 (clamped to fully visible),
            // and later frames subtract colorStep. Timing is counted in frames, so at 60 fps a
            // cycle lasts about 3.3 s.
            colorGear.a += (ctdGear < maxOneThird) ? colorStep : ((ctdGear > maxTwoThird) ? -colorStep : 1f);
            colorGear.a = Mathf.Clamp01(colorGear.a);
            lblGear.color = colorGear;
        }

        if (ctdSpoiler < max)
        {
            colorSpoiler = lblSpoiler.color;
            colorSpoiler.a += (ctdSpoiler < maxOneThird) ? colorStep : ((ctdSpoiler > maxTwoThird) ? -colorStep : 1f);
            colorSpoiler.a = Mathf.Clamp01(colorSpoiler.a);
            lblSpoiler.color = colorSpoiler;
        }

        // While the brake is held, the counter is reset every frame, so the label stays in its
        // fade-in phase. After release the normal cycle finishes and the label fades out.
        if(brakePressed)
        {
            ctdBrake = 0;
        }

        if (ctdBrake < max)
        {
            colorBrake = lblBrake.color;
            colorBrake.a += (ctdBrake < maxOneThird) ? colorStep : ((ctdBrake > maxTwoThird) ? -colorStep : 1f);
            colorBrake.a = Mathf.Clamp01(colorBrake.a);
            lblBrake.color = colorBrake;
        }

        if (ctdCamera < max)
        {
            colorCamera = lblCamera.color;
            colorCamera.a += (ctdCamera < maxOneThird) ? colorStep : ((ctdCamera > maxTwoThird) ? -colorStep : 1f);
            colorCamera.a = Mathf.Clamp01(colorCamera.a);
            lblCamera.color = colorCamera;
        }

        ctdGear++;
        ctdSpoiler++;
        ctdBrake++;
        ctdCamera++;
    }

    public void fadeInGear(string text)
    {
        lblGear.text = text;
        ctdGear = 0;
    }

    public void fadeInBrake(bool pressed)
    {
        brakePressed = pressed;
        ctdBrake = 0;
    }

    public void fadeInSpoiler()
    {
        ctdSpoiler = 0;
    }

    public void fadeInCamera(string cameraName)
    {
        ctdCamera = 0;
        lblCamera.text = cameraName;
    }

    #endregion
}
