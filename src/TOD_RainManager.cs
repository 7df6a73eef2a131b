//=============================================================================
// for manage the rain
//=============================================================================
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps this object on the camera and runs the rain effects: pooled UI raindrop images on screen,
/// a ground particle system, a looping rain sound that fades between per-type volumes, and thunder
/// bolts with a white screen flash in medium and heavy rain. UpdateComponents must run before
/// Update does anything, because it sets the camera and transform references and creates both audio
/// sources; Start fills the raindrop pool. Update detects a new TOD_WeatherManager rain type by
/// comparing it with previousRain, and then PlayScreenDrops, ConfigRainType and the RainOn/RainOff
/// flags drive StartRain and StopRain.
/// </summary>
public class TOD_RainManager : MonoBehaviour {

	/// <summary>
	/// Reuses a fixed pool of UI Images as screen raindrops; a drop fades in, slides, then fades
	/// out and shrinks before its slot is freed for reuse.
	/// </summary>
	[System.Serializable]
	public class RaindropManagement {
		public int MaxRaindrop;
		public float startAlpha;
		public Vector2 minScale;
		public Vector2 maxScale;
		public Vector2 gravityPower;
		public float minDuration;
		public float maxDuration;

		/// <summary>
		/// Spawn positions fall within plus or minus half of this in anchored-position units; with
		/// 1920x1080, x lies in [-960, 960] and y in [-540, 540].
		/// </summary>
		public Vector2 ReferenceSize = new Vector2(1920f,1080f);

		/// <summary>
		/// Drift shared by every active drop; zero means it has not been set yet, so the first
		/// update snaps straight to the target.
		/// </summary>
		private Vector2 moveVector;

		[SerializeField]
		private float dropsPerSecond;
		private float dropsDelay;

		/// <summary>
		/// The setter returns early on an unchanged value and otherwise derives the spawn gap, e.g.
		/// 18 drops per second gives about 0.056 s; zero or a negative rate gives 99999 s, which in
		/// practice stops spawning.
		/// </summary>
		public float DropsPerSecond {
			get{
				return dropsPerSecond;
			}
			set{
				if(value == dropsPerSecond)
					return;
				dropsPerSecond = value;
				if(value > 0){
					dropsDelay = 1.0f / dropsPerSecond;
				}else{
					dropsDelay = 99999;
				}
			}
		}
		public float DropsDelay{
			get{return dropsDelay;}
		}

		public Image[] sourceImages;
		public RaindropImage[] raindropPool;

		/// <summary>
		/// Uses the scene images themselves for the first slots and fills the rest with clones
		/// under the same parent, taken round-robin; with 3 images and MaxRaindrop 8, slots 0-2 are
		/// the originals and slots 3-7 clone images 0, 1, 2, 0, 1. Alpha 0 keeps idle drops
		/// invisible.
		/// </summary>
		public void Init()
		{
			raindropPool = new RaindropImage[MaxRaindrop];
			int count = 0;
			if(sourceImages == null || sourceImages.Length == 0){
				Debug.LogWarning("No source image for raindrops");
				return;
			}
			if(dropsPerSecond > 0){
				dropsDelay = 1.0f / dropsPerSecond;
			}else {
				dropsDelay = 99999;
			}
			for (int i = 0; i < sourceImages.Length; i++) {
				RaindropImage raindropImage = new RaindropImage();
				raindropImage.Image = sourceImages[i];
				raindropImage.Alpha = 0;
				raindropPool[i] = raindropImage;
				count++;
				if(count>=MaxRaindrop)
					break;
			}

			// If MaxRaindrop is no larger than the number of source images, count already equals
			// MaxRaindrop and no clones are made.
			for (int i = count; i < MaxRaindrop; i++) {
				GameObject go = GameObject.Instantiate(sourceImages[i%sourceImages.Length].gameObject, sourceImages[i%sourceImages.Length].transform.parent);
				RaindropImage raindropImage = new RaindropImage();
				raindropImage.Image = go.GetComponent<Image>();
				raindropImage.Alpha = 0;
				raindropPool[i] = raindropImage;
			}
		}

