using UnityEngine;
using UnityEngine.UI;

public class HUDFuelConsumption : MonoBehaviour {

	public ReverseNumberFont reverseFont;
	public ReverseNumberLetter percentFont;
	public Slider fuelSlide;

	// Use this for initialization
	void Start () {
		onSliderValueChange();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Updates only the percent label from the slider.
	/// </summary>
	public void onSliderValueChange()
    {
		percentFont.onValueChange(fuelSlide.value);
	}


}
