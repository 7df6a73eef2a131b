/*
 * Shows a push-back button only while the aircraft is on the ground below 10 km/h, and sends a
 * push-back input of -1 every frame while it is held. StartCustom must be called first, and it
 * deactivates the button for helicopters.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 108

public class PushbackAirplane : MonoBehaviour {
	
	private Image MyImg;
	private float timeToReAppear = 0;
	private const float Delay = 2.5f;
	private bool initialized = false;
	private bool Clicked = false;

    public void StartCustom() {
		MyImg = GetComponent<Image>();

		if (GameManager.instance.aircraft.isHelicopter) {
			gameObject.SetActive(false);
		}
		
		initialized = true;
    }

	void Update()
	{
		if (!initialized) return;
		
		// After hiding, the button waits 2.5 seconds before it may reappear; the timer resets only
		// when it hides.
		if (!MyImg.enabled)
		{
			timeToReAppear += Time.deltaTime;
			if (timeToReAppear < Delay) return;
		}

		if (GameManager.instance.aircraft.instrumentsManager.IsOnGround() && GameManager.instance.aircraft.instrumentsManager.GetAirspeedKMH() < 10) 
		{
			if (!MyImg.enabled)
				MyImg.enabled = true;

			if (Clicked)
			{
				GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.PUSH_BACK, -1, true);
			}
		}
		else 
		{
			if (MyImg.enabled)
			{
				MyImg.enabled = false;
				timeToReAppear = 0;
			}
		}
	}
	
	public void PushBackPressed(bool State)
	{
        MenuAudioManager.playClickSound();
		Clicked = State;
	}
}