		public void InstantiateRaindrop()
		{
			if(raindropPool == null || raindropPool.Length == 0){
				Debug.LogWarning("No raindrops in pool");
				return;
			}
			// Tries at most 10 random slots; if every try lands on a busy slot, no drop is spawned
			// this call rather than waiting for a free one.
			int index;
			int loops = 0;
			do{
				index = UnityEngine.Random.Range(0, raindropPool.Length);
				loops++;
			}while(raindropPool[index].InUse && loops < 10);
			if(raindropPool[index].InUse)
				return;

			// Each axis is drawn between 1.2 times the minimum and the maximum; with min x 10, max
			// x 40 and a random 0.5, lerp(12, 40, 0.5) gives 26.
			Vector2 scale = new Vector2(
				Mathf.Lerp(minScale.x*1.2f,maxScale.x,UnityEngine.Random.Range(0.0f,1.0f)),
				Mathf.Lerp(minScale.y*1.2f,maxScale.y,UnityEngine.Random.Range(0.0f,1.0f)));
			Vector2 position = new Vector2(
				Mathf.Lerp(-(ReferenceSize/2.0f).x,(ReferenceSize/2.0f).x,UnityEngine.Random.Range(0.0f,1.0f)),
				Mathf.Lerp(-(ReferenceSize/2.0f).y,(ReferenceSize/2.0f).y,UnityEngine.Random.Range(0.0f,1.0f)));
			// Config starts the drop at alpha 0 in its fade-in phase with a random lifetime.
			raindropPool[index].Config(UnityEngine.Random.Range(this.minDuration, this.maxDuration), position, scale, 0);
		}

		/// <summary>
		/// Returns true while any drop is active; the UpdateRaindrops coroutine uses this to keep
		/// running after spawning stops.
		/// </summary>
		public bool UpdateRaindrops(float deltaTime, Vector3 surfaceNormal, float windDegrees, float windSpeed)
		{
			bool updating = false;
			// Projecting onto the plane whose normal is the camera forward removes the part of
			// gravity along the view direction.
			Vector3 gravity = new Vector3(this.gravityPower.x, this.gravityPower.y, 0);
			gravity = Vector3.ProjectOnPlane(gravity, surfaceNormal);

			// Wind points along windDegrees of yaw, is scaled by speed, and is then flattened onto
			// the same view plane.
			Vector3 windVector = Quaternion.Euler(0, windDegrees, 0) * Vector3.forward * windSpeed;
			windVector = Vector3.ProjectOnPlane(windVector, surfaceNormal);

			// Only the vertical part of gravity is kept; the wind's x is mirrored by the sign of
			// the normal's z, and its y is cut to 30%.
			Vector2 gravity2D = new Vector2(0, gravity.y);
			Vector2 wind2D = new Vector2(windVector.x * Mathf.Sign(surfaceNormal.z), windVector.y* 0.3f);

			// Lerping by deltaTime closes a fraction of the gap each frame; at 0.02 s per frame it
			// covers 2% of the distance to the target.
			if(this.moveVector == Vector2.zero)
				this.moveVector = gravity2D + wind2D;
			else
				moveVector = Vector2.Lerp(this.moveVector, gravity2D + wind2D, deltaTime);

			for (int i = 0; i < raindropPool.Length; i++)
			{
				// RaindropImage is a class, so writes through this local change the pooled entry
				// itself.
				RaindropImage raindropImage = this.raindropPool[i];
				if(!this.raindropPool[i].InUse)
					continue;
				if(this.raindropPool[i].FadeIn)
				{
					updating = true;
					// Fade-in lasts a tenth of the duration (0.2 s for a 2 s drop), growing from
					// minScale to the spawn scale and from alpha 0 to startAlpha.
					float t = (raindropImage.elapsed*10) / raindropImage.duration;
					raindropImage.Scale = Vector2.Lerp(this.minScale, raindropImage.startScale, t);
					raindropImage.Alpha = Mathf.Lerp(0, this.startAlpha, t);
					raindropImage.elapsed += deltaTime;
					if(t >= 1)
					{
						this.raindropPool[i].FadeIn = false;
						raindropImage.elapsed = 0;
					}
				}
				else if(!this.raindropPool[i].FadeOut)
				{
					updating = true;
					// The slide phase lasts three tenths of the duration (0.6 s for 2 s) and moves
					// the drop 30% of the way along moveVector.
					float t = (raindropImage.elapsed*10) / (raindropImage.duration*3);
					raindropImage.elapsed += deltaTime;
					raindropImage.Position = Vector2.Lerp(raindropImage.startPosition, raindropImage.startPosition + this.moveVector, t*0.3f);
					if(t >= 1)
					{
						this.raindropPool[i].FadeOut = true;
						raindropImage.elapsed = 0;
					}
				}
				else
				{
					updating = true;
					// Fade-out lasts six tenths of the duration. Position resumes at 0.3, where
					// the slide ended, and Vector2.Lerp clamps it at full drift from t 0.7. Size
					// ends at minScale scaled by the drop's unit scale, alpha ends at 0, and then
					// the slot is freed.
					float t = (raindropImage.elapsed*10) / (raindropImage.duration * 6);
					raindropImage.Scale = Vector2.Lerp(raindropImage.startScale, Vector2.Scale(this.minScale,raindropImage.scaleNormal), t);
					raindropImage.Alpha = Mathf.Lerp(this.startAlpha, 0, t);
					raindropImage.Position = Vector2.Lerp(raindropImage.startPosition, raindropImage.startPosition + this.moveVector, t+0.3f);
					if(t >= 1)
					{
						this.raindropPool[i].InUse = false;
					}
					raindropImage.elapsed += deltaTime;
				}

			}

			return updating;
		}
	}
	/// <summary>
	/// Wraps one Image: Position, Scale and Alpha read and write its RectTransform anchored
	/// position, its size delta and its color alpha directly.
	/// </summary>
	[System.Serializable]
	public class RaindropImage {
		public float elapsed;
		public float duration;

