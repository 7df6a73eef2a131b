/*
 * Menu audio. Static volume levels loaded from PlayerPrefs are applied every frame to the click,
 * chime and music sources and to the first TGAircraft found. The chime first plays after 8
 * seconds, then every 120–179 seconds. playClickSound plays a rate-limited click with varied pitch
 * through the static instance.
 */
using UnityEngine;

public class MenuAudioManager : MonoBehaviour
{
    public AudioSource audioMenuMusic;
    public AudioSource audioChime;
    public AudioSource audioClick;

    public static MenuAudioManager instance;

    public static float volumeMaster = 1;
    public static float volumeMusic = 1;
    public static float volumeSFX = 1;

    float time;

    /// <summary>
    /// Start replaces this with 8, so the first chime comes 8 seconds after start.
    /// </summary>
    float nextTimeToPlay = 110;
    TGAircraft aircraft;

    public static bool updateMusicVolume;
    float canPlayerTimer;
    float timeFromBegining;

    void Awake()
    {
        // Set in Awake so calls from other objects' Start can already reach it.
        instance = this;
    }
    void Start()
    {
        nextTimeToPlay = 8;
        volumeMaster = PlayerPrefs.GetFloat("OPTIONS_VOLUME_MASTER", 1f);
        volumeMusic = PlayerPrefs.GetFloat("OPTIONS_VOLUME_MUSIC", 1f);
        volumeSFX = PlayerPrefs.GetFloat("OPTIONS_VOLUME_SFX", 1f);
    }

    void Update()
    {
        if (instance)
        {
            if (aircraft == null)
            {
                aircraft = FindObjectOfType<TGAircraft>();
            }

            if (aircraft != null)
            {
                // Both aircraft volumes are 18% of master times SFX; 1.0 and 0.5 give 0.09.
                aircraft.SetVolumes(volumeMaster * volumeSFX * 0.18f, volumeMaster * volumeSFX * 0.18f);
            }

            audioClick.volume = volumeMaster * volumeSFX;
            if (audioChime)
            {
                audioChime.volume = volumeMaster * volumeSFX;
            }

            if (audioMenuMusic)
            {
                audioMenuMusic.volume = volumeMaster * volumeMusic;
            }

            if (updateMusicVolume)
            {
                updateMusicVolume = false;
            }

            time += Time.unscaledDeltaTime;
            if (time >= nextTimeToPlay)
            {
                if (audioChime)
                {
                    audioChime.Play();
                }
                time = 0;
                // The int overload excludes the upper bound, so the next wait is 120 to 179
                // seconds.
                nextTimeToPlay = Random.Range(120, 180);
            }

            timeFromBegining += Time.unscaledDeltaTime;
            canPlayerTimer += Time.unscaledDeltaTime;
        }
    }

    public static void playClickSound()
    {
        if (instance == null)
        {
            return;
        }

        // Clicks are ignored during the first 3 seconds and within 0.2 seconds of the previous
        // click.
        if (instance.audioClick != null && instance.timeFromBegining > 3 && instance.canPlayerTimer > 0.2f)
        {
            // The float overload of Random.Range gives a pitch between 0.8 and 1.2.
            instance.audioClick.pitch = 0.8f + Random.Range(0, 0.4f);
            instance.audioClick.Play();
            instance.canPlayerTimer = 0;
        }
    }
}
