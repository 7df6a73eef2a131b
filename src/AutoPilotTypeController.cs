/*
 * Drives one autopilot setting (altitude, speed, heading or vertical speed) from a HUD panel: a
 * toggle switches it on or off, and arrow buttons nudge its target while they are held. Each
 * change writes the target into the shared HUDAutoPilot fields and passes it to the aircraft's
 * instruments manager. The value that call returns is stored back, so the manager can limit or
 * reshape the target. The text is then refreshed, in metric or converted to feet or mph.
 * StartCustom must run before any button callback, since every path uses the aircraft it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AutoPilotTypeController : MonoBehaviour {

    /// <summary>
    /// Unity serializes enum fields as their integer, so renumbering these would change what
    /// existing scene objects select.
    /// </summary>
    public enum AutoPilotType
    {
        Altitude = 0,
        Speed = 1,
        Heading = 2,
        VerticalSpeed = 3
    };
    public HUDAutoPilot hudauto;
    public AutoPilotType autoPilotType;

    private TGAircraft aircraft;

    /// <summary>
    /// True between OnClickArrow and OnArrowUp; while it is set, Update changes the target every
    /// frame.
    /// </summary>
    private bool Clicked;
    /// <summary>
    /// Last state given to OnClickEnableDisable; Update passes it on, so nudging a target keeps the
    /// setting enabled or disabled as it was.
    /// </summary>
    private bool IAmEnabled;
    /// <summary>
    /// Extra amount added on top of SumValue each frame, built from Sumtimer so the change
    /// accelerates.
    /// </summary>
    private float StepCount;
    /// <summary>
    /// Base step per frame and its sign, taken from the arrow that was pressed.
    /// </summary>
    private int SumValue;
    /// <summary>
    /// Grows while an arrow is held; OnArrowUp resets it.
    /// </summary>
    private float Sumtimer;

    public void StartCustom(TGAircraft DesiredAircraft)
    {
        aircraft = DesiredAircraft;
    }

    /// <summary>
    /// Called by the enable toggle; sends the current HUD target with the new state and shows the
    /// value the manager returns.
    /// </summary>
    public void OnClickEnableDisable(bool DesiredState)
    {
        IAmEnabled = DesiredState;

        bool metricSystem = GameManager.MenuConfigs.MesurementSystem == GameManager.MenuConfiguration.MeasurementSystems.Metric;

        switch (autoPilotType)
        {
            case AutoPilotType.Altitude:

                hudauto.altitudeValue = aircraft.instrumentsManager.SetAutoPilotDesiredHeight(DesiredState, hudauto.altitudeValue);

                // The target is kept in metres and only the text is converted, so switching unit
                // system never changes the stored value.
                hudauto.altitudeText.text = metricSystem ?  hudauto.altitudeValue.ToString("F0") :(hudauto.altitudeValue * TGConversions.MetersToFeet).ToString("F0");

             break;

            case AutoPilotType.Speed:

                hudauto.SpeedValue = aircraft.instrumentsManager.SetAutoPilotSpeedControl(DesiredState, hudauto.SpeedValue);

                // Speed is kept in km/h and shown in mph outside metric.
                hudauto.speedText.text = metricSystem ? hudauto.SpeedValue.ToString("F0") : (hudauto.SpeedValue * TGConversions.KmhToMph).ToString("F0");

                break;

            case AutoPilotType.Heading:

                hudauto.HeadingValue = aircraft.instrumentsManager.SetAutoPilotHeadingControl(DesiredState, hudauto.HeadingValue);

                // Heading is in degrees in both unit systems, so it is never converted.
                hudauto.headingText.text = hudauto.HeadingValue.ToString("F0");

                break;

            case AutoPilotType.VerticalSpeed:

                // This setter takes no enabled flag, so the toggle only reapplies and redisplays
                // the current vertical speed.
                hudauto.VerticalSpeedValue = aircraft.instrumentsManager.SetAutoPilotVerticalSpeed(hudauto.VerticalSpeedValue);

                hudauto.verticalSpeedText.text = metricSystem ? hudauto.VerticalSpeedValue.ToString("F0") : (hudauto.VerticalSpeedValue * TGConversions.MetersToFeet).ToString("F0");

                break;

            default:
                break;
        }
    }
    /// <summary>
    /// Ends a press-and-hold and clears the acceleration, so the next press starts again at the
    /// base step.
    /// </summary>
    public void OnArrowUp()
    {
        StepCount = 0;
        Clicked = false;
        Sumtimer = 0;        
    }

    /// <summary>
    /// value sets the direction and base step per frame; for example, +1 raises the target and -1
    /// lowers it.
    /// </summary>
    public void OnClickArrow(int value)
    {
        MenuAudioManager.playClickSound();
        Clicked = true;
        SumValue = value;
    }
	
	void Update () 
    {
        if (Clicked)
        {
            // Sumtimer grows by one fifth of elapsed time, so the step speeds up the longer the
            // arrow is held: holding +1 for 5 s makes Sumtimer about 1, and each frame then adds
            // roughly 1 + 1 ≈ 2 units.
            Sumtimer += Time.deltaTime/5;
            if(SumValue > 0)
            {
                StepCount = Time.deltaTime + Sumtimer;
                
            }
            else
            {
                // For a negative step the acceleration is subtracted, so it speeds up the decrease
                // instead of slowing it.
                StepCount = Time.deltaTime - Sumtimer;
                
            }
            bool metricSystem = GameManager.MenuConfigs.MesurementSystem == GameManager.MenuConfiguration.MeasurementSystems.Metric;
            switch (autoPilotType)
            {
                case AutoPilotType.Altitude:
                    // The step is added before the manager call, and the call's return replaces
                    // the value, so any limit it applies holds on every frame.
                    hudauto.altitudeValue += SumValue + StepCount;
                    hudauto.altitudeValue = aircraft.instrumentsManager.SetAutoPilotDesiredHeight(IAmEnabled, hudauto.altitudeValue);

                    hudauto.altitudeText.text = metricSystem ? hudauto.altitudeValue.ToString("F0") : (hudauto.altitudeValue * TGConversions.MetersToFeet).ToString("F0");

                    break;

                case AutoPilotType.Speed:
                    hudauto.SpeedValue += SumValue + StepCount;
                    hudauto.SpeedValue = aircraft.instrumentsManager.SetAutoPilotSpeedControl(IAmEnabled, hudauto.SpeedValue);

                    hudauto.speedText.text = metricSystem ? hudauto.SpeedValue.ToString("F0") : (hudauto.SpeedValue * TGConversions.KmhToMph).ToString("F0");
                    
                    break;

                case AutoPilotType.Heading:
                    hudauto.HeadingValue += SumValue + StepCount;
                    hudauto.HeadingValue = aircraft.instrumentsManager.SetAutoPilotHeadingControl(IAmEnabled, hudauto.HeadingValue);

                    hudauto.headingText.text = hudauto.HeadingValue.ToString("F0");
                    
                    break;

                case AutoPilotType.VerticalSpeed:
                    hudauto.VerticalSpeedValue += SumValue + StepCount;
                    hudauto.VerticalSpeedValue = aircraft.instrumentsManager.SetAutoPilotVerticalSpeed(hudauto.VerticalSpeedValue);

                    hudauto.verticalSpeedText.text = metricSystem ? hudauto.VerticalSpeedValue.ToString("F0") : (hudauto.VerticalSpeedValue * TGConversions.MetersToFeet).ToString("F0");
                    
                    break;

                default:
                    break;
            }
        }
	}
}