		public Vector2 startScale;
		/// <summary>
		/// Unit vector of the spawn size, used in fade-out so the final size follows the drop's own
		/// proportions.
		/// </summary>
		public Vector2 scaleNormal;

		public Vector2 startPosition;

		public bool InUse{ get; set; }
		public bool FadeIn{ get; set; }
		public bool FadeOut{ get; set; }

		public Image Image;

		public GameObject gameObject{
			get{
				return Image.gameObject;
			}
		}
		public Vector2 Position{
			get{
				return Image.rectTransform.anchoredPosition;
			}
			set{
				Image.rectTransform.anchoredPosition = value;
			}
		}
		public Vector2 Scale{
			get{
				return Image.rectTransform.sizeDelta;
			}
			set{
				Image.rectTransform.sizeDelta = value;
			}
		}
		public float Alpha{
			get{
				return Image.color.a;
			}
			set{
				Color dropColor = Image.color;
				dropColor.a = value;
				Image.color = dropColor;
			}
		}

		/// <summary>
		/// Resets timing and phase flags and marks the slot busy, so InstantiateRaindrop skips it
		/// until fade-out ends.
		/// </summary>
		public void Config(float duration, Vector2 position, Vector2 scale, float alpha)
		{
			this.duration = duration;
			this.Position = position;
			this.startPosition = position;
			this.startScale = scale;
			this.scaleNormal = scale.normalized;

			Scale = scale;
			this.Alpha = alpha;
			this.elapsed = 0;
			this.FadeIn = true;
			this.FadeOut = false;
			this.InUse = true;
		}
	}

	[Header("used to instantiate thunder")]
	public GameObject ThunderPrefab;

	[Header("white blink object")]
	public RawImage ThunderWhiteOBJ;

	[Header("array of sounds that will randomize when thunder appears")]
	public AudioClip [] ThunderSounds;

	[Header("rain audioclip")]
	public AudioClip RainAudio;

	/// <summary>
	/// Created in UpdateComponents, not assigned in the inspector.
	/// </summary>
	private AudioSource RainAudioSource;
	/// <summary>
	/// Target rain volume for the current rain type, set by ConfigRainType.
	/// </summary>
	private float RainMaxAudioVolume = 1f;

	private AudioSource ThunderAudioSource;

	/// <summary>
	/// Current rain volume, stepped toward RainMaxAudioVolume by StartRain (upward) or StopRain
	/// (downward).
	/// </summary>
	private float RainAudioVolume;
	private bool RainOn;
	private bool RainOff;

