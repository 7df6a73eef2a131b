/*
 * Runs the autopilot drawer of the HUD. It owns the target values and text fields that each
 * AutoPilotTypeController edits, and fills them from the aircraft's current readings the first
 * time the bar opens. It also animates a bobbing aircraft icon and a passing cloud while the
 * drawer moves. StartCustom must run before OnOpenBar or Update, since both use the aircraft and
 * the RectTransforms it stores. Drawer state, animating and percentMovement come from
 * HUDDrawerComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDAutoPilot : HUDDrawerComponent
{

    RectTransform rectSelected;
    public RectTransform rectCloud;
    public Image imgCloud;
    Color cloudColor;
    Vector2 cloudPos;

    public Button[] SpeedGroup;

    public TextMeshProUGUI speedHeader;

    /// <summary>
    /// Targets shared with the controllers; altitude and vertical speed are metre based, speed is
    /// km/h and heading is degrees, converted only for display.
    /// </summary>
    public float altitudeValue;
    public TextMeshProUGUI altitudeText;

    public float SpeedValue;
    public TextMeshProUGUI speedText;

    public float HeadingValue;
    public TextMeshProUGUI headingText;

    public float VerticalSpeedValue;
    public TextMeshProUGUI verticalSpeedText;

    private TGAircraft aircraft;

    /// <summary>
    /// Frames since the current drawer animation began; zero marks its first frame.
    /// </summary>
    int ctd;


    /// <summary>
    /// Bobbing state: the icon moves speed units per frame and turns around at plus or minus
    /// amount.
    /// </summary>
    bool subindo = true;
    Vector2 deslocAircraft = Vector2.zero;
    float speed = 0.15f;
    float amount = 3f;

    public AutoPilotTypeController[] autoPilotTypes;
    bool Initialized;


    public void StartCustom(TGAircraft desiredAircraft)
    {
        init();
        rectSelected = imgDrawerSelected.GetComponent<RectTransform>();
        deslocAircraft = Vector2.zero;
        cloudPos = rectCloud.anchoredPosition;
        cloudColor = imgCloud.color;

        aircraft = desiredAircraft;

        // Each controller needs the aircraft before its buttons are used.
        for (int i = 0; i < autoPilotTypes.Length; i++)
        {
            autoPilotTypes[i].StartCustom(aircraft);
        }
    }

    public void OnOpenBar()
    {
        initializeValues();
    }

    void initializeValues()
    {
        // The readings are taken only once, so reopening the bar keeps the targets the player set.
        if (Initialized)
        {
            return;
        }

        // Without auto-throttle, the speed controls are greyed out, made non-interactive and lose
        // their EventTrigger, so the press-and-hold arrows cannot fire.
        if (!aircraft.instrumentsManager.IsAutoPilotAutoThrottleAvailable())
        {
            speedHeader.color = new Color(0.5f,0.5f,0.5f,1f);
            speedText.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            for (int i = 0; i < SpeedGroup.Length; i++)
            {
                SpeedGroup[i].interactable = false;
                if (SpeedGroup[i].GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
                {
                    Destroy(SpeedGroup[i].GetComponent<UnityEngine.EventSystems.EventTrigger>());
                }
            }
        }

        bool metricSystem = GameManager.MenuConfigs.MesurementSystem == GameManager.MenuConfiguration.MeasurementSystems.Metric;

        altitudeValue = aircraft.instrumentsManager.GetAltitudeMeters(true);
        altitudeText.text = metricSystem ? altitudeValue.ToString("F0") : (altitudeValue * TGConversions.MetersToFeet).ToString("F0");
        
        SpeedValue = aircraft.instrumentsManager.GetAirspeedKMH();
        speedText.text = metricSystem ? SpeedValue.ToString("F0") : (SpeedValue * TGConversions.KmhToMph).ToString("F0");
        
        HeadingValue = aircraft.instrumentsManager.GetHeadingDegrees();
        headingText.text = HeadingValue.ToString("F0");
        
        VerticalSpeedValue = aircraft.instrumentsManager.GetAutoPilotDefaultVerticalSpeed();
        verticalSpeedText.text = metricSystem ? VerticalSpeedValue.ToString("F0") : (VerticalSpeedValue * TGConversions.MetersToFeet).ToString("F0");
        
        Initialized = true;
    }

    void Update()
    {
        moveDrawer();

        if (animating)
        {
            if (ctd == 0)
            {
                // On the first animation frame the cloud restarts at x 30, fully transparent.
                cloudPos = new Vector2(30f, rectCloud.anchoredPosition.y);

                cloudColor.a = 0f;
                imgCloud.color = cloudColor;
            }

            deslocAircraft = rectSelected.anchoredPosition;

            if (subindo)
            {
                deslocAircraft.y += speed;
                // For example, with speed 0.15 and amount 3, the icon climbs for about 20 frames
                // before it turns down.
                subindo = deslocAircraft.y >= amount ? false : true;
            }
            else
            {
                deslocAircraft.y -= speed;
                subindo = deslocAircraft.y <= -amount ? true : false;
            }
            
            // Closing runs the movement in reverse so the cloud always crosses the same way.
            float correctedPercent = state == STATE_CLOSING ? percentMovement : 1f - percentMovement;

            // correctedPercent 0 puts the cloud at x 25 and 1 puts it at x -30.
            cloudPos.x = 25f - correctedPercent * 55f;

            // Alpha rises by 0.1 per frame during the first 30% of travel and falls after 80%,
            // staying fully opaque in between.
            cloudColor.a = correctedPercent < 0.3f ? cloudColor.a + 0.1f : correctedPercent > 0.8f ? cloudColor.a - 0.1f : 1f;

            ctd++;
        }
        else
        {
            deslocAircraft = Vector2.zero;
            ctd = 0;
            cloudColor.a = 0f;
        }

        rectSelected.anchoredPosition = deslocAircraft;

        imgCloud.color = cloudColor;
        rectCloud.anchoredPosition = cloudPos;
    }

    public override void OnItemClick(HUDOnOffComponent onOffComponent)
    {
        
    }
}
