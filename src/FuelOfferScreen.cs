/*
 * Offer panel for more fuel. WatchVideo asks for a rewarded ad worth one fuel unit, and BuyPremium
 * opens the subscription canvas. A completed fuel reward or a Premium Club purchase closes the
 * offer through the top bar and its button; the purchase also sets fuel to 10.
 */
using System;
using UnityEngine;

public class FuelOfferScreen : MonoBehaviour
{

    public TopBarMenu topBarMenu;
    public TopBarMenuButton topbarButton;
    public GameObject NoVideoAvailable;

    void Start()
    {
        TGTools.Ads.onRewardedCompleted += OnRewardedCompleted;
        TGTools.Billing.onPurchasedInApp += OnItemPurchased;
    }

    void OnDestroy()
    {
        if(TGTools.Ads!=null)
          TGTools.Ads.onRewardedCompleted -= OnRewardedCompleted;

        if(TGTools.Billing != null)
          TGTools.Billing.onPurchasedInApp -= OnItemPurchased;
    }

    public void WatchVideo()
    {
        // false means no ad was shown; a reward, if any, arrives later through
        // onRewardedCompleted.
        bool AdShow = TGTools.Ads.ShowFullAd(TGInAppsCurrencyName.fuelCurrency, 1);

        if (!AdShow)

            //Alternative action
            NoVideoAvailable.SetActive(true);
    }

    void OnRewardedCompleted(TGInAppsCurrencyName currency, float quantity)
    {
        if (currency != TGInAppsCurrencyName.fuelCurrency) return;
        topBarMenu.OnButtonPressed(gameObject);
        topbarButton.onClick();
    }

    public void BuyPremium()
    {
        TGTools.Subscription.ShowSubscriptionCanvas();
    }

    void OnItemPurchased(string bundle)
    {
        // Any bundle id starting with premiumclub counts; other purchases leave the panel open.
        if (bundle.StartsWith ("premiumclub"))
        {
            TGTools.Billing.SetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency, 10);

            topBarMenu.OnButtonPressed(gameObject);
            topbarButton.onClick();
        }
    }
}
