/*
 * Fades one image's alpha: fadeOut sets a starting alpha and starts lowering it by 0.0016 every
 * 0.03 seconds of unscaled time until zero, so it also runs when Time.timeScale is zero; fadeIn
 * sets alpha to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDTracoFade : MonoBehaviour {

    public Image myImage;
    public int myIndex;
    public int ctdFade;

    Color c;
    bool fadeOutEnable;
    float time;

    public void fadeOut(float alfa) {
        c = myImage.color;
        c.a = alfa;
        myImage.color = c;
        fadeOutEnable = true;
    }

    public void fadeIn() {
        c = myImage.color;
        c.a = 1;
        myImage.color = c;
    }

    void Update() {
        if (fadeOutEnable) {
            time += Time.unscaledDeltaTime;
            // From alpha 1 this takes 625 steps, roughly 19 seconds.
            if (time >= 0.03f) {
                time = 0;

                c = myImage.color;
                c.a = c.a - 0.0016f;
                if (c.a <= 0) {
                    fadeOutEnable = false;
                    c.a = 0;
                }

                myImage.color = c;
            }
        }
    }
}
