/*
 * Hides a buy button once the premium club is owned, checked on each enable and on every purchase
 * whose bundle starts with "premiumclub"; a click opens the subscription screen.
 */
using UnityEngine;

public class MultiplayerBuyButton : MonoBehaviour {
    private bool IsOwned;

    void UpdateState() {
        IsOwned = true;
        gameObject.SetActive(false);
    }

    void OnEnable() {
        // After ownership is recorded, the button hides itself without asking billing again.
        if (IsOwned) {
            gameObject.SetActive(false);
        } else if (TGTools.Billing.IsPremiumClub()) {
            UpdateState();
        }
    }

    void Start() {
        TGTools.Billing.onPurchasedInApp += OnItemPurchased;
    }

    void OnDestroy() {
        if (TGTools.Billing != null) {
            TGTools.Billing.onPurchasedInApp -= OnItemPurchased;
        }
    }

    void OnItemPurchased(string bundle) {
        if (bundle.StartsWith("premiumclub")) {
            UpdateState();
        }
    }

    public void BuyMultiplayer() {
        TGTools.Subscription.ShowSubscriptionCanvas();
    }
}
