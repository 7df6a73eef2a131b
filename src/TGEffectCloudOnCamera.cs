/*
 * Shows a flickering overlay in front of the main camera while the clouds are Overcast and the
 * camera is between height and height + size. Initialize spawns the overlay from a Resources
 * prefab as a child of the main camera and keeps it in static fields. Above the layer's midpoint,
 * rain and atmosphere are cleared. They are restored from the values saved on entry once the
 * camera drops back below the midpoint.
 */
using UnityEngine;

public class TGEffectCloudOnCamera : MonoBehaviour {

	private const string resourceName = "EffectOnCamera";
	private static GameObject effect;
	private static bool initialized = false;
	
	private Material mat;
	private Color matColor;
	private float hasToBe;
	private float time;
	private bool active;
	
	private static TGEffectCloudOnCamera instance;
	private TOD_WeatherManager.RainType realRainType;
	private TOD_WeatherManager.AtmosphereType realAtmosphereType;
	
	private MeshRenderer renderer;
	private Transform target;
	private TOD_WeatherManager todWeather;
	
	public float size = 2000f;
	public float height = 8000f;
	
	public static void Initialize() {
		if (!initialized) {
			// Requires Camera.main and a prefab that carries this component and a MeshRenderer.
			effect = (GameObject)Instantiate(Resources.Load(resourceName), Camera.main.transform);
			effect.transform.localPosition = Vector3.forward * 5f;
			effect.transform.localRotation = Quaternion.identity;
			instance =  effect.GetComponent<TGEffectCloudOnCamera>();
			instance.target = Camera.main.transform;
			instance.todWeather = GameObject.FindObjectOfType<TOD_WeatherManager> ();
			instance.mat = instance.GetComponent<MeshRenderer>().material;
			instance.matColor = instance.mat.color;
			// The overlay starts fully transparent until the camera enters the layer.
			instance.matColor.a = 0f;
			instance.mat.color = instance.matColor;
			instance.active = false;
			instance.renderer = effect.GetComponent<MeshRenderer>();
			initialized = true;
		}
	}
	
	public static void SetVisibility(bool visible){
		if (instance != null) {
			instance.renderer.enabled = visible;
		}
	}
	
	private bool below = true;
	
	void OnDisable(){
		// A later Initialize call will therefore spawn a new overlay.
		initialized = false;
	}
	
	void LateUpdate () {
		if (initialized) {
			if (todWeather != null && todWeather.Clouds == TOD_WeatherManager.CloudType.Overcast) {
				// With the defaults the layer spans 8000 to 10000, and its midpoint is 9000.
				if (target.position.y >= height && target.position.y <= height + size) {
					
					if (!active) {
						// Real weather is saved on entering the layer unless it is still cleared
						// from leaving through the top (below is false until the midpoint is passed
						// on the way down).
						if (below) {
							realRainType = todWeather.Rain;
							realAtmosphereType = todWeather.Atmosphere;
						}
						active = true;
					}
					if (target.position.y < (height + size / 2f)) {
						if (!below) {
							todWeather.Rain = realRainType;
							todWeather.Atmosphere = realAtmosphereType;
							below = true;
						}
					} else {
						if (below) {
							if (todWeather.Rain != TOD_WeatherManager.RainType.None) {
								todWeather.Rain = TOD_WeatherManager.RainType.None;
							}
							if (todWeather.Atmosphere != TOD_WeatherManager.AtmosphereType.Clear) {
								todWeather.Atmosphere = TOD_WeatherManager.AtmosphereType.Clear;
							}
							below = false;
						}
					}
				} else {
					// Leaving the layer hides the overlay at once, with no fade.
					if (active) {
						matColor.a = 0f;
						mat.color = matColor;
						active = false;
					}
				}
			} else {
				if (active) {
					matColor.a = 0f;
					mat.color = matColor;
					active = false;
				}
			}
			if (active) {
				time += Time.deltaTime;
				// Every 0.2 s a new target alpha is picked. Random.Range with ints excludes 255,
				// so the target runs from 127/255 to 254/255.
				if (time > 0.2f) {
					time = 0;
					hasToBe = UnityEngine.Random.Range(127, 255) / 255f;
				}
				float currAlpha = mat.color.a;
				// Alpha moves 0.05 per frame toward the target and can overshoot it by up to 0.05,
				// which makes it flicker.
				currAlpha = currAlpha < hasToBe ? currAlpha + 0.05f : currAlpha - 0.05f;
				matColor.a = currAlpha;
				mat.color = matColor;
			}
		}
	}
	
	/// <summary>
	/// Only the RGB channels are stored. They show up when LateUpdate next writes the alpha.
	/// </summary>
	public void setEffectColor(float r, float g, float b) {
		matColor.r = r;
		matColor.g = g;
		matColor.b = b;
	}
}
