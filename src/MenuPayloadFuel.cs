/*
 * Links the fuel slider to the menu settings, which store fuel as a fraction of the slider
 * maximum. Start restores the slider from that fraction and then refreshes the label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class MenuPayloadFuel : MonoBehaviour
{
    #region ATTRIBUTES
    public TextMeshProUGUI fuelText;
    public Slider fuelSlider;
    
    float fuel;
    #endregion

    #region METHODS
    public void ChangeFuel(){
        fuel = fuelSlider.value;
        fuelText.text = "Fuel\n" + Mathf.Abs(fuel) + "%";

        // For example, maxValue 100 and value 75 show "Fuel\n75%" and store 0.75.
        GameManager.MenuConfigs.Fuel = fuel / fuelSlider.maxValue;
    }
    #endregion

    private void Start()
    {
        fuelSlider.value = GameManager.MenuConfigs.Fuel * fuelSlider.maxValue;
        ChangeFuel();
    }
}
