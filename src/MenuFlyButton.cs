/*
 * Drives one menu action button whose look and click handler follow the selected item and the
 * screen the button sits on. Awake restores the last free-flight bundle from PlayerPrefs and
 * subscribes to item selection, billing and rewarded-ad events. Each of these routes into
 * OnItemSelected, which picks one of five styles through the Show* methods. Those methods normally
 * set both the visible style and the delegate that OnButtonPressed invokes. In mission context,
 * SetMissionButton and SetAircraftMissionButton must be called before a selection is evaluated.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MenuFlyButton : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake without checks, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static MenuFlyButton Instance;
    
    [HideInInspector]
    public FlyButtonContext flyButtonContext;

    public delegate void ButtonPressed();
    /// <summary>
    /// Replaced by each Show* method. OnFlyButtonPressed also compares it with OnVideoButtonPressed
    /// to tell whether a flight started from a rewarded video.
    /// </summary>
    private ButtonPressed buttonPressed;
    
    public GameObject flyStyle;

    [Space(5)]
    public GameObject buyStyle;
    public TextMeshProUGUI inAppPrice;
    public TextMeshProUGUI inAppDescription;
    
    [Space(5)]
    public GameObject hoursStyle;
    public TextMeshProUGUI hoursText;
    
    [Space(5)]
    public GameObject videoStyle;
    
    [Space(5)]
    public GameObject premiumStyle;
    
    [Space(5)]
    public ClickSpawn clickSpawn;
    
    
    /// <summary>
    /// Bundle the button currently acts on. It can temporarily be the mission-unlock bundle.
    /// </summary>
    private string currentBundle;
    /// <summary>
    /// Last accepted aircraft bundle. Non-aircraft selections fall back to it.
    /// </summary>
    private string lastFreeFlightBundle;

    private PromoItemsManager promoItemsManager;
    
    private GameObject currentMissionAircraftButton;
    private MenuMissionButton currentMissionButton;

    private TGMenuBuyButton tgBuyButton;
    private bool isPromo;
    /// <summary>
    /// Filled by ShowPriceButton. Zero means a normal paid purchase; any other value means the item
    /// is unlocked by flight hours.
    /// </summary>
    private int requiredHours;

    public TopBarMenu topBarMenu;
    public bool isOnOffersScreen = false;


    /// <summary>
    /// Last non-Fly style shown, sent with mission analytics. SetAircraftMissionButton resets it to
    /// Fly.
    /// </summary>
    private ButtonStyle previousStyle;


    /// <summary>
    /// Components are fetched before subscribing, so event handlers that reach ShowPriceButton
    /// already have promoItemsManager.
    /// </summary>
    void Awake()
    {
        Instance = this;
        tgBuyButton = GetComponent<TGMenuBuyButton>();
        promoItemsManager = GetComponent<PromoItemsManager>();
        currentBundle = PlayerPrefs.GetString("MENU_FREE_FLIGHT_LAST_FAMILY_SELECTED", "cezna172");
        lastFreeFlightBundle = currentBundle;
        StartListening();
    }
    
    void OnDestroy()
    {
        StopListening();
    }

    public void StartListening()
    {
        TGMenuItemButton.onMenuItemSelected += OnItemSelected;
        TGTools.Billing.onReceivedInApps += OnReceivedInApps;
        TGTools.Billing.onPurchasedInApp += OnItemPurchased;
        TGTools.Ads.onRewardedCompleted += OnRewardedCompleted;
    }

    /// <summary>
    /// The static selection event is always removed. The billing and ads handlers are removed only
    /// while Billing exists.
    /// </summary>
    public void StopListening()
    {
        TGMenuItemButton.onMenuItemSelected -= OnItemSelected;

        if (TGTools.Billing != null)
        {
            TGTools.Billing.onReceivedInApps -= OnReceivedInApps;
            TGTools.Billing.onPurchasedInApp -= OnItemPurchased;
            TGTools.Ads.onRewardedCompleted -= OnRewardedCompleted;
        }
    }
    
    
    public enum FlyButtonContext
    {
        HomeScreen,
        FreeFlightScreen,
        MissionScreen
    }
    
    public void ChangeContext(FlyButtonContext context)
    {
        flyButtonContext = context;
        // Mission screens wait for the mission buttons to be set instead of re-evaluating the
        // free-flight bundle.
        if (flyButtonContext == FlyButtonContext.MissionScreen)
        {
            return;
        }

        tgBuyButton.SetInApp(lastFreeFlightBundle);
        OnItemSelected(lastFreeFlightBundle);
    }

    public void OnButtonPressed()
    {
        buttonPressed();
    }

    /// <summary>
    /// In the non-offers branch, a bundle missing from INAPPS is kept as is. A listed bundle whose
    /// customData is null or not an airplane is replaced by the previous aircraft. For example,
    /// selecting a non-aircraft pack keeps showing the last selected plane.
    /// </summary>
    public void OnItemSelected(string bundle)
    {
        if (isOnOffersScreen)
        {
            currentBundle = lastFreeFlightBundle;            
        }
        else
        {
            currentBundle = bundle;
            
            for (int i = 0; i < TGInApps.INAPPS.Length; i++)
            {
                if (TGInApps.INAPPS[i].bundle == bundle)
                {
                    if (TGInApps.INAPPS[i].customData == null || TGInApps.INAPPS[i].customData.airplane == false)
                    {
                        currentBundle = lastFreeFlightBundle;
                        break;
                    }
                }
            }
        }

        bool purchased = TGTools.Billing.IsPurchased(currentBundle);

        // Updated on every call, including in mission context.
        lastFreeFlightBundle = currentBundle;

        switch (flyButtonContext)
        {
            case FlyButtonContext.HomeScreen:
                if (purchased)
                {
                    // The button is hidden once the item is owned. SetButtonStyle reactivates it
                    // the next time a style is shown.
                    gameObject.SetActive(false);
                }
                else
                {
                    ShowPriceButton();
                }
                break;
            case FlyButtonContext.FreeFlightScreen:
                if (purchased)
                {
                    ShowFlyButton();
                }
                else
                {
                    ShowPriceButton();
                }
                break;
            case FlyButtonContext.MissionScreen:
                if (currentMissionButton.unlocked == false)
                {
                    ShowUnlockMissionsButton();
                    return;
                }
                // The sibling index of the aircraft button picks the unlock route: 0 is video, 1
                // is premium club, 2 is price. Any other index leaves the current style unchanged.
                var missionButtonIndex = currentMissionAircraftButton.transform.GetSiblingIndex();
                // && binds tighter than ||, so this is true if the item is purchased, or if the
                // aircraft is in slot 1 and the player is a premium club member.
                if (purchased || missionButtonIndex == 1 && TGTools.Billing.IsPremiumClub())
                {
                    ShowFlyButton();
                }
                else
                {
                    if (missionButtonIndex == 0) ShowVideoButton();
                    if (missionButtonIndex == 1) ShowPremiumClubButton();
                    if (missionButtonIndex == 2) ShowPriceButton();
                }
                break;
            default:
                Debug.LogError("Deu ruim");
                break;
        }
    }
    
    private void OnReceivedInApps()
    {
        // Re-evaluates the last aircraft once the in-app catalog arrives, so prices and ownership
        // are refreshed.
        OnItemPurchased(lastFreeFlightBundle);
    }

    private void OnItemPurchased(string bundle)
    {
        OnItemSelected(bundle);
    }

    private void OnRewardedCompleted(TGInAppsCurrencyName currencyName, float currencyAmount)
    {
        // Only a REWARDED_SESSION reward starts a flight. The delegate is still
        // OnVideoButtonPressed at that point, so the fuel check lets the flight go ahead even with
        // zero sessions.
        if (currencyName == TGInAppsCurrencyName.REWARDED_SESSION)
        {
            OnFlyButtonPressed();
        }
    }

    public void SetMissionButton(MenuMissionButton missionButton)
    {
        currentMissionButton = missionButton;
    }

    public void SetAircraftMissionButton(GameObject missionAircraftButton)
    {
        currentMissionAircraftButton = missionAircraftButton;
        previousStyle = ButtonStyle.Fly;
        // Saves the name of the aircraft button's first child under MISSION_AIRCRAFT.
        PlayerPrefs.SetString("MISSION_AIRCRAFT", currentMissionAircraftButton.transform.GetChild(0).name);
    }
    #region Button Style

    public enum ButtonStyle
    {
        Fly,
        Buy,
        Hours,
        Video,
        Premium
    }

    /// <summary>
    /// Exactly one of the five style objects ends up active.
    /// </summary>
    void SetButtonStyle(ButtonStyle style)
    {
        flyStyle.SetActive(style == ButtonStyle.Fly);
        buyStyle.SetActive(style == ButtonStyle.Buy);
        hoursStyle.SetActive(style == ButtonStyle.Hours);
        videoStyle.SetActive(style == ButtonStyle.Video);
        premiumStyle.SetActive(style == ButtonStyle.Premium);

        // Fly is skipped so previousStyle keeps the locked style that was shown before the flight.
        if (style != ButtonStyle.Fly)
        {
            previousStyle = style;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    #endregion
    
    #region Fly Button

    void ShowFlyButton()
    {
        SetButtonStyle(ButtonStyle.Fly);
        buttonPressed = OnFlyButtonPressed;
    }

    /// <summary>
    /// When sessions are above zero, non-members spend one and get a fuel notification if fewer
    /// than 6 remain. For example, 6 becomes 5 and the notification is sent. Premium members spend
    /// nothing. With zero sessions, the buy-fuel panel opens unless the flight came from a video.
    /// </summary>
    void OnFlyButtonPressed()
    {
        if (TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.SESSIONS) > 0)
        {
            if (TGTools.Billing.IsPremiumClub() == false)
            {               
                TGTools.Billing.ExpendCurrencyAmount(TGInAppsCurrencyName.SESSIONS, 1);
                if(TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.SESSIONS) < 6)
                {
                    FuelBarController.instance.SendFuelNotification();
                }
            }
            
        }
        else if(buttonPressed != OnVideoButtonPressed)
        {
            // BUY FUEL SCREEN
            topBarMenu.OnButtonPressed(FuelBarController.instance.PanelBuyFuel);
            return;
        }
        
        if (flyButtonContext == FlyButtonContext.FreeFlightScreen)
        {
            if (clickSpawn == null)
            {
                clickSpawn = FindObjectOfType<ClickSpawn>();
            }

            // -1 reports that system time is in use. Payload and wind speed are scaled by 100 to
            // integers. Wind direction is truncated to tens, so 47.8 becomes 47, then 4, then 40.
            var hour = GameManager.MenuConfiguration.UseSystemTime ? -1 : (int)GameManager.MenuConfigs.SkyHour;
            TGAnalyticsManager.SendAnalyticEventFreeFlight(
                PlayerPrefs.GetString("FREEFLIGHT_CITY"),
                PlayerPrefs.GetString("FREEFLIGHT_AIRPORT"),
                clickSpawn.selectedButtom.spawnNameStr,
                hour,
                (int)(GameManager.MenuConfigs.Payload * 100),
                GameManager.MenuConfigs.WeatherPreset.ToString(),
                (int)(GameManager.MenuConfigs.windSpeed * 100),
                ((int)GameManager.MenuConfigs.windDegrees / 10) * 10);
            
            PlayerPrefs.SetInt("DESIRED_SPAWNPOINT", clickSpawn.selectedButtom.IndexAtAirportInfo);
            PlayerPrefs.SetString("GAME_MODE", "FREEFLIGHT");
            // Saved before LoadScene so the game scene reads the new spawn point and mode.
            PlayerPrefs.Save();
            TGTools.LoadScene("GameScene");
        }
        
        if (flyButtonContext == FlyButtonContext.MissionScreen)
        {
            // previousStyle reports which locked style preceded this flight, or Fly if the
            // aircraft was open.
            TGAnalyticsManager.SendAnalyticEventMission(
                $"{currentMissionButton.category}", 
                currentMissionButton.number, 
                $"{previousStyle}", 
                currentMissionButton.title);
            
            PlayerPrefs.SetString("GAME_MODE", "MISSION");
            PlayerPrefs.Save();
            TGTools.LoadScene("GameScene");
        }
    }
    #endregion

    #region Price Button

    void ShowPriceButton()
    {
        // For hour-locked items, the player's progress is the stored TOTAL_FLIGHT_HOURS divided by
        // 3600 plus the AIRPORT_HOURS currency. For example, a requirement of 10 with 18000 stored
        // and 2 airport hours leaves 3 hours.
        requiredHours = promoItemsManager.RequiredHours(currentBundle);

        if (requiredHours == 0)
        {
            SetButtonStyle(ButtonStyle.Buy);
            isPromo = false;

            for (int i = 0; i < TGInApps.INAPPS.Length; i++)
            {
                if (TGInApps.INAPPS[i].bundle == currentBundle)
                {
                    inAppPrice.text = TGInApps.INAPPS[i].priceText;
                    inAppDescription.text = $"Buy {TGInApps.INAPPS[i].title}";
                    
                    break;
                }
            }
        }
        else
        {
            isPromo = true;
            var timeLeft = requiredHours - (PlayerPrefs.GetFloat("TOTAL_FLIGHT_HOURS", 0) / 3600 + TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.AIRPORT_HOURS));
            // Once enough hours are reached, the item is marked purchased and the method returns
            // without changing the style or the delegate. If no in-app matches, it falls through
            // to set the delegate.
            if (timeLeft <= 0)
            {
                for (int i = 0; i < TGInApps.INAPPS.Length; i++)
                {
                    if (TGInApps.INAPPS[i].bundle == currentBundle)
                    {
                        TGTools.Billing.SetPurchasedInApp(TGInApps.INAPPS[i]);
                        Debug.Log($"Congratulations! You have unlocked {TGInApps.INAPPS[i].title}!");
                        return;
                    }
                }                
            }
            else
            {
                SetButtonStyle(ButtonStyle.Hours);
                // The label shows the full requirement, not the hours left: 1 gives "1 HOUR" and
                // any other value gives "N HOURS".
                hoursText.text = requiredHours + (requiredHours == 1 ? " HOUR" : " HOURS");
            }
        }

        buttonPressed = OnPriceButtonPressed;
    }

    void OnPriceButtonPressed()
    {
        // isPromo comes from the most recent ShowPriceButton call.
        if (isPromo)
        {
            topBarMenu.flightHourScreenManager.showScreen(false);
        }
        else
        {
            tgBuyButton.OnButtonPressed();
        }
    }
    
    #endregion
    
    #region Video Button

    void ShowVideoButton()
    {
        SetButtonStyle(ButtonStyle.Video);
        buttonPressed = OnVideoButtonPressed;
    }

    void OnVideoButtonPressed()
    {
        // The reward comes back through OnRewardedCompleted, which starts the flight.
        TGTools.Ads.ShowFullAd(TGInAppsCurrencyName.REWARDED_SESSION, 0);
    }

    #endregion
    
    #region Premium Club Button

    void ShowPremiumClubButton()
    {
        SetButtonStyle(ButtonStyle.Premium);
        buttonPressed = OnPremiumClubButtonPressed;
    }

    void OnPremiumClubButtonPressed()
    {
        TGTools.Subscription.ShowSubscriptionCanvas();
    }
    
    #endregion
    
    #region Unlock All Missions Button

    void ShowUnlockMissionsButton()
    {
        // Points both the buy button and currentBundle at the mission-unlock in-app, because
        // ShowPriceButton reads currentBundle for its price and hour requirement.
        tgBuyButton.SetInApp("unlocksmissions");
        currentBundle = "unlocksmissions";
        ShowPriceButton();

        // Assigned again here so the delegate is set even when ShowPriceButton returned early.
        buttonPressed = OnPriceButtonPressed;
    }
    
    #endregion
}
