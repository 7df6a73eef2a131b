/*
 * Once StartCustom gets an aircraft, turns its landing light on at night and off by day. It
 * rechecks a little over once per second.
 */
using UnityEngine;

public class SwitchAircraftLightsAutomatic : MonoBehaviour {
    private const float Delay = 1;
    private TGAircraft tgaircraft;
    private TOD_Sky todsky;
    private bool Started;
    private float timer;
    public void StartCustom(TGAircraft aircraft) {
        tgaircraft = aircraft;
        todsky = TOD_Sky.Instance;

        aircraft.instrumentsManager.SetLightState(TGAircraftLight.LightTypes.None, true);

        aircraft.instrumentsManager.SetLightState(TGAircraftLight.LightTypes.Landing, todsky.IsNight);
        Started = true;
    }
    void Update() {
        if (Started) {
            timer += Time.deltaTime;
            // The timer restarts at zero only after passing one second, so checks come slightly
            // over a second apart.
            if (timer > Delay) {
                timer = 0;
                tgaircraft.instrumentsManager.SetLightState(TGAircraftLight.LightTypes.Landing, todsky.IsNight);
            }

        }
    }
}
