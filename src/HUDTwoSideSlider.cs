/*
 * Renders a centred slider as two one-sided bars. onValueChange snaps values under 0.1 in
 * magnitude to zero and fills the left image for negative values and the right image for positive
 * ones. It then splits the active side's white and black pair by how far the magnitude lies
 * between pedalStart and pedalEnd.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 108

public class HUDTwoSideSlider : MonoBehaviour {

    public Slider slider;
    public Image leftImage, rightImage;

    public Image leftBlack, leftWhite, rightBlack, rightWhite;

    public float pedalStart, pedalEnd;
    float difBetweenPedals = 1;

    void Start() {
        difBetweenPedals = pedalEnd - pedalStart;

        leftWhite.fillAmount = 1;
        leftBlack.fillAmount = 0;
        rightWhite.fillAmount = 1;
        rightBlack.fillAmount = 0;

        onValueChange();
    }

    void Update() {
    }

    public void onValueChange() {
        float val = slider.value;
        slider.value = Mathf.Abs(val) < 0.1f ? 0 : val;
        val = slider.value;

        float trueVal = Mathf.Abs(val);
        leftImage.fillAmount = val < 0 ? -val : 0;
        rightImage.fillAmount = val > 0 ? val : 0;

        // E.g. pedalStart 0.5, pedalEnd 0.9, value -0.7: (0.7 - 0.5) / 0.4 = 0.5, so leftWhite and
        // leftBlack each fill half. The clamps below also cover pedalStart equal to pedalEnd,
        // since every magnitude then hits one branch.
        float blackPercent = (trueVal - pedalStart) / difBetweenPedals;
        if (trueVal <= pedalStart) blackPercent = 0;
        else if (trueVal >= pedalEnd) blackPercent = 1;

        if (val < 0) {
            leftWhite.fillAmount = 1 - blackPercent;
            leftBlack.fillAmount = blackPercent;

            rightWhite.fillAmount = 1;
            rightBlack.fillAmount = 0;
        }
        else {
            leftWhite.fillAmount = 1;
            leftBlack.fillAmount = 0;

            rightWhite.fillAmount = 1 - blackPercent;
            rightBlack.fillAmount = blackPercent;
        }
    }
}