	[Header("weather manager used for raintype")]
	public TOD_WeatherManager weatherManager;
	public Transform CameraTransform;
	private Transform MyTransform;
	public TOD_Rain tod_rain;

	public RawImage raindropScreenEffect;
	public RaindropManagement screenRaindrops;
	public ParticleSystem groundRaindrops;
	public TOD_WaterRipple todRipple;
	public TOD_Animation todAnimation;

	//thunder controlers;
	private List<GameObject> ThunderPool = new List<GameObject>();
	/// <summary>
	/// Seconds since the last thunder reset, counted only during medium or heavy rain.
	/// </summary>
	private float ThunderTimer;
	/// <summary>
	/// Base thunder interval captured in UpdateComponents, so ConfigRainType scales it without
	/// stacking multipliers.
	/// </summary>
	private float AuxThunderTimer;

	[Header("Multiplier to sum in time between thunders")]
	public float MediumRainThunderMultiplier = 3.0f;
	[Header("thunder will occur after this in loop")]
	public float TimeBetweenThunders = 10.0f;
	/// <summary>
	/// True from the moment a bolt is shown until ResetThunder hides it.
	/// </summary>
	private bool ThunderInAction;

	/// <summary>
	/// This frame's deltaTime, stored by Update and used by the fades.
	/// </summary>
	private float TimeSaved;

	/// <summary>
	/// Index of the pooled bolt to show next, advanced by ResetThunder.
	/// </summary>
	private int currentThunder;
	[Header("Disable Instantiated thunder after this time")]
	public float DisableThunder;
	[Header("Min and Max distance between the thunder and the camera")]
	public Vector2 ThunderMinAndMaxDistance = new Vector2(1.0f,20.0f);

	//SCREEN blink
	[Header("Times that screen will blink")]
	public Vector2 TimesToBlinkBtweenValues = Vector2.zero;
	[Header("Delay time between white blinks")]
	public Vector2 RandomDelayTimers = Vector2.zero;
	[Header("Alpha min and max of white blink texture")]
	public Vector2 MinMaxAlphaOfWhite= Vector2.zero;
	[Header("Random sound volume of thunder min and max")]
	public Vector2 ThunderVolumes= Vector2.zero;

	/// <summary>
	/// Blink count, gap and alpha are drawn once at the start of each WhiteBlink.
	/// </summary>
	private float timesToBlink;
	private float DelayBtweenTimers;
	private bool blinking;
	private float AlphaValue;

	/// <summary>
	/// runScreenDrops keeps the spawn coroutine looping; dropUpdating is true while the animation
	/// coroutine runs and stops a second one from starting.
	/// </summary>
	private bool runScreenDrops = false;
	private bool dropUpdating = false;

	/// <summary>
	/// Rain type last applied by ConfigRainType; Update compares it with the weather manager to
	/// detect a change.
	/// </summary>
	private TOD_WeatherManager.RainType previousRain;

	[Header("Enable thunder and rain sounds")]
	public bool RainEnabled = true;

	private void Start()
	{
		// Falls back to the child path RaindropCanvas/RainEffectPanel when no overlay is assigned.
		if(raindropScreenEffect == null){
			FindRaindropScreenEffect();
		}
		
		if(todAnimation == null){
			todAnimation = FindObjectOfType<TOD_Animation>();
		}

		raindropScreenEffect.color = Color.clear;
		this.ThunderWhiteOBJ.enabled = false;

		// The pool is filled once here; ground particles stay hidden until PlayScreenDrops starts
		// rain.
		screenRaindrops.Init();
		groundRaindrops.gameObject.SetActive(false);
	}

