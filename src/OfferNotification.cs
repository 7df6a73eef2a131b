/*
 * Shows how many offer bundles are still unbought, counting a premium club membership as one more
 * offer taken, and hides itself at zero or below. Start subtracts bundles already bought, each
 * purchase event subtracts a matching bundle, and UpdateInfos subtracts premium once.
 */
using UnityEngine;
using TMPro;
public class OfferNotification : MonoBehaviour {
    public TextMeshProUGUI notificationText;
    public string[] packBundles;
    int RemainingOffers;
    bool AlreadySubtractPremium;
    void Start() {
        TGTools.Billing.onPurchasedInApp += OnPurchasedInapp;

        // Empty entries are skipped, so they stay counted; example: 4 bundles, 1 bought plus
        // premium club shows 2.
        RemainingOffers = packBundles.Length;
        for (int i = 0; i < packBundles.Length; i++) {
            if (string.IsNullOrEmpty(packBundles[i])) {
                continue;
            }
            if (TGTools.Billing.IsPurchased(packBundles[i])) {
                RemainingOffers--;
            }
        }
        UpdateInfos();
    }

    void OnDestroy() {
        if (TGTools.Billing != null) {
            TGTools.Billing.onPurchasedInApp -= OnPurchasedInapp;
        }
    }

    void OnPurchasedInapp(string obj) {
        for (int i = 0; i < packBundles.Length; i++) {
            if (packBundles[i] == obj) {
                RemainingOffers--;
                // Stopping at the first match means a bundle listed twice lowers the count by one
                // per purchase.
                break;
            }
        }
        UpdateInfos();
    }

    void UpdateInfos() {
        if (!AlreadySubtractPremium && TGTools.Billing.IsPremiumClub()) {
            RemainingOffers--;
            // The flag keeps premium from being subtracted again on later updates.
            AlreadySubtractPremium = true;
        }

        notificationText.text = RemainingOffers.ToString();
        if (RemainingOffers <= 0) {
            gameObject.SetActive(false);
            notificationText.enabled = false;
        }
    }
}
