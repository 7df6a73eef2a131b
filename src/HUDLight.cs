/*
 * Builds one on/off item per aircraft light in the drawer from parallel arrays of light types and
 * initial states, and relays toggles to the aircraft's instruments manager. Each item's index
 * holds the light type's enum value rather than its array position, and it is cast back when
 * setting the light. Update moves the drawer and blinks imgBlink while it animates.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class HUDLight : HUDDrawerComponent {

    public Image imgBlink;
    private int ctd;
    private HUDOnOffComponent[] lst;

    public void initLights(TGAircraftLight.LightTypes[] lightTypes, bool[] lightStates)
    {
        // lightStates must have at least as many entries as lightTypes.
        lst = new HUDOnOffComponent[lightTypes.Length];
        Vector3 vScaleOn = new Vector3(1, 1, 1);

        GameObject temp;
        for (int i = 0; i < lst.Length; i++)
        {
            temp = Instantiate(drawerAutomatic.prefabOnOff);
            temp.transform.SetParent(drawerAutomatic.transform);
            lst[i] = temp.GetComponent<HUDOnOffComponent>();
            lst[i].myRect.localScale = vScaleOn;
            lst[i].label.text = lightTypes[i].ToString().ToUpper();

            lst[i].changeState(((lightStates[i]) ? HUDOnOffComponent.OnOffState.On : HUDOnOffComponent.OnOffState.Off));
            lst[i].setDrawerComponent(this);
            lst[i].index = (int)lightTypes[i];
        }
        drawerAutomatic.createDrawer(lst);
        init();

        for (int i = 0; i < lightTypes.Length; i++)
        {
            if (lightTypes[i] == TGAircraftLight.LightTypes.Navigation || lightTypes[i] == TGAircraftLight.LightTypes.Beacon)
            {
                // Navigation and Beacon items get one onClick after the drawer is built, on top of
                // their initial states.
                lst[i].onClick();
            }
        }
    }

	// Update is called once per frame
	void Update () {
        moveDrawer();
        if (animating)
        {
            ctd++;
            // Blinking is frame-counted, with a toggle every 20 frames, about three per second at
            // 60 fps. Stopping resets the count and leaves the image shown.
            if (ctd % 20 == 0)
                imgBlink.enabled = !imgBlink.enabled;
        }
        else
        {
            ctd = 0;
            imgBlink.enabled = true;
        }
    }

    public void updateLightsStates(bool[] lightStates)
    {
        HUDOnOffComponent tempComp;
        // Entries are matched to items by position from initLights, so lightStates must not be
        // longer than the item list. Each new state is also pushed to the aircraft.
        for (int i = 0; i < lightStates.Length; i++)
        {
            tempComp = lst[i];
            tempComp.changeState((lightStates[i]) ? HUDOnOffComponent.OnOffState.On : HUDOnOffComponent.OnOffState.Off);
            GameManager.instance.aircraft.instrumentsManager.SetLightState((TGAircraftLight.LightTypes)tempComp.index, (tempComp.state == HUDOnOffComponent.OnOffState.On)?true:false);
        }
    }

    public override void OnItemClick(HUDOnOffComponent onOffComponent)
    {
        MenuAudioManager.playClickSound();

        GameManager.instance.aircraft.instrumentsManager.SetLightState((TGAircraftLight.LightTypes)onOffComponent.index, (onOffComponent.state == HUDOnOffComponent.OnOffState.On) ? true : false);
    }
}