	/// <summary>
	/// Calculate the emission for ground and rain screener effect
	/// </summary>
	public void PlayScreenDrops()
	{
		// Each rain type sets spawn rate, gravity, ground emission and overlay alpha. Spawning
		// starts only if it is not already running, and the animation coroutine only if it is not
		// still finishing earlier drops.
		switch (weatherManager.Rain)
		{
			// Only spawning stops; drops already on screen finish their animation because the
			// updater keeps looping while any are active.
			case TOD_WeatherManager.RainType.None:
				screenRaindrops.DropsPerSecond = 0f;
				groundRaindrops.gameObject.SetActive(false);
				raindropScreenEffect.color = Color.clear;
				StopScreenDrops();
			break;

			case TOD_WeatherManager.RainType.Light:
				screenRaindrops.DropsPerSecond = 6f;
				groundRaindrops.SetEmissionRateOverTime(15f);
				screenRaindrops.gravityPower = Vector2.up * -10f;
				raindropScreenEffect.color = new Color(1f,1f,1f, 0.3f);
				if(!runScreenDrops)
				{
					runScreenDrops = true;
					groundRaindrops.gameObject.SetActive(true);
					StartCoroutine(ShowRaindropsInScreen());
					if(!dropUpdating)
						StartCoroutine(UpdateRaindrops());
				}
			break;

			case TOD_WeatherManager.RainType.Medium:
				screenRaindrops.DropsPerSecond = 18f;
				screenRaindrops.gravityPower = Vector2.up * -25f;
				groundRaindrops.SetEmissionRateOverTime(45f);
				raindropScreenEffect.color = new Color(1f, 1f, 1f, 0.6f);
				if(!runScreenDrops)
				{
					runScreenDrops = true;
					groundRaindrops.gameObject.SetActive(true);
					StartCoroutine(ShowRaindropsInScreen());
					if(!dropUpdating)
						StartCoroutine(UpdateRaindrops());
				}
			break;

			case TOD_WeatherManager.RainType.Heavy:
				screenRaindrops.DropsPerSecond = 54f;
				groundRaindrops.SetEmissionRateOverTime(120f);
				screenRaindrops.gravityPower = Vector2.up * -50f;
				raindropScreenEffect.color = new Color(1f, 1f, 1f, 1f);
				if(!runScreenDrops)
				{
					runScreenDrops = true;
					groundRaindrops.gameObject.SetActive(true);
					StartCoroutine(ShowRaindropsInScreen());
					if(!dropUpdating)
						StartCoroutine(UpdateRaindrops());
				}
			break;

			default:
				screenRaindrops.DropsPerSecond = 0f;
				groundRaindrops.gameObject.SetActive(false);
				StopScreenDrops();
			break;
		}
	}

	public void StopScreenDrops()
	{
		runScreenDrops = false;
	}

