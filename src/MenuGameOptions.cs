/*
 * Loads, applies and saves the options screen: volumes, unit system, controller type and video
 * quality, kept in PlayerPrefs or in GameManager's menu settings. Initialize runs once, from Start
 * or StartCustom, reading saved values with defaults and pushing them to the audio and quality
 * settings. Slider and toggle handlers save and apply their value at once. Manual video quality is
 * the exception: it is only shown on change and is committed in OnDisable. While automatic quality
 * is 1, it overrides the manual level.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuGameOptions : MonoBehaviour
{
    [Header("Settings")]
    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public Slider sfxVolumeSlider;

    [Header("Unit of measurement")]
    public ToggleMenuOptions metricToggle;
    public ToggleMenuOptions imperialToggle;

    [Header("Controller Type")]
    public ToggleMenuOptions accelerometerToggle;
    public ToggleMenuOptions joystickToggle;

    [Header("Video")]
    public Slider videoQualitySlider;
    public Image imgVideoQualityFill;
    public TextMeshProUGUI videoQualityLabel;
    public Slider qualityAutomaticSlider;

    private float volumeMaster;
    private float volumeMusic;
    private float volumeSFX;
    private string controller;
    private int qualityAutomatic;
    private int videoQuality;
    /// <summary>
    /// Set by ConfigVideo before it moves the slider, so the next SetVideoQuality call is skipped
    /// and not taken as a user change.
    /// </summary>
    private bool changingAutomatic = false;
    private bool initialized = false;
    /// <summary>
    /// True once the user has moved the quality slider since the screen was enabled; OnDisable then
    /// commits the value.
    /// </summary>
    private bool videoQualityModified = false;

    /// <summary>
    /// Seven labels, indexed by the slider's quality level 0 to 6.
    /// </summary>
    private readonly string[] videoQualityLabels = new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic", "Automatic" };

    public void StartCustom()
    {
        Initialize();
    }
    
    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Guard so that calling both StartCustom and Start loads only once.
        if (initialized) return;

        // A missing key defaults to full volume 1.
        masterVolumeSlider.value = PlayerPrefs.HasKey("OPTIONS_VOLUME_MASTER") ? PlayerPrefs.GetFloat("OPTIONS_VOLUME_MASTER") : 1;
        musicVolumeSlider.value = PlayerPrefs.HasKey("OPTIONS_VOLUME_MUSIC") ? PlayerPrefs.GetFloat("OPTIONS_VOLUME_MUSIC") : 1;
        sfxVolumeSlider.value = PlayerPrefs.HasKey("OPTIONS_VOLUME_SFX") ? PlayerPrefs.GetFloat("OPTIONS_VOLUME_SFX") : 1;

        metricToggle.menuGameOptions = this;
        imperialToggle.menuGameOptions = this;

        if (GameManager.MenuConfigs.MesurementSystem == GameManager.MenuConfiguration.MeasurementSystems.Metric)
        {
            onToggleOptionSelection(metricToggle);
        }
        else
        {
            onToggleOptionSelection(imperialToggle);
        }

        // The controller defaults to accelerometer when nothing is saved.
        string lastController = PlayerPrefs.HasKey("OPTIONS_CONTROLLER") ? PlayerPrefs.GetString("OPTIONS_CONTROLLER") : "ACCELEROMETER";

        accelerometerToggle.menuGameOptions = this;
        joystickToggle.menuGameOptions = this;

        if (lastController == "ACCELEROMETER")
        {
            onToggleOptionSelection(accelerometerToggle);
        }
        else
        {
            onToggleOptionSelection(joystickToggle);
        }
        
        // Automatic quality defaults to on (1); manual quality defaults to the current
        // QualitySettings level.
        qualityAutomaticSlider.value = PlayerPrefs.HasKey("OPTIONS_QUALITY_AUTOMATIC") ? PlayerPrefs.GetInt("OPTIONS_QUALITY_AUTOMATIC") : 1;
        videoQuality = PlayerPrefs.HasKey("OPTIONS_QUALITY") ? PlayerPrefs.GetInt("OPTIONS_QUALITY") : QualitySettings.GetQualityLevel();
        videoQualitySlider.value = videoQuality;

        volumeMaster = masterVolumeSlider.value;
        volumeMusic = musicVolumeSlider.value;
        volumeSFX = sfxVolumeSlider.value;
        qualityAutomatic = (int)qualityAutomaticSlider.value;
        ConfigAudioVolume();
        ConfigVideo();

        initialized = true;
    }

    /// <summary>
    /// Each time the screen opens, pending quality changes are cleared and the controller toggles
    /// are resynced from the saved value.
    /// </summary>
    private void OnEnable()
    {
        videoQualityModified = false;

        string lastController = PlayerPrefs.GetString("OPTIONS_CONTROLLER", "ACCELEROMETER");
        accelerometerToggle.setState(lastController == "ACCELEROMETER");
        joystickToggle.setState(lastController == "JOYSTICK");
    }

    void OnDisable()
    {
        if (videoQualityModified)
        {
            CommitVideoQuality();
        }
    }

    public void SetMasterVolume()
    {
        volumeMaster = masterVolumeSlider.value;
        PlayerPrefs.SetFloat("OPTIONS_VOLUME_MASTER", volumeMaster);
        ConfigAudioVolume();
    }

    public void SetMusicVolume()
    {
        volumeMusic = musicVolumeSlider.value;
        PlayerPrefs.SetFloat("OPTIONS_VOLUME_MUSIC", volumeMusic);
        ConfigAudioVolume();
    }

    public void SetSfxVolume()
    {
        volumeSFX = sfxVolumeSlider.value;
        PlayerPrefs.SetFloat("OPTIONS_VOLUME_SFX", volumeSFX);
        ConfigAudioVolume();
    }

    /// <summary>
    /// Reads only metricToggle's state; if it is off, imperial is chosen.
    /// </summary>
    public void setUnitOfMeasurement()
    {
        if (metricToggle.isOn)
        {
            GameManager.MenuConfigs.MesurementSystem = GameManager.MenuConfiguration.MeasurementSystems.Metric;
        }
        else
        {
            GameManager.MenuConfigs.MesurementSystem = GameManager.MenuConfiguration.MeasurementSystems.Imperial;
        }
    }

    /// <summary>
    /// Each toggle pair is exclusive: picking one turns it on and its partner off. Controller
    /// choices are saved and passed to a HUDControllerType if one exists, while unit choices go
    /// only to GameManager.
    /// </summary>
    public void onToggleOptionSelection(ToggleMenuOptions toggleOption)
    {
        if (toggleOption == accelerometerToggle)
        {
            accelerometerToggle.setState(true);
            joystickToggle.setState(false);
            controller = "ACCELEROMETER";

            PlayerPrefs.SetString("OPTIONS_CONTROLLER", controller);

            var hudControllerType = FindObjectOfType<HUDControllerType>();
            if (hudControllerType != null)
            {
                hudControllerType.onClickActivateAccelerometer(true);
            }
        }
        else if (toggleOption == joystickToggle)
        {
            accelerometerToggle.setState(false);
            joystickToggle.setState(true);
            controller = "JOYSTICK";

            PlayerPrefs.SetString("OPTIONS_CONTROLLER", controller);

            var hudControllerType = FindObjectOfType<HUDControllerType>();
            if (hudControllerType != null)
            {
                hudControllerType.onClickActivateAccelerometer(false);
            }
        }
        else if (toggleOption == metricToggle)
        {
            metricToggle.setState(true);
            imperialToggle.setState(false);
            GameManager.MenuConfigs.MesurementSystem = GameManager.MenuConfiguration.MeasurementSystems.Metric;
        }
        else if (toggleOption == imperialToggle)
        {
            metricToggle.setState(false);
            imperialToggle.setState(true);
            GameManager.MenuConfigs.MesurementSystem = GameManager.MenuConfiguration.MeasurementSystems.Imperial;
        }
    }

    public void SetQualityAutomatic()
    {
        qualityAutomatic = (int)qualityAutomaticSlider.value;
        PlayerPrefs.SetInt("OPTIONS_QUALITY_AUTOMATIC", qualityAutomatic);
        ConfigVideo();
    }

    public void SetVideoQuality()
    {
        if (changingAutomatic == true)
        {
            changingAutomatic = false;
            return;
        }

        // Only the label changes here; PlayerPrefs and QualitySettings wait for
        // CommitVideoQuality.
        videoQualityModified = true;
        videoQuality = (int)videoQualitySlider.value;
        videoQualityLabel.text = "Quality: " + videoQualityLabels[videoQuality];
    }

    public void CommitVideoQuality()
    {
        PlayerPrefs.SetInt("OPTIONS_QUALITY", videoQuality);
        ConfigVideo();
    }

    private void ConfigAudioVolume()
    {
        // The aircraft sound cap is master times effects volume, for example 0.5 × 0.8 = 0.4.
        GameManager.MaxAircraftVolume = (volumeMaster * volumeSFX);

        MenuAudioManager.volumeMaster = volumeMaster;
        MenuAudioManager.volumeMusic = volumeMusic;
        MenuAudioManager.volumeSFX = volumeSFX;
        MenuAudioManager.updateMusicVolume = true;
    }

    private void ConfigVideo()
    {
        // In automatic mode the slider is locked at its maximum with a dimmed fill and quality
        // level 6 is set; otherwise the manual level is shown and applied.
        if (qualityAutomatic == 1)
        {
            changingAutomatic = true;
            videoQualitySlider.interactable = false;
            videoQualitySlider.value = videoQualitySlider.maxValue;

            var color = imgVideoQualityFill.color;
            color.a = 0.3f;
            imgVideoQualityFill.color = color;

            QualitySettings.SetQualityLevel(6); 
        }
        else
        {
            videoQualitySlider.value = videoQuality;
            videoQualitySlider.interactable = true;

            var color = imgVideoQualityFill.color;
            color.a = 1f;
            imgVideoQualityFill.color = color;

            QualitySettings.SetQualityLevel(videoQuality);
        }
    }

    public void MoreGamesClicked()
    {
        TGMoreGames.ShowMoreGames();
    }

    public void BugReportClicked()
    {
        TGRateApp.SendEmail();
    }

    public void RateUsClicked()
    {
        TGRateApp.StartRateApp();
    }

    public void RestorePurchasesClicked()
    {
        TGTools.Billing.RestorePurchases();
    }
}
