// Stand-in for Time of Day's TOD_Animation: the wind that moves the sky's clouds (direction in degrees, speed).
using UnityEngine;

public class TOD_Animation : MonoBehaviour
{
    public float WindDegrees = 0f;
    public float WindSpeed = 1f;
}
