/*
 * Fades a full-screen Image from onColor to offColor after a delay and then runs an optional
 * callback. The most recently awakened instance is kept in a static field, so the static Show,
 * Enable, Disable and OnFadeDone calls reach it. While no instance exists, OnFadeDone and the
 * enabled flag are held in statics and applied in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Fadeout : MonoBehaviour {
	/// <summary>
	/// Delay in seconds before fading to black
	/// </summary>
	public float delay = 2f;
	
	/// <summary>
	/// Seconds to fade to black
	/// </summary>
	public float time = 1f;

	public Color onColor = new Color(0, 0, 0, 1f);
	public Color offColor = new Color(0, 0, 0, 0f);

	float elapsed = 0f;
	Image image;
	static Fadeout instance;

	public delegate void onFadeEnded();
	onFadeEnded m_onFadeEnded;
	static onFadeEnded s_onFadeEnded;
	public static onFadeEnded OnFadeDone
	{ 
		get {
			if (instance != null)
				return instance.m_onFadeEnded;
			return s_onFadeEnded;
		}
		set { 
			if (instance != null) 
				instance.m_onFadeEnded = value; 
			else 
				s_onFadeEnded = value; 
		} 
	}

	void Awake()
	{
		instance = this;
		// Assigned here, not in Start, since Show reaches this instance from now on.
		image = GetComponent<Image>();

		// Passes a callback that was set before this instance existed on to it, and clears the
		// static copy so it is not applied twice.
		if (s_onFadeEnded != null)
		{
			instance.m_onFadeEnded = s_onFadeEnded;
			s_onFadeEnded = null;
		}

		if (!isEnabled)
			instance.gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start () {
		elapsed = 0f;
		image.color = onColor;
	}

	void OnDestroy() {
		instance = null;
		// Resets the flag so the next instance starts enabled.
		isEnabled = true;
	}

	static bool isEnabled = true;

	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;

		if (elapsed >= delay)
		{
			if (elapsed >= delay + time)
			{
				image.color = offColor;
				// Disabling the component stops Update, so the callback runs once per fade.
				enabled = false;

				if (m_onFadeEnded != null)
					m_onFadeEnded();
			}
			else 
			{
				// For example, with delay 2 and time 1, at elapsed 2.5 the colour is halfway
				// between onColor and offColor.
				image.color = Color.Lerp(onColor, offColor, (elapsed - delay) / time);	
			}
		}
	}

	public static void Disable ()
	{
		if (instance != null)
			instance.gameObject.SetActive(false);

		isEnabled = false;
	}

	public static void Enable ()
	{
		if (instance != null)
			instance.gameObject.SetActive(true);

		isEnabled = true;
	}

	/// <summary>
	/// Does nothing when no instance exists; the request is not queued.
	/// </summary>
	public static void Show (Color from, Color to, float time, float delay = 0f)
	{
		if (instance != null)
			instance.show(from, to, time, delay);
	}

	private void show (Color from, Color to, float time, float delay)
	{
		image.color = from;
		onColor = from;
		offColor = to;
		this.time = time;
		this.delay = delay;
		elapsed = 0f;
		enabled = true;
	}
}
