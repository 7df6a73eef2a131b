/*
 * Compacts the HUD for aircraft lacking gear, spoiler, autopilot or flaps by moving the remaining
 * controls into the freed slots and deactivating the absent ones. It also hides the reverse slider
 * when the first engine has no reverser. Positions are shifted from their current values, so a
 * second call would shift them again.
 */
using UnityEngine;

public class HUDLayoutManager : MonoBehaviour
{
    public RectTransform buttonGear, buttonSpoiler, buttonBrake, buttonCamera, buttonPushback;
    public RectTransform drawerLight, drawerAutomaticPilot, drawerEngine;
    public RectTransform sliderFlap, sliderTrim;
    public GameObject ReverseSlider;
    public bool hasGear = true, hasSpoiler = true, hasAutomaticPilot = true, hasFlap = true;

	public void layoutReorganize()
    {
        if (!hasGear && !hasSpoiler)
        {
            // Each slot is read before it is overwritten: pushback takes brake's place, brake
            // takes gear's and camera takes spoiler's.
            buttonPushback.anchoredPosition = buttonBrake.anchoredPosition;
            buttonBrake.anchoredPosition = buttonGear.anchoredPosition;
            buttonCamera.anchoredPosition = buttonSpoiler.anchoredPosition;
            buttonGear.gameObject.SetActive(false);
            buttonSpoiler.gameObject.SetActive(false);
        }
        else if (!hasGear && hasSpoiler)
        {
            // A one-step chain from gear to pushback, written from the end backwards so each
            // source position is still unchanged when read.
            buttonPushback.anchoredPosition = buttonCamera.anchoredPosition;
            buttonCamera.anchoredPosition = buttonBrake.anchoredPosition;
            buttonBrake.anchoredPosition = buttonSpoiler.anchoredPosition;
            buttonSpoiler.anchoredPosition = buttonGear.anchoredPosition;
            buttonGear.gameObject.SetActive(false);
        }
        else if (hasGear && !hasSpoiler)
        {
            buttonPushback.anchoredPosition = buttonCamera.anchoredPosition;
            buttonCamera.anchoredPosition = buttonBrake.anchoredPosition;
            buttonBrake.anchoredPosition = buttonSpoiler.anchoredPosition;
            buttonSpoiler.gameObject.SetActive(false);
        }

        if (!hasAutomaticPilot)
        {
            drawerLight.anchoredPosition = drawerAutomaticPilot.anchoredPosition;
            drawerAutomaticPilot.gameObject.SetActive(false);
        }

        if (!hasFlap)
        {
            sliderTrim.anchoredPosition = sliderFlap.anchoredPosition;
            sliderFlap.gameObject.SetActive(false);
        }

        // Only engine 0 is checked, so aircraftEngines needs at least one entry.
        if (!GameManager.instance.aircraft.aircraftEngines[0].reverserAvailable)
        {
            ReverseSlider.SetActive(false);
        }
    }
}
