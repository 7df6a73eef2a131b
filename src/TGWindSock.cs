/*
 * Eases a windsock's animation speed and rotation toward a target wind speed and direction, and
 * copies the eased values onto the sky's rain tilt and wind when those components exist. The
 * setters clamp the speed and record both targets in the menu configuration. Update moves the
 * current values a small fraction toward the targets each frame, and OnDestroy saves the targets
 * to PlayerPrefs.
 */
using UnityEngine;

public class TGWindSock : MonoBehaviour {

	public Animator myAnimation;
	public Transform pivot;

	public float desiredAngle;
	public float desiredSpeed;

	public TOD_Animation tod_Animation;
	public TOD_Rain tod_Rain;

	public float actualSpeed;
	public float actualAngle;

	Transform transformRain;
	Vector3 desloc;

	void Start(){

		tod_Animation = GameObject.FindObjectOfType<TOD_Animation> ();

		tod_Rain = GameObject.FindObjectOfType<TOD_Rain>();

		if (tod_Rain != null) {//Arruma rain caso o ToDSky esteja presente
			ParticleSystem[] pList = tod_Rain.GetComponentsInChildren<ParticleSystem> ();
			// The rain root is rotated to a z of -90, the base from which Update later tilts it by
			// the wind angle.
			tod_Rain.transform.localEulerAngles = new Vector3(0,0,-90);
			tod_Rain.transform.localPosition = new Vector3(-0.0002f,0.0033f,0.0073f);
			transformRain = tod_Rain.transform;
			for (int i = 0; i < pList.Length; i++){
				if (pList[i].name == "Wind") {
					pList[i].gameObject.SetActive(false);
				}else if (pList[i].name == "RainSheet") {
					pList[i].SetStartSpeed(600);
					pList[i].transform.localPosition = Vector3.zero;
					pList[i].transform.localEulerAngles = new Vector3(0,90,0);
					
				}
			}
		}

	}

	void Update () {

		// With t = deltaTime / 10, each frame at 60 fps closes 1/600 of the remaining gap, so
		// about 63% of a change is covered in 10 seconds.
		actualSpeed = Mathf.Lerp(actualSpeed,desiredSpeed,Time.deltaTime/10);
		myAnimation.SetFloat("WIND_SPEED",actualSpeed);

		// LerpAngle takes the shorter way around 360 degrees, so going from 350 to 10 passes
		// through 0 rather than 180.
		actualAngle = Mathf.LerpAngle(actualAngle,desiredAngle,Time.deltaTime/10);
		pivot.localEulerAngles = new Vector3(0f, actualAngle, 90f);

		if (transformRain != null) {
			desloc = transformRain.localEulerAngles;
			// The rain tilts 0.6 degrees per wind degree from -90, so an angle of 50 gives a z of
			// -60.
			desloc.z = -90 + actualAngle*0.6f;
			transformRain.localEulerAngles = desloc;
		}

		if (tod_Animation != null) {

			// Speed is kept in the 0 to 0.999 range, the sky's range as the game sets it from the menu.
			tod_Animation.WindSpeed = actualSpeed;
			tod_Animation.WindDegrees = actualAngle;

		}


	}

	public void SetWindSockSpeedAndDirection(float windSpeed, float directionDegrees)
	{
		SetWindSockSpeed(windSpeed);
		SetWindSockDirection(directionDegrees);
	}

	void OnDestroy()
	{
		// The targets are saved rather than the eased values, so the next session starts at the
		// chosen wind.
		PlayerPrefs.SetFloat("WEATHER_WIND_SPEED", desiredSpeed);
		PlayerPrefs.SetFloat("WEATHER_WIND_DEGREE", desiredAngle);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Sets the speed of the wind, clamped to 0-0.999.
	/// </summary>
	/// <param name="windSpeed"></param>
	public void SetWindSockSpeed(float windSpeed)
	{
		// For example, 1.5 becomes 0.999 and -0.2 becomes 0.
		desiredSpeed = Mathf.Clamp(windSpeed, 0, 0.999f);
		GameManager.MenuConfigs.windSpeed = desiredSpeed;
	}

	public void SetWindSockDirection(float directionDegrees)
	{
		// The direction is neither clamped nor wrapped, and LerpAngle in Update handles values
		// outside 0 to 360.
		desiredAngle = directionDegrees;
		GameManager.MenuConfigs.windDegrees = desiredAngle;
	}

	

}
