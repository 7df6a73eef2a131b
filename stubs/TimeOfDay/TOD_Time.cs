// Stand-in for Time of Day's TOD_Time: while ProgressTime is on, it moves the sky's hour (and date) on each frame,
// a whole day taking DayLengthInMinutes of game time.
using UnityEngine;

public class TOD_Time : MonoBehaviour
{
    public bool ProgressTime = true;
    public float DayLengthInMinutes = 30f;

    internal override void EngineFrame(float dt)
    {
        if (!enabled || !ProgressTime || DayLengthInMinutes <= 0f)
            return;
        TOD_Sky sky = GetComponent<TOD_Sky>();
        if (sky == null)
            sky = TOD_Sky.Instance;
        if (sky != null)
            sky.Cycle.AddHours(dt * 24f / (DayLengthInMinutes * 60f));
    }
}
