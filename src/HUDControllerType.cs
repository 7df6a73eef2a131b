/*
 * Switches flight input between accelerometer and virtual joystick. It updates both toggle buttons
 * and their images, the calibrate button and the on-screen joystick, and writes the choice into
 * the aircraft's input manager. Only onClickActivateAccelerometer saves the choice to PlayerPrefs;
 * setUsingAccelerometer applies it without saving.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class HUDControllerType : MonoBehaviour {

    public HUDPauseToggleButton toggleAccelerometer;
    public HUDPauseToggleButton toggleJoystick;
    public GameObject imgAccelerometer;
    public GameObject imgJoystick;
    public Button buttonCalibrate;
    public TextMeshProUGUI textCalibrate;

    public HUDManager hudManager;
    public GameObject calibrateScreen;

    public GameObject joystickVirtual;

    public void onClickActivateAccelerometer(bool isAccelerometer)
    {
        setUsingAccelerometer(isAccelerometer);
        string option = (isAccelerometer)?"ACCELEROMETER":"JOYSTICK";
        PlayerPrefs.SetString("OPTIONS_CONTROLLER", option);
    }

    public void setUsingAccelerometer(bool isAccelerometer)
    {
        toggleAccelerometer.setToggleToSelected(isAccelerometer);
        toggleJoystick.setToggleToSelected(!isAccelerometer);

        imgAccelerometer.SetActive(isAccelerometer);
        imgJoystick.SetActive(!isAccelerometer);

        // In joystick mode the button is disabled and its label names the joystick mode instead of
        // calibration.
        textCalibrate.text = (isAccelerometer) ? "CALIBRATE" : "VIRTUAL JOYSTICK";
        buttonCalibrate.interactable = isAccelerometer;

        joystickVirtual.SetActive(!isAccelerometer);

        GameManager.instance.aircraft.inputManager.useAccelerometer = isAccelerometer;

        

    }

    public void calibrateClicked()
    {
        // Hides the main HUD and shows the calibration screen in its place.
        hudManager.hudScreen.SetActive(false);
        calibrateScreen.SetActive(true);
        Fadeout.Disable();
    }
}
