/*
 * Polls the time-of-day weather manager every updateInterval seconds and mirrors its cloud setting
 * into TurboClouds. The first elapsed interval finds the sky, weather manager and city, sets up
 * the camera cloud effect and builds clouds. Later intervals rebuild clouds only when the cloud
 * type has changed; otherwise they refresh the cloud color and heaviness. GetCloudSkyParams maps
 * the cloud and atmosphere types to the TurboClouds parameters.
 */
using UnityEngine;

public class TGCloudSystem : MonoBehaviour {
	public float updateInterval; // Time in seconds between updates
	private TOD_Sky sky;
	private float elapsedTime;
	private TOD_WeatherManager weatherManager;
	private TOD_WeatherManager.CloudType cloudState; // The last known state of the clouds
	
	private CityInfo city;

	/// <summary>
	/// Needs a TOD_Sky in the scene that carries a TOD_WeatherManager.
	/// </summary>
	private void StartSky()
	{
		city = GameObject.FindObjectOfType<CityInfo> ();
		sky = GameObject.FindObjectOfType<TOD_Sky>();
		weatherManager = sky.GetComponent<TOD_WeatherManager>();
		TGEffectCloudOnCamera.Initialize ();
		UpdateClouds ();
	}

	private void UpdateClouds(){
		cloudState = weatherManager.Clouds;
		int density;
		float heaviness, baseHeight, baseSize;
		
		GetCloudSkyParams(out density, out heaviness, out baseHeight, out baseSize);
		
		// Without a CityInfo there are no bounds to fill, so nonzero density does nothing.
		if (density > 0) {
			if (city != null) {
				TurboClouds.SetDensity (density);
				TurboClouds.SetHeaviness (heaviness);
				TurboClouds.SetBaseHeight (baseHeight);
				TurboClouds.SetBaseSize (baseSize);
				// The city bounds are covered with twice the city grid on each axis.
				TurboClouds.GenerateTurboClouds (city.bounds, city.gridSize.x * 2, city.gridSize.y * 2);
			}
		} else {
			TurboClouds.DeactivateClouds ();
		}
	}
	
	void Update() {
		elapsedTime += Time.deltaTime;    
		if (elapsedTime >= updateInterval) {
			if (weatherManager == null) {
				// elapsedTime is left as it is, so the next frame goes straight to the change
				// check.
				StartSky ();
			}else {
				// Subtracting rather than zeroing keeps the overshoot, so the average period stays
				// at updateInterval.
				elapsedTime = elapsedTime - updateInterval;
				
				if (cloudState != weatherManager.Clouds) {
					UpdateClouds ();
				} else {
					if (weatherManager.Clouds != TOD_WeatherManager.CloudType.None) {
						TurboClouds.SetClearColor (GetSkyClearColor());
						TurboClouds.SetHeaviness(GetHeaviness());
					}
				}
			}
		}
	}

	private Color GetSkyClearColor()
	{
		// At a sun zenith of 90 or less this gives 1, so the day color is used. At 105 or more it
		// gives 0, the night color; at 97.5 it gives 0.5.
		float blendNightValue = Mathf.InverseLerp(105.0f, 90.0f, sky.SunZenith);
		
		// Each gradient spans 90 degrees: at zenith 45 the day gradient is sampled at 0.5 and the
		// night gradient at 0.
		float dayZenith  = Mathf.Clamp01(sky.SunZenith / 90);
		float nightZenith = Mathf.Clamp01((sky.SunZenith - 90) / 90);
		
		Color dayColor = sky.Day.CloudColor.Evaluate(dayZenith);
		Color nightColor = sky.Night.CloudColor.Evaluate(nightZenith);
		Color finalColor = Color.Lerp(nightColor, dayColor , blendNightValue);
		finalColor.a *= 0.9f;

		return finalColor;
	}

	private float GetDensity(){
		int density;
		float heaviness, baseHeight, baseSize;
		
		GetCloudSkyParams(out density, out heaviness, out baseHeight, out baseSize);
		return density;
	}

	private float GetHeaviness(){
		int density;
		float heaviness, baseHeight, baseSize;

		GetCloudSkyParams(out density, out heaviness, out baseHeight, out baseSize);
		return heaviness;
	}

	private float GetBaseHeight(){
		int density;
		float heaviness, baseHeight, baseSize;
		
		GetCloudSkyParams(out density, out heaviness, out baseHeight, out baseSize);
		return baseHeight;
	}

	private float GetBaseSize(){
		int density;
		float heaviness, baseHeight, baseSize;
		
		GetCloudSkyParams(out density, out heaviness, out baseHeight, out baseSize);
		return baseSize;
	}

	/// <summary>
	/// Few gives density 20, size 250 and height 1125. Scattered, Broken and Overcast give density
	/// 30, size 500 and height 1250. Any other type gives density 0, which makes UpdateClouds
	/// deactivate the clouds. For heaviness, Storm and Fog give 1, Dust gives 0.05 and everything
	/// else gives 0.
	/// </summary>
	private void GetCloudSkyParams(out int density, out float heaviness, out float baseHeight, out float baseSize)
	{
		switch (weatherManager.Clouds) {
		case TOD_WeatherManager.CloudType.Few:
			density = 20;
			baseSize = 250f;
			baseHeight = 1000f + (baseSize / 2);
			break;
		case TOD_WeatherManager.CloudType.Scattered:
		case TOD_WeatherManager.CloudType.Broken:
			density = 30;
			baseSize = 500f;
			baseHeight = 1000f + (baseSize / 2);
			break;
		case TOD_WeatherManager.CloudType.Overcast:
			density = 30;
			baseSize = 500f;
			baseHeight = 1000f + (baseSize / 2);
			break;
		default:
			density = 0;
			baseSize = 0f;
			baseHeight = 0f;
			break;
		}
		
		switch (weatherManager.Atmosphere) {
		case TOD_WeatherManager.AtmosphereType.Clear:
			heaviness = 0f;
			break;
		case TOD_WeatherManager.AtmosphereType.Storm:
			heaviness = 1f;
			break;
		case TOD_WeatherManager.AtmosphereType.Dust:
			heaviness = 0.05f;
			break;
		case TOD_WeatherManager.AtmosphereType.Fog:
			heaviness = 1f;
			break;
		default:
			heaviness = 0f;
			break;
		}
	}
}
