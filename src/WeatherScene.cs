using UnityEngine;
using System.Collections;

public class WeatherScene : MonoBehaviour {

	public TOD_WeatherManager.WeatherPreset desiredWeather;

	// Use this for initialization
	void Start () {
		StartCoroutine (FirstFrame ());
	}
	
	// Update is called once per frame
	void Update () {
	}

	IEnumerator FirstFrame(){
		// Waits one frame so the preset is applied after every scene object's Start.
		yield return null;
		GameObject.FindObjectOfType<TOD_WeatherManager>().Preset = desiredWeather;
	}
}
