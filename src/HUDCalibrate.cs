/*
 * Button handler that recalibrates the aircraft's input, shows and resumes the HUD, hides this
 * calibration screen and re-enables the Fadeout overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDCalibrate : MonoBehaviour
{
    public HUDManager hudManager;
    public GameObject hudScreen;

    public void onClick()
    {
        MenuAudioManager.playClickSound();

        GameManager.instance.aircraft.inputManager.Calibrate();

        hudScreen.SetActive(true);
        hudManager.onResume();
        this.gameObject.SetActive(false);
        Fadeout.Enable();
    }
}
