/*
 * Links the weather slider to the sky weather manager. The slider value is the preset index, which
 * also selects the label and the sprite. Start restores the saved preset and applies it, and each
 * change is saved back to the menu settings.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuWeather : MonoBehaviour
{
    #region ATTRIBUTES
    public Image weatherImage;
    public Sprite[] presetSprites;

    public Slider weatherSlider;

    TOD_WeatherManager todWeather;

    public TextMeshProUGUI weatherText;
    /// <summary>
    /// Kept in the same order as the weather preset values, because one slider index selects the
    /// preset, the name and the sprite.
    /// </summary>
    string[] presetName =
    {
        "Clear",
        "Cirrus",
        "Scattered",
        "Broken",
        "Overcast",
        "Low Visibility",
        "Foggy",
        "Stormy"

    };
    #endregion

    private void Start()
    {
        todWeather = FindObjectOfType<TOD_WeatherManager>();

        weatherSlider.value = (int)GameManager.MenuConfigs.WeatherPreset;

        ChangeWeather();
    }

    public void ChangeWeather(){
        todWeather.Preset = (TOD_WeatherManager.WeatherPreset)(int)weatherSlider.value;

        weatherText.text = presetName[(int)weatherSlider.value];
        weatherImage.sprite = presetSprites[(int)weatherSlider.value];
        // The applied preset is stored so Start can restore it next time.
        GameManager.MenuConfigs.WeatherPreset = todWeather.Preset;
    }
}
