/*
 * Applies the weather preset chosen on a UI slider to the scene's weather manager and shows the
 * preset's name; SetThrottle has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForceThrottleMobile : MonoBehaviour {

    public Slider ThrottleSlider;
    public Slider WeatherSlider;

    TOD_WeatherManager todWeather;

    public Text WeatherText;

    // Use this for initialization
    void Start () {
        todWeather = FindObjectOfType<TOD_WeatherManager>();

    }
	
	public void SetThrottle()
    {
        
    }

    public void ChangeWeather()
    {
        // The slider value is truncated to int before the enum cast, so 2.7 selects preset 2.
        todWeather.Preset = (TOD_WeatherManager.WeatherPreset)((int)WeatherSlider.value);
        WeatherText.text = ((TOD_WeatherManager.WeatherPreset)((int)WeatherSlider.value)).ToString();
    }
}
