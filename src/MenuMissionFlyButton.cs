/*
 * Drives the single launch button for a mission. The sibling index of the chosen aircraft button
 * selects one of three modes: 0 flies directly, 1 flies after a rewarded ad, and 2 flies only if
 * the aircraft's in-app bundle is owned, otherwise it buys it. OnItemSelected records the mode,
 * the bundle and the aircraft, and updates the style and background. OnButtonPressed acts on the
 * stored mode only while fuel remains. Purchase and rewarded-ad events come back through
 * OnItemPurchased and OnRewardedCompleted, which refresh the button or start the flight.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
public class MenuMissionFlyButton : MonoBehaviour
{
    #region ATTRIBUTES
    public Sprite flyBackground;
    public Sprite buyBackground;

    [Space(5)]
    public GameObject[] estilos;

    [Space(5)]
    public TextMeshProUGUI flyText;
    public TextMeshProUGUI inAppPrice;
    public TextMeshProUGUI inAppDescription;

    [Space(5)]
    public Transform buttonsParent;

    private TGMenuBuyButton tgBuyButton;
    private Image background;

    /// <summary>
    /// 0 is direct fly, 1 is fly after an ad, and 2 is in-app purchase. The value persists between
    /// selection and press.
    /// </summary>
    private int buttonIndex;
    private string bundle;
    /// <summary>
    /// Set only once Start has subscribed to both events, so OnDestroy knows the ads handler was
    /// added.
    /// </summary>
    private bool initialized;

    #endregion

    public TopBarMenu topBar;

    #region UNITY
    void Start ()
    {
        background = GetComponent<Image>();

        TGTools.Billing.onPurchasedInApp += OnItemPurchased;
        TGTools.Ads.onRewardedCompleted += OnRewardedCompleted;

        tgBuyButton = GetComponent<TGMenuBuyButton>();

        initialized = true;
    }

    private void OnDestroy()
    {
        if (TGTools.Billing != null)
        {
            // The ads handler is removed only after Start ran. The billing handler is removed
            // whenever Billing still exists.
            if(initialized)
                TGTools.Ads.onRewardedCompleted -= OnRewardedCompleted;

            TGTools.Billing.onPurchasedInApp -= OnItemPurchased;
        }
    }
    #endregion

    #region METHODS
    public void SetInteractable(bool value){
        GetComponent<Button>().interactable = value;
        flyText.text = value ? "Fly" : "Locked";
    }

    public void OnItemSelected(GameObject button){
        buttonIndex = button.transform.GetSiblingIndex();
        // The button's object name doubles as the in-app bundle id for mode 2.
        bundle = button.name;

        // The first child's name is stored as the aircraft that the mission scene will use.
        PlayerPrefs.SetString("MISSION_AIRCRAFT", button.transform.GetChild(0).name);

        // Reset Colors
        for (int i = 0; i < estilos.Length; i++)
        {
            estilos[i].SetActive(i == buttonIndex);
        }

        // Fly
        if(buttonIndex == 0){
            background.sprite = flyBackground;
        }

        // Fly Ads
        if (buttonIndex == 1)
        {
            background.sprite = buyBackground;
        }

        // Fly In App
        if (buttonIndex == 2){
            bool hasAircraft = TGTools.Billing.IsPurchased(bundle);

            if (hasAircraft == false) {
                background.sprite = buyBackground;

                // Finds the catalogue entry whose bundle matches, then shows its price and a "Buy"
                // label with its title.
                for (int i = 0; i < TGInApps.INAPPS.Length; i++)
                {
                    if (TGInApps.INAPPS[i].bundle == bundle)
                    {
                        inAppPrice.text = TGInApps.INAPPS[i].priceText;
                        inAppDescription.text = "Buy " + TGInApps.INAPPS[i].title;
                        break;
                    }
                }
            }
            else{
                // When the aircraft is already owned, the look switches to the direct-fly style
                // even though the mode stays 2.
                estilos[0].SetActive(true);
                estilos[2].SetActive(false);

                background.sprite = flyBackground;
            }
        }
    }

    public void OnButtonPressed(){
        // With no fuel left, every mode opens the buy-fuel panel instead.
        if (TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.FUEL) > 0)
        {
            // Fly
            if (buttonIndex == 0)
            {
                Fly();
            }

            // Fly Ads
            if (buttonIndex == 1)
            {
                // The flight itself starts later in OnRewardedCompleted, when the ad reports the
                // FLIGHTS currency.
                TGTools.Ads.ShowFullAd(TGInAppsCurrencyName.FLIGHTS, 0f);
            }

            // Fly In App
            if (buttonIndex == 2)
            {
                if (TGTools.Billing.IsPurchased(bundle))
                {
                    Fly();
                }
                else
                {
                    tgBuyButton.OnButtonPressed();
                }
            }
        }
        else
        {
            topBar.OnButtonPressed(FuelBarController.instance.PanelBuyFuel);
        }
    }

    private void OnItemPurchased(string bundle){
        // The bundle argument is ignored. The current selection is simply re-evaluated, so a
        // freshly bought aircraft switches to the fly look.
        OnItemSelected(buttonsParent.GetChild(buttonIndex).gameObject);
    }

    private void OnRewardedCompleted(TGInAppsCurrencyName currencyName, float currencyAmount){
        if(currencyName == TGInAppsCurrencyName.FLIGHTS)
        {
            Fly();
        }
    }

    void Fly()
    {
        // Premium club members fly without spending fuel. Others spend one unit and get a low-fuel
        // notice once fewer than 6 remain, for example when 6 drops to 5.
        if (!TGTools.Billing.IsPremiumClub())
        {
            TGTools.Billing.ExpendCurrencyAmount(TGInAppsCurrencyName.FUEL, 1);
            if (TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.FUEL) < 6)
            {
                FuelBarController.instance.SendFuelNotification();
            }
        }

        print("Starting mission...");
        
        PlayerPrefs.SetString("GAME_MODE", "MISSION");
        // The game mode is saved to disk before the scene load so the next scene reads "MISSION".
        PlayerPrefs.Save();
        TGTools.LoadScene("GameScene");
    }

    #endregion
}
