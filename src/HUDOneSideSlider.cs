/*
 * Draws a slider's value on images: filledImage shows the positive part of the value, and the
 * white/black pair shows where the value lies between pedalStart and pedalEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDOneSideSlider : MonoBehaviour
{
    #region Variables

    public Slider slider;
    public Image filledImage;
    public Image imgBlack;
    public Image imgWhite;

    public float pedalStart;
    public float pedalEnd;

    float difBetween = 1f;

    #endregion

    void Start()
    {
        // Computed once, so later changes to pedalStart or pedalEnd are not reflected.
        difBetween = pedalEnd - pedalStart;

        imgWhite.fillAmount = 1f;
        imgBlack.fillAmount = 0f;

        onValueChange();
    }

    public void onValueChange()
    {
        float sliderValue = slider.value;
        filledImage.fillAmount = (sliderValue > 0f) ? sliderValue : 0f;

        // Values outside the range are pinned to 0 or 1. Example: start 0.2, end 0.8 and value 0.5
        // give 0.3 / 0.6 = 0.5, so black and white each fill half.
        float blackPercent = (slider.value - pedalStart) / difBetween;
        if (sliderValue <= pedalStart)
        {
            blackPercent = 0f;
        }
        else if (sliderValue >= pedalEnd)
        {
            blackPercent = 1f;
        }

        imgWhite.fillAmount = (1f - blackPercent);
        imgBlack.fillAmount = blackPercent;
    }
}