	/// <summary>
	/// The spawn gap is counted in scaled time, so the real gap depends on where the camera looks
	/// relative to the wind.
	/// </summary>
	private IEnumerator ShowRaindropsInScreen()
	{
		// The wind direction is read once when the coroutine starts, so later changes are not seen
		// until it restarts.
		Vector3 wind3D = Quaternion.Euler(0, todAnimation.WindDegrees, 0) * Vector3.forward;
		float angleInterval = 0.4f;
		while(runScreenDrops)
		{
			screenRaindrops.InstantiateRaindrop();
			float elapsedTime = 0.0f;
			float cos = Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(CameraTransform.forward, wind3D));
			float angleElapsed = 0.0f;
			while(elapsedTime<screenRaindrops.DropsDelay && runScreenDrops)
			{
				// Rate factor is 0.1 + 0.9 * (1 - cos)/2 * (0.5 + WindSpeed/2): looking along the
				// wind (cos 1) gives 0.1, ten times slower; looking against it (cos -1) with
				// WindSpeed 1 gives 1.0.
				elapsedTime += Time.deltaTime * (0.1f + 0.9f * ((1-cos)/2f)*(0.5f+todAnimation.WindSpeed / 2f));
				// The camera-to-wind angle is sampled again only every 0.4 s.
				if(angleElapsed >= angleInterval){
					cos = Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(CameraTransform.forward, wind3D));
					angleElapsed -= angleInterval;
				}
				angleElapsed += Time.deltaTime;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Updates the raindrops.
	/// </summary>
	/// <returns>The raindrops.</returns>
	private IEnumerator UpdateRaindrops()
	{
		dropUpdating = true;
		// Keeps running after spawning stops until the last drop has faded out.
		while(dropUpdating || runScreenDrops)
		{
			yield return null;
			// Yielding first means the first update happens on the next frame; wind speed is
			// scaled by 100 before it reaches the drop math.
			dropUpdating = screenRaindrops.UpdateRaindrops(Time.deltaTime, CameraTransform.forward, todAnimation.WindDegrees, 100*todAnimation.WindSpeed);
			
		}
	}


	/// <summary>
	/// Updates the rain volume.
	/// </summary>
	/// <param name="volume">Volume, from 0.0 to 1.0</param>
	public void UpdateRainVolume(float volume)
	{
		// Scales the current fade volume for both sources, so a later fade step in StartRain or
		// StopRain overwrites the rain volume again.
		if(RainAudioSource == null && ThunderAudioSource == null)
			return;
		RainAudioSource.volume = RainAudioVolume * volume;
		ThunderAudioSource.volume = RainAudioVolume * volume;
	}

	/// <summary>
	/// Must run before Update takes effect, since Update needs CameraTransform and MyTransform. The
	/// audio sources are only created when missing, so repeated calls do not add more.
	/// </summary>
	public void UpdateComponents()
	{
		MyTransform = GetComponent<Transform>();
		CameraTransform = Camera.main.transform;

		this.ThunderWhiteOBJ.enabled = false;

		if(this.RainAudioSource == null)
		{
			RainAudioSource = new GameObject().AddComponent<AudioSource>();
			RainAudioSource.name = "RainAudioSource";
			RainAudioSource.transform.parent = transform;

			// Rain volume starts at 0, so the first ConfigRainType sees it below the target and
			// fades in.
			RainAudioVolume = 0;
			RainAudioSource.volume = this.RainAudioVolume;
			RainAudioSource.loop = true;
		}

		if(this.ThunderAudioSource == null)
		{
			ThunderAudioSource = new GameObject().AddComponent<AudioSource>();
			ThunderAudioSource.name = "ThunderAudioSource";
			ThunderAudioSource.transform.parent = transform;
		}

		// ConfigRainType right after depends on this base value for the medium-rain multiplier.
		this.AuxThunderTimer = TimeBetweenThunders;
		ConfigRainType();
		todRipple.Initialize(CameraTransform);
		tod_rain.Initialize(CameraTransform);
		RainEnabled = true;
	}

	/// <summary>
	/// Hides the current bolt and moves the index to the next slot, wrapping to 0; clearing the
	/// timer means the next thunder waits another full interval.
	/// </summary>
	private void ResetThunder()
	{
		this.ThunderPool[currentThunder].SetActive(false);
		this.currentThunder++;
		if(this.currentThunder > this.ThunderPool.Count-1)
			this.currentThunder = 0;

		this.TimeSaved = 0;
		this.ThunderTimer = 0;
		this.ThunderInAction = false;
	}

	private IEnumerator WhiteBlink()
	{
		blinking = true;
		this.ThunderWhiteOBJ.enabled = false;
		// Float ranges give a float count; the loop runs while i < count, so 2.3 gives 3 flashes.
		timesToBlink = UnityEngine.Random.Range(TimesToBlinkBtweenValues.x, TimesToBlinkBtweenValues.y);
		DelayBtweenTimers = UnityEngine.Random.Range(RandomDelayTimers.x, RandomDelayTimers.y);
		AlphaValue = UnityEngine.Random.Range(MinMaxAlphaOfWhite.x, MinMaxAlphaOfWhite.y);

		for (int i=0;i<timesToBlink;i++) 
		{
			ThunderWhiteOBJ.color = new Color(1f, 1f, 1f, AlphaValue);
			// The overlay is flipped 180 degrees about its z axis on every flash, then shown for
			// 0.15 s.
			ThunderWhiteOBJ.GetComponent<RectTransform>().Rotate(0f, 0f, 180f, Space.Self);
			ThunderWhiteOBJ.enabled = true;
			yield return new WaitForSeconds(0.15f);
			this.ThunderWhiteOBJ.enabled = false;
			yield return new WaitForSeconds(DelayBtweenTimers);
		}
		blinking = false;
	}
	
	/// <summary>
	/// Medium rain sets the thunder interval to base times the multiplier (10 x 3 = 30 s); heavy
	/// rain uses the base. Light and None leave it unchanged, since thunder only counts in medium
	/// or heavy rain.
	/// </summary>
	private void ConfigRainType()
	{
		switch (this.weatherManager.Rain)
		{
			case TOD_WeatherManager.RainType.None:
				RainMaxAudioVolume = 0;
			break;

			case TOD_WeatherManager.RainType.Light:
				RainMaxAudioVolume = 0.25f;
			break;

			case TOD_WeatherManager.RainType.Medium:
				RainMaxAudioVolume = 0.45f;
				this.TimeBetweenThunders = this.AuxThunderTimer * MediumRainThunderMultiplier;
			break;

			case TOD_WeatherManager.RainType.Heavy:
				RainMaxAudioVolume = 0.75f;
				this.TimeBetweenThunders = this.AuxThunderTimer;
			break;
		}

		// Recording the type here clears the change check in Update.
		previousRain = weatherManager.Rain;
		if(this.previousRain != TOD_WeatherManager.RainType.None)
		{
			// Any rain restarts the looping clip, and the fade direction comes from comparing the
			// current volume with the new target; None sets neither flag here.
			this.RainAudioSource.clip = this.RainAudio;
			this.RainAudioSource.Play();
			if(this.RainAudioVolume > this.RainMaxAudioVolume)
			{
				this.RainOff = true;
			}
			else
			{
				this.RainOn = true;
			}
		}
	}

	private void StartRain()
	{
		this.RainOff = false;
		// The volume rises by deltaTime/10 per frame, so going from 0 to 0.45 takes 4.5 s;
		// reaching the target clamps it and ends the fade-in.
		if(this.RainAudioVolume < this.RainMaxAudioVolume)
			this.RainAudioVolume += TimeSaved / 10;

		if(this.RainAudioVolume >= this.RainMaxAudioVolume)
		{
			this.RainAudioVolume = this.RainMaxAudioVolume;
			this.RainOn = false;
		}

		// While fading in, spawn rates are half those set in PlayScreenDrops (3/9/27 against
		// 6/18/54); PlayScreenDrops sets the full rate again once the fade-in ends.
		switch (this.weatherManager.Rain)
		{
			case TOD_WeatherManager.RainType.None:
				screenRaindrops.DropsPerSecond = 0;
				break;
			case TOD_WeatherManager.RainType.Light:
				screenRaindrops.DropsPerSecond = 3;
				break;
			case TOD_WeatherManager.RainType.Medium:
				screenRaindrops.DropsPerSecond = 9;
				break;
			case TOD_WeatherManager.RainType.Heavy:
				screenRaindrops.DropsPerSecond = 27;
				break;
			default:
				screenRaindrops.DropsPerSecond = 0;
				break;
		}
		if(!this.RainOn)
			PlayScreenDrops();
	
		this.RainAudioSource.volume = this.RainAudioVolume;
	}

	private void StopRain()
	{
		this.RainOn = false;
		// The volume falls by deltaTime/FadeTime per frame; with FadeTime 5, going from 0.75 to
		// 0.25 takes 2.5 s. A volume already at or below the target snaps to it.
		if(this.RainAudioVolume > this.RainMaxAudioVolume)
			this.RainAudioVolume -= TimeSaved / this.weatherManager.FadeTime;

		if(this.RainAudioVolume <= this.RainMaxAudioVolume)
		{
			this.RainAudioVolume = this.RainMaxAudioVolume;

			// Playback stops only when the target is silence.
			if (this.RainMaxAudioVolume == 0)
				this.RainAudioSource.Stop();
			
			this.RainOff = false;
		}

		this.RainAudioSource.volume = this.RainAudioVolume;
	}

	/// <summary>
	/// Leaves the field unchanged when either child is missing.
	/// </summary>
	private void FindRaindropScreenEffect(){
		// find RaindropCanvas first
		Transform raindropCanvas = transform.Find("RaindropCanvas");
		if(raindropCanvas != null)
		{
			raindropCanvas = raindropCanvas.Find("RainEffectPanel");
			if(raindropCanvas != null){
				raindropScreenEffect = raindropCanvas.GetComponent<RawImage>();
			}
		}
	}

	private void Update()
	{
		//manage the sounds and thunder of rain;
		if(RainEnabled && CameraTransform != null)
		{
			// Copies the camera pose each frame so everything parented here stays with the view.
			this.MyTransform.rotation = CameraTransform.rotation;
			this.MyTransform.position = CameraTransform.position;
			TimeSaved = Time.deltaTime;
	
			// A new type is applied only once the volume has settled at the current target; until
			// then this block runs again every frame, because StartRain clears RainOff during a
			// fade-in.
			if(this.previousRain != this.weatherManager.Rain)
			{
				this.PlayScreenDrops();
				// Needed for a switch to None, where ConfigRainType sets neither flag; StopRain
				// then fades the volume down to 0 and stops the source.
				RainOff = true;
				if(this.RainAudioVolume == this.RainMaxAudioVolume)
				{
					this.ConfigRainType();
				}
			}
	
			if(this.RainOn)
				StartRain();
			if(this.RainOff)
				StopRain();
	
			// A thunder plays a random clip at a random volume and shows a pooled bolt; the pool
			// grows by one per thunder up to 3 objects.
			if(this.weatherManager.Rain == TOD_WeatherManager.RainType.Medium || this.weatherManager.Rain == TOD_WeatherManager.RainType.Heavy)
			{
				ThunderTimer += TimeSaved;
				if(ThunderTimer >= TimeBetweenThunders)
				{
					if(!ThunderInAction)
					{
						ThunderAudioSource.clip = this.ThunderSounds[UnityEngine.Random.Range(0,this.ThunderSounds.Length)];
						ThunderAudioSource.volume = UnityEngine.Random.Range(ThunderVolumes.x, ThunderVolumes.y);
						ThunderAudioSource.Play();
						if(this.ThunderPool.Count < 3)
						{
							GameObject go = Instantiate(ThunderPrefab);
							go.transform.localPosition = Vector3.zero;
							go.transform.localEulerAngles = Vector3.zero;
							ThunderPool.Add(go);
						}
	
						float distance = UnityEngine.Random.Range(this.ThunderMinAndMaxDistance.x, this.ThunderMinAndMaxDistance.y);
						// finalAngle = atan((max/8)/distance); with max 20 and distance 10 that is
						// atan(0.25), about 14 degrees, cos about 0.97, so the bolt sits about
						// 19.4 units away. Farther rolls place it closer to the full maximum.
						float finalAngle = Mathf.Atan(1f/(distance/(ThunderMinAndMaxDistance.y/8f)));
						float fieldOfView = CameraTransform.GetComponent<Camera>().fieldOfView;

						Vector3 cameraEuler = CameraTransform.eulerAngles;
						// Direction starts from the camera's yaw, adds a random yaw within plus or
						// minus the field of view, then a random tilt of 0 to 15 degrees about the
						// world x axis.
						ThunderPool[currentThunder].transform.position = 
							this.transform.position + 
								Quaternion.AngleAxis(UnityEngine.Random.Range(-15f,0f), Vector3.right)*
								Quaternion.AngleAxis(UnityEngine.Random.Range(-fieldOfView,fieldOfView), Vector3.up) *
								Quaternion.Euler(0f, cameraEuler.y, 0f) * Vector3.forward * 
						                                      ThunderMinAndMaxDistance.y * Mathf.Cos(finalAngle);
						// The bolt turns to face the camera, then keeps only its yaw so it stays
						// upright.
						ThunderPool[currentThunder].transform.LookAt(CameraTransform); 
						ThunderPool[currentThunder].transform.localEulerAngles = new Vector3(0, ThunderPool[currentThunder].transform.localEulerAngles.y, 0);
	
						ThunderPool[currentThunder].SetActive(true);
						ThunderInAction = true;
					}
					else
					{
						// The bolt is hidden DisableThunder s after it spawned (10 s between thunders
						// and DisableThunder 2 give a reset at ThunderTimer 12). The flash starts
						// 0.15 s before the bolt is hidden. The blinking flag
						// stops a second WhiteBlink from overlapping the first.
						if(ThunderTimer >= TimeBetweenThunders + DisableThunder - 0.15f && !blinking)
						{
							StartCoroutine(WhiteBlink());
						}
	
						if(ThunderTimer >= TimeBetweenThunders + DisableThunder)
						{
							this.ResetThunder();
						}
					}
				}
			}
		}
	}
}
