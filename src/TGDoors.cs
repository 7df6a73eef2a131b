/*
 * Animates one aircraft door between closed and open and records each toggle for replay.
 * UpdateCustom moves a timer up while opening and down while closing, sending elapsedTime /
 * totalTimeToanimating to the Animator. It also toggles the door on the doors switch input. During
 * replay, SetReplayTime seeks to the event before aircraft.replayTime, and UpdateReplayTime then
 * applies the remaining events as time passes. StartCustom must run before any of these, since
 * they index or append to replayList.
 */
using UnityEngine;
using System.Collections.Generic;

public class TGDoors : MonoBehaviour
{
    public TGAircraft aircraft;
    public Animator myAnimation;
    private string animationDoors = "doors";
    public float extensionTime = 2f;
    public float retractionTime = 2f;
    /// <summary>
    /// Counts from 0 up to the total while opening, and back down while closing.
    /// </summary>
    public float elapsedTime = 0f;
    private float totalTimeToanimating;
    public float normalizedAnimationPosition;
    public bool isDoorOpening = false;
    public bool animating = false;
    /// <summary>
    /// Event log in which eventData[0] is 1 for open and 0 for closed, ordered by time.
    /// </summary>
    public List<TGReplayData> replayList;
    /// <summary>
    /// -1 means there is no event left to apply.
    /// </summary>
    public int nextReplayIndex = 0;
    public int index;

    public void StartCustom()
    {
        replayList = new List<TGReplayData>()
        {
            new TGReplayData()
            {
                // The first entry records the state at time 0; new int[1] holds a single 0,
                // meaning closed.
                time = 0f,
                eventData = (isDoorOpening) ? new int[]{ 1 } : new int[1]
            }
        };
    }

    public void UpdateCustom(float deltaTime)
    {
        if (animating)
        {
            if (isDoorOpening)
            {
                elapsedTime += deltaTime;
            }
            else
            {
                elapsedTime -= deltaTime;
            }
            // For example, 1 s into a 2 s extension gives 0.5.
            normalizedAnimationPosition = elapsedTime / totalTimeToanimating;
            myAnimation.SetFloat(animationDoors, normalizedAnimationPosition);
            // Stops only once the timer passes an end, so the last value sent can lie slightly
            // beyond 0 or 1.
            if (elapsedTime < 0 || elapsedTime > totalTimeToanimating)
            {
                animating = false;
            }
        }
        // This runs every frame while the switch is held, but OpenCloseDoor ignores it while
        // animating. A held switch therefore toggles again after each movement ends.
        if (aircraft.inputManager.GetInput(TGControllerSurface.DOORS_SWITCH) > 0)
        {
            OpenCloseDoor();
        }
    }

    public void OpenCloseDoor(bool addReplayData = true)
    {
        // No toggle is allowed mid-movement or while in the air.
        if (animating || !aircraft.instrumentsManager.IsOnGround())
        {
            return;
        }

        animating = true;
        isDoorOpening = !isDoorOpening;

        // Replay playback passes false, so re-applied events are not logged a second time.
        if (addReplayData)
        {
            replayList.Add(new TGReplayData()
            {
                time = aircraft.flightUpdateTime,
                eventData = (isDoorOpening) ? new int[]{ 1 } : new int[1]
            });
        }
        if (isDoorOpening)
        {
            elapsedTime = 0f;
            totalTimeToanimating = extensionTime;
            aircraft.soundsManager.PlayDoorOpenSound();
        }
        else
        {
            // Closing starts the timer full, so it counts down to 0.
            elapsedTime = retractionTime;
            totalTimeToanimating = retractionTime;
            aircraft.soundsManager.PlayDoorCloseSound();
        }
    }

    public void SetReplayTime()
    {
        index = TGReplayData.FindPreviousEvent(replayList, aircraft.replayTime);
        // nextReplayIndex is -1 when the found event is the last one.
        if (replayList.Count > (index + 1))
        {
            nextReplayIndex = index + 1;
        }
        else
        {
            nextReplayIndex = -1;
        }
        TGReplayData replayData = replayList[index];
        isDoorOpening = (replayData.eventData[0] == 1) ? true : false;
        animating = true;
        if (isDoorOpening)
        {
            totalTimeToanimating = extensionTime;
            // The time-0 entry snaps straight to the end state with no sound.
            if (index == 0)
            {
                elapsedTime = totalTimeToanimating;
            }
            else
            {
                // Otherwise, the timer resumes from the time since the event, and the sound starts
                // at that same offset.
                elapsedTime = (aircraft.replayTime - replayData.time);
                aircraft.soundsManager.PlayDoorOpenSound(elapsedTime);
            }
        }
        else
        {
            totalTimeToanimating = retractionTime;
            if (index == 0)
            {
                elapsedTime = 0f;
            }
            else
            {
                // For example, retractionTime 2 with 0.5 s since the event gives 1.5, which is
                // position 0.75.
                elapsedTime = retractionTime - (aircraft.replayTime - replayData.time);
                aircraft.soundsManager.PlayDoorCloseSound(aircraft.replayTime - replayData.time);
            }
        }
    }

    public void UpdateReplayTime(float deltaTime)
    {
        UpdateCustom(deltaTime);
        if (nextReplayIndex != -1)
        {
            // At most one event is applied per frame, and only once the running animation has
            // ended, as OpenCloseDoor would ignore it.
            if (!animating && replayList[nextReplayIndex].time <= aircraft.replayTime)
            {
                OpenCloseDoor(false);
                nextReplayIndex++;
                if (replayList.Count <= nextReplayIndex)
                {
                    nextReplayIndex = -1;
                }
            }
        }
    }

    /// <summary>
    /// Sets the Animator directly; elapsedTime, animating and isDoorOpening are left unchanged.
    /// </summary>
    public void SetDoorState(bool isOpen)
    {
        myAnimation.SetFloat(animationDoors, (isOpen) ? 1f : 0f);
    }
}
