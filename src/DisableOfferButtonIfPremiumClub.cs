/*
 * Shows or hides two optional objects and disables this object's Button according to whether the
 * player has premium club. The check runs on Start and again after every in-app purchase event.
 * The handler is added in Start and removed in OnDestroy, each only when TGTools.Billing exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DisableOfferButtonIfPremiumClub : MonoBehaviour {

    public GameObject showIfPurchased, hideIfPurchased;

    Button button;

    void Start()
    {
        button = GetComponent<Button>();

        if (TGTools.Billing != null)
        {
            TGTools.Billing.onPurchasedInApp += Billing_OnPurchasedInApp;

        }

        UpdateButton();
    }

    void Billing_OnPurchasedInApp(string bundle)
    {
        UpdateButton();
    }

    void UpdateButton()
    {
        bool premiumClub = TGTools.Billing.IsPremiumClub();


        if (showIfPurchased != null)
            showIfPurchased.SetActive(premiumClub);

        if (hideIfPurchased != null)
            hideIfPurchased.SetActive(!premiumClub);

        // Turning off the Button component stops clicks, while the object itself stays visible.
        if (button != null)
            button.enabled = !premiumClub;
    }
    private void OnDestroy()
    {
        if (TGTools.Billing != null)
        {
            TGTools.Billing.onPurchasedInApp -= Billing_OnPurchasedInApp;
        }

    }

}
