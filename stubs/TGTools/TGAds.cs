// Stand-in for the studio SDK's ads service (TGTools.Ads): no ad network is here, so ShowFullAd answers as the
// network does once the video has played: the reward asked for (a currency amount above 0) goes into the
// Billing wallet, onRewardedCompleted is raised with the currency and amount, and true is returned. Banners
// only record whether they are shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TGAds : MonoBehaviour
{
    public event Action<TGInAppsCurrencyName, float> onRewardedCompleted;

    public bool bannerVisible;
    /// <summary>Every full-screen ad shown, with the reward asked for.</summary>
    public readonly List<KeyValuePair<TGInAppsCurrencyName, float>> fullAdsShown = new List<KeyValuePair<TGInAppsCurrencyName, float>>();

    public bool ShowFullAd(TGInAppsCurrencyName currency, float amount)
    {
        fullAdsShown.Add(new KeyValuePair<TGInAppsCurrencyName, float>(currency, amount));
        if ((int)amount > 0)
            TGTools.Billing.AddCurrencyAmount(currency, (int)amount);
        onRewardedCompleted?.Invoke(currency, amount);
        return true;
    }

    public void ShowBanner()
    {
        bannerVisible = true;
    }

    public void HideBanner()
    {
        bannerVisible = false;
    }
}
