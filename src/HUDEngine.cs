/*
 * Runs the engine drawer. initEngines builds one on/off item per engine, sizes and lays out the
 * drawer, and shifts extra controls to sit after the last item. It also disables the fuel-drop
 * button when the aircraft can't drop fuel. Each frame, Update steps the base-class slide and
 * spins the selected drawer icon in step with it. While the drawer is open, Update also refreshes
 * the fuel slider about once per second. Item clicks switch the matching engine on or off, and
 * holding the fuel button drops fuel until it is released.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDEngine : HUDDrawerComponent {

    public float sizeAfterDrawer = 100;

    public RectTransform[] lstAfterDrawer;
    RectTransform imageRect;
    bool rotateNow = false;
    float rot = 0;

    Vector3 imageEuler = Vector3.zero;

    public Button buttonDrop;
    public TextMeshProUGUI textDrop;
    public Slider FuelSlider;
    private float FuelNumber;

    private float updateCount;
    private const float delayUpdate = 1.0f;

    private float PreviousValue;
    private float FuelValue;

    public void initEngines(int engineQtde)
    {
        // engineQtde must be at least 1, because the layout below reads the last item.
        HUDOnOffComponent[] lst = new HUDOnOffComponent[engineQtde];
        Vector3 scaleItem = new Vector3(1, 1, 1);

        for (int i = 0; i < lst.Length; i++)
        {
            GameObject onOffItem = Instantiate(drawerAutomatic.prefabOnOff);
            onOffItem.transform.SetParent(drawerAutomatic.transform);
            lst[i] = onOffItem.GetComponent<HUDOnOffComponent>();
            lst[i].myRect.localScale = scaleItem;
            lst[i].label.text = "ENGINE " + (i + 1);
            // Every engine item starts in the on state.
            lst[i].changeState(HUDOnOffComponent.OnOffState.On);

            // Links each item back to this drawer so its clicks reach OnItemClick; index is the
            // engine number passed on.
            lst[i].setDrawerComponent(this);
            lst[i].index = i;
        }

        drawerAutomatic.createDrawer(lst);
        // The extra width shrinks by 10 per engine. With the default 100 and 4 engines, each of
        // the three rects gets 60 more units.
        sizeAfterDrawer -= lst.Length * 10;

        drawerAutomatic.rectBackgroundBlack.sizeDelta = new Vector2(drawerAutomatic.rectBackgroundBlack.sizeDelta.x + sizeAfterDrawer, 
            drawerAutomatic.rectBackgroundBlack.sizeDelta.y);
        drawerAutomatic.rectDrawer.sizeDelta = new Vector2(drawerAutomatic.rectDrawer.sizeDelta.x + sizeAfterDrawer,
            drawerAutomatic.rectDrawer.sizeDelta.y);
        drawerAutomatic.rectMascaraLayout.sizeDelta = new Vector2(drawerAutomatic.rectMascaraLayout.sizeDelta.x + sizeAfterDrawer, 
            drawerAutomatic.rectMascaraLayout.sizeDelta.y);

        // Right edge of the last item, added as an x offset to each control in lstAfterDrawer.
        float maxPosition = lst[lst.Length - 1].myRect.anchoredPosition.x + lst[lst.Length - 1].myRect.sizeDelta.x;



        for (int i = 0; i < lstAfterDrawer.Length; i++)
        {
            lstAfterDrawer[i].anchoredPosition = new Vector2(lstAfterDrawer[i].anchoredPosition.x + maxPosition, lstAfterDrawer[i].anchoredPosition.y);
        }

        imageRect = imgDrawerSelected.GetComponent<RectTransform>();

        // init runs after the layout, so the closed position uses the final drawer width.
        init();

        if(!GameManager.instance.aircraft.instrumentsManager.CanEngineDropFuel())
        {
            buttonDrop.interactable = false;
            textDrop.color = buttonDrop.colors.disabledColor;
        }

        // Sets an initial fuel value, because Update refreshes the slider only while the drawer is
        // open.
        FuelSlider.value = GameManager.instance.aircraft.fuelManager.GetFuelNormalized();


    }

    public void OnFuelPressed()
    {
        MenuAudioManager.playClickSound();
        GameManager.instance.aircraft.instrumentsManager.SetEngineFuelDrop(true);

    }

    public void OnFuelReleased()
    {
        GameManager.instance.aircraft.instrumentsManager.SetEngineFuelDrop(false);

    }

    void Update()
    {
        if(state == STATE_OPENED)
        {
            updateCount += Time.deltaTime;
            if (updateCount > delayUpdate)
            {
                FuelValue = GameManager.instance.aircraft.fuelManager.GetFuelNormalized();

                // Compares whole percent values, so the slider moves only when fuel crosses a 1%
                // step. For example, 0.555 and 0.559 both read 55, so no update happens.
                if ((int)(FuelValue * 100) != (int)(PreviousValue*100))
                {
                    FuelSlider.value = FuelValue;
                    PreviousValue = FuelValue;

                }
                updateCount = 0;
            }
        }
        
        moveDrawer();

        // Latches when a slide starts. It is cleared once the drawer rests, which also sets the
        // icon back to 0 degrees.
        if(animating && !rotateNow)
        {
            rotateNow = true;
        }

        if(rotateNow)
        {
            if (state == STATE_OPENING || state == STATE_CLOSING)
            {
                // percentMovement runs from 1 when closed to 0 at x = 0, so the icon turns one
                // full circle over the slide.
                rot = percentMovement * 360;
                
            }
            else
            {
                rot = 0;
                rotateNow = false;
            }

            imageEuler = imageRect.localEulerAngles;
            imageEuler.z = rot;
            imageRect.localEulerAngles = imageEuler;

        }

    }

    public override void OnItemClick(HUDOnOffComponent onOffComponent)
    {
        // The index is the item's position from initEngines, so engine numbers match the "ENGINE
        // n" labels minus one.
        GameManager.instance.aircraft.instrumentsManager.SetEngineState(onOffComponent.index, (onOffComponent.state == HUDOnOffComponent.OnOffState.On) ? true : false);
        print(onOffComponent.index + " " + ((onOffComponent.state == HUDOnOffComponent.OnOffState.On) ? "On" : "Off"));
    }
}
