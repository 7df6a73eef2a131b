/*
 * Camera tab screen for free flight. On enable it re-fires the handler of every toggle that is
 * already on, so the matching view is applied again. Each tab method plays a click and repositions
 * the aircraft through a MenuSpawnController found on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeFlightChangeCameraScreen : MonoBehaviour
{
    MenuSpawnController menuSpawnController;

    public Toggle[] toggles;

    void OnEnable()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].isOn)
            {
                // Invoking onValueChanged directly runs the listeners even though isOn has not
                // changed.
                toggles[i].onValueChanged.Invoke(true);
            }
        }
    }



    public void changeScreenToFlywing()
    {
        MenuAudioManager.playClickSound();
        // Found on first use; these methods can run from the toggles' OnEnable calls before any
        // Start.
        if (menuSpawnController == null)
        {
            menuSpawnController = FindObjectOfType<MenuSpawnController>();
        }
        menuSpawnController.SetAircraftPositionFlying();

    }

    public void changeScreenToWeather()
    {
        MenuAudioManager.playClickSound();
        if (menuSpawnController == null)
        {
            menuSpawnController = FindObjectOfType<MenuSpawnController>();
        }
        menuSpawnController.SetAircraftPositionWeather();
    }

    public void changeScreenToPayload()
    {
        MenuAudioManager.playClickSound();
        if (menuSpawnController == null)
        {
            menuSpawnController = FindObjectOfType<MenuSpawnController>();
        }
        menuSpawnController.SetAircraftPositionPayload();

    }

}
