/*
 * Springs a slider back to zero once released: sliderRelease arms the return, each frame moves the
 * value 0.05 toward zero and snaps it to 0 once under 0.05, and sliderPress cancels it.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 108

public class HUDRudder : MonoBehaviour {

    public Slider slider;
    bool returnToZero;
    
    void Start() {
    }

    void Update() {
        if (returnToZero) {
            float val = slider.value;
            slider.value = val < 0 ? val + 0.05f : val - 0.05f;

            if (Mathf.Abs(slider.value) < 0.05f) {
                slider.value = 0;
                returnToZero = false;
            }
        }
    }


    public void sliderPress() {
        returnToZero = false;
    }

    public void sliderRelease() {
        returnToZero = true;
    }
}
