/*
 * Animates a spoiler between closed and a maximum angle, and exposes lift, drag and pitch
 * contributions in proportion to its current angle. SetSpoiler sets the limits and derives the
 * angular speed. SetSpoilerPosition starts a move and can record it as a replay event, and
 * UpdateCustom eases the angle and rotates the visual parts. During replay, SetReplayTime jumps to
 * the state at the replay time, and UpdateReplayTime applies later recorded events as their times
 * pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class TGSpoiler : MonoBehaviour
{
    public Transform[] visualSpoilers;
    private Quaternion[] visualSpoilersStartRotation;
    public float maxSpoilerAngle;
    public TGAircraft aircraft;

    public float CL_scalar = 1f;     // added lift effect scalar
    public float CD_scalar = 1f;     // added drag effect scalar
    public float CM_scalar = 1f;     // added pitch effect scalar
    public float extendingTime = 1f;  // time to fully extend|retract the spoiler

    private float actualSpoilerAngle;
    private float desiredSpoilerAngle;
    private float elapsedTime;
    private float startSpoilerAngle;
    private float totalTimeToAnimate;
    public float anglePerSeconds;

    public bool isOpen;

    public float normalizedAnimationPosition;

    private List<TGReplayData> replayData;

    public void StartCustom()
    {
        // The list starts with a closed event at time 0, so replay lookups always have a baseline;
        // eventData[0] is 1 for open and 0 for closed.
        replayData = new List<TGReplayData>() { new TGReplayData() { time = 0f, eventData = new int[] { 0 } } };
        if (null != visualSpoilers)
        {
            visualSpoilersStartRotation = new Quaternion[visualSpoilers.Length];
            for (int i = 0; i < visualSpoilersStartRotation.Length; i++)
            {
                visualSpoilersStartRotation[i] = visualSpoilers[i].localRotation;
            }
        }
    }

    public void SetSpoilerPosition(bool open, bool recordReplay = true)
    {
        isOpen = open;
        aircraft.instrumentsManager.SpoilerStateChanged(open, gameObject.name);
        if (open)
        {
            desiredSpoilerAngle = maxSpoilerAngle;
        }
        else
        {
            desiredSpoilerAngle = 0;
        }

        if (recordReplay)
        {
            replayData.Add(new TGReplayData() { time = aircraft.flightUpdateTime, eventData = open ? new int[] { 1 } : new int[] { 0 } });

            // The duration scales with the distance left: with max 60 and extendingTime 2 the
            // speed is 30 degrees per second, so moving from 15 to 60 takes 1.5 s.
            totalTimeToAnimate = Mathf.Abs(desiredSpoilerAngle - actualSpoilerAngle) / anglePerSeconds;
            startSpoilerAngle = actualSpoilerAngle;
        }
        else
        {
            // Replay moves always start from the opposite end, so the full travel replays; callers
            // then add the time already elapsed since the event.
            startSpoilerAngle = actualSpoilerAngle = open ? 0 : maxSpoilerAngle;
            totalTimeToAnimate = Mathf.Abs(desiredSpoilerAngle - startSpoilerAngle) / anglePerSeconds;
        }
        elapsedTime = 0;
    }

    public void SetSpoiler(float _CL_scalar, float _CD_scalar, float _CM_scalar, float _extendingTime, float spoiler_limit)
    {
        CL_scalar = _CL_scalar;
        CD_scalar = _CD_scalar;
        CM_scalar = _CM_scalar;
        extendingTime = _extendingTime;
        maxSpoilerAngle = spoiler_limit;
        anglePerSeconds = maxSpoilerAngle / extendingTime;
    }

    public float GetCL()
    {
        // The angle is in degrees and is converted to radians: 30 degrees with a scalar of 1 gives
        // about 0.524.
        return actualSpoilerAngle * CL_scalar * Mathf.Deg2Rad;
    }

    public float GetCD()
    {
        return actualSpoilerAngle * CD_scalar * Mathf.Deg2Rad;
    }

    public float GetCM()
    {
        return actualSpoilerAngle * CM_scalar * Mathf.Deg2Rad;
    }

    public void UpdateCustom()
    {
        if (!Mathf.Approximately(desiredSpoilerAngle, actualSpoilerAngle))
        {
            elapsedTime += Time.deltaTime;
            // SmoothStep clamps its fraction to 0..1, so once the elapsed time passes the duration
            // the angle lands exactly on the desired angle.
            actualSpoilerAngle = Mathf.SmoothStep(startSpoilerAngle, desiredSpoilerAngle, elapsedTime / totalTimeToAnimate);

            if (null != visualSpoilers)
            {
                for (int i = 0; i < visualSpoilers.Length; i++)
                {
                    normalizedAnimationPosition = actualSpoilerAngle / maxSpoilerAngle;
                    visualSpoilers[i].localRotation = visualSpoilersStartRotation[i] * Quaternion.AngleAxis(actualSpoilerAngle, Vector3.right);
                }
            }
        }
        if (aircraft.isPlayer && aircraft.inputManager.GetInput(TGControllerSurface.SPOILER_SWITCH) > 0)
        {
            SetSpoilerPosition(!isOpen);
        }
    }

    public void SetReplayTime()
    {
        int index = TGReplayData.FindPreviousEvent(replayData, aircraft.replayTime);

        if (replayData.Count > index + 1)
        {
            nextReplayIndex = index + 1;
        }
        else
        {
            nextReplayIndex = -1;
        }
        SetSpoilerPosition(replayData[index].eventData[0] == 1, false);
        if (index != 0)
        {
            elapsedTime += aircraft.replayTime - replayData[index].time;
        }
        else
        {
            // At the first event, the huge elapsed time makes the next update land straight on the
            // final angle.
            elapsedTime = 100000;
        }
        UpdateCustom();
    }

    private int nextReplayIndex = -1;
    public void UpdateReplayTime()
    {
        UpdateCustom();

        // Events are applied one per call, and each adds how late it is to the animation time.
        if (nextReplayIndex != -1)
        {
            if (replayData[nextReplayIndex].time < aircraft.replayTime)
            {
                SetSpoilerPosition(replayData[nextReplayIndex].eventData[0] == 1, false);
                elapsedTime += aircraft.replayTime - replayData[nextReplayIndex].time;
                if (replayData.Count > nextReplayIndex + 1)
                {
                    nextReplayIndex++;
                }
                else
                {
                    nextReplayIndex = -1;
                }
            }
        }
    }
}
