/*
 * When a bought in-app's custom data marks it as an airplane and the free-flight panel is hidden,
 * switches the free-flight toggle on; Start adds the purchase handler and OnDestroy removes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenFreeFlightWhenInAppBought : MonoBehaviour {
    public GameObject panelFreeFlight;
    public Toggle buttonFreeFlight;

    void Start() {
        TGTools.Billing.onPurchasedInApp += Purchased;
    }

    void Purchased(string bundle) {
        if (!panelFreeFlight.activeSelf) {
            TGInAppPurchase inapp = TGTools.Billing.GetInApp(bundle);
            if (inapp.customData != null && inapp.customData.airplane) {
                buttonFreeFlight.isOn = true;
            }
        }
    }

    void OnDestroy() {
        if (TGTools.Billing != null) {
            TGTools.Billing.onPurchasedInApp -= Purchased;
        }
    }
}
