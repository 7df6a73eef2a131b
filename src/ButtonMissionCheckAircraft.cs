/*
 * Shows or hides the placa overlay on a mission button. The overlay depends on whether the in-app
 * bundle named after the GameObject is bought, or whether the player is in Premium Club. The
 * script listens to purchase events while enabled, and setupButtonWithState refreshes it on
 * demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMissionCheckAircraft : MonoBehaviour {
    public GameObject placa;
    public bool isInApp;
    public bool isPremiumClub;
    /// <summary>
    /// Lets OnDisable remove the handler only after OnEnable has added it.
    /// </summary>
    bool initialized;

    void OnEnable() {
        initialized = true;
        TGTools.Billing.onPurchasedInApp += checkPurchase;
    }
    void OnDisable() {
        if (initialized) {
            if (TGTools.Billing != null) {
                TGTools.Billing.onPurchasedInApp -= checkPurchase;
            }
        }
    }

    public void setupButtonWithState() {
        checkPurchase(gameObject.name);
    }

    public void checkPurchase(string bundle) {
        if (gameObject.name == bundle && isInApp) {
            bool retorno = TGTools.Billing.IsPurchased(bundle);
            placa.SetActive(!retorno);
        }
        // This check runs after the in-app branch, so when both flags are set the Premium Club
        // state decides placa.
        if (isPremiumClub) {
            bool retorno = TGTools.Billing.IsPremiumClub();
            placa.SetActive(!retorno);
        }
    }
}
