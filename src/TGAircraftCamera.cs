/*
 * Holds camera data set in the inspector: a name, field of view and cockpit flag.
 */
using UnityEngine;


public class TGAircraftCamera : MonoBehaviour
{
	public string cameraName;
	public float cameraFOV;
	public bool isCockpit;
}
