// Stand-in for the studio SDK's buy button (TGMenuBuyButton, a component): SetInApp remembers the product and
// shows its price on the priceLabel the scene wires (if any); OnButtonPressed starts that product's purchase
// through TGTools.Billing.
using TMPro;
using UnityEngine;

public class TGMenuBuyButton : MonoBehaviour
{
    public string bundle;
    public TextMeshProUGUI priceLabel;

    public void SetInApp(string bundle)
    {
        this.bundle = bundle;
        TGInAppPurchase inapp = TGTools.Billing.GetInApp(bundle);
        if (inapp != null && priceLabel != null)
            priceLabel.text = inapp.priceText;
    }

    public void OnButtonPressed()
    {
        TGTools.Billing.StartItemPurchase(bundle);
    }
}
