/*
 * A light component toggles its effects on and off, reports each change to the aircraft's
 * instruments manager, and records on/off events with flight time for replay. StartCustom must run
 * first, because it creates replayData, which ActivateLights appends to. During replay,
 * SetReplayTime jumps to the latest event at or before the replay time. UpdateReplayTime then
 * applies later events as replay time passes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TGAircraftLight : MonoBehaviour
{
    public enum LightTypes
    {
        None,
        Beacon,
        Strobe,
        Navigation,
        Cockpit,
        Landing,
        Taxi,
        Recognition,
        Wing,
        Logo,
        Cabin,
        General,
        Headlight,
        Brake
    };

    public LightTypes            lightType;
    public string                fxName;
    public Transform             associatedBone;
    public bool                  lookAtCam;
    /// <summary>
    /// StartCustom turns the light off, so this initial true lasts only until setup.
    /// </summary>
    public bool                  lightIsOn = true;
    public TGParticlesConfig[]   childLightParts;

    /// <summary>
    /// Time-ordered events where eventData[0] is 1 for on and 0 for off.
    /// </summary>
    public List<TGReplayData>    replayData;

    public TGAircraft            aircraft;
    public Renderer              lightMaterialToSwitch;

    /// <summary>
    /// Index of the next replay event to apply; -1 means no event is pending.
    /// </summary>
    private int nextReplayEventIndex = -1;

    /// <summary>
    /// Seeds an off event at time 0 so replay always has a starting state, then switches off, which
    /// records a second event at the current flight time.
    /// </summary>
    public void StartCustom()
    {
        replayData = new List<TGReplayData>();
        replayData.Add( new TGReplayData { time = 0, eventData = new int[]{ 0 } });

        ActivateLights(lightType, false);
    }

    public void UpdateCustom(Vector3 lookAtPosition)
    {
        if (lookAtCam)
            transform.LookAt(lookAtPosition);
    }



    /// <summary>
    /// None acts as a wildcard that matches every light; any other type must equal this light's own
    /// type.
    /// </summary>
    public void ActivateLights(LightTypes typeToTurnOn, bool turnOn, bool recordReplay = true)
    {
        if (typeToTurnOn == LightTypes.None || typeToTurnOn == lightType)
        {
            lightIsOn = turnOn;

            if (recordReplay) replayData.Add( new TGReplayData { time = aircraft.flightUpdateTime, eventData = (turnOn ? new int[]{ 1 } : new int[]{ 0 }) });
            aircraft.instrumentsManager.LightStateChanged(lightType, turnOn, gameObject.name);

            if (associatedBone != null)
            {
                // An associated bone is collapsed to zero scale while the light is on and restored
                // to unit scale when it is off.
                if (turnOn)
                    associatedBone.localScale = Vector3.zero;
                else
                    associatedBone.localScale = Vector3.one;
            }

            if (lightMaterialToSwitch != null)
                lightMaterialToSwitch.material.SetFloat("_Lights", turnOn ? 1 : 0);

            if (lightIsOn)
            {
                // When the light turns off, particles stop emitting, so live particles fade out
                // instead of being cleared.
                for (int i = 0; i < childLightParts.Length; i++)
                    childLightParts[i].Play(transform.position);
            }
            else
            {
                for (int i = 0; i < childLightParts.Length; i++)
                    childLightParts[i].Stop(ParticleSystemStopBehavior.StopEmitting);
            }
        }
    }

    /// <summary>
    /// Applies at most one pending event per call once its time is below the replay time; later
    /// events wait for following calls.
    /// </summary>
    public void UpdateReplayTime()
    {
        UpdateCustom(aircraft.mainCameraTransform.position);

        if (nextReplayEventIndex != -1)
        {
            if (replayData[nextReplayEventIndex].time < aircraft.replayTime)
            {
                SetReplayIndex(nextReplayEventIndex);
            }
        }
    }

    public void SetReplayTime()
    {
        SetReplayIndex(TGReplayData.FindPreviousEvent(replayData, aircraft.replayTime));
    }

    /// <summary>
    /// Applies the event without recording it, then points to the following event, or to -1 after
    /// the last one.
    /// </summary>
    private void SetReplayIndex(int index)
    {
        ActivateLights( lightType, replayData[ index ].eventData[0] == 1, false );

        if (replayData.Count > index + 1)
        {
            nextReplayEventIndex = index + 1;
        }
        else
        {
            nextReplayEventIndex = -1;
        }
    }

}
