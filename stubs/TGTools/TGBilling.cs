// Stand-in for the studio SDK's billing service (TGTools.Billing): the store can't be reached, so it answers
// unpaid. A paid product of TGInApps.INAPPS is owned only once ownership is recorded through SetPurchasedInApp
// (the game's own grant for flight hours, or a test's call), kept in memory for the run only: nothing read from
// PlayerPrefs, a file, a setting or the date makes a product or the premium club owned, and an aircraft earned by
// hours is granted again by the game (MenuFlyButton) when the player has them. Content that is no paid product
// is free. Purchases and restores that are started never complete. The currency wallet is real: each currency is
// kept in PlayerPrefs, and every change raises onUpdateCurrency with the new amount. fuelCurrency, FUEL and
// SESSIONS are one fuel; a new player's fuel starts full (10).
using System;
using System.Collections.Generic;
using UnityEngine;

public class TGBilling : MonoBehaviour
{
    public const int FullFuel = 10;

    public event Action<string> onPurchasedInApp;
    public event Action onReceivedInApps;   // raised when the store answers with its products: never, here
    public event Action<TGInAppsCurrencyName, float> onUpdateCurrency;

    /// <summary>Bundles whose purchase was started (StartItemPurchase), in order.</summary>
    public readonly List<string> purchaseRequests = new List<string>();
    /// <summary>How many times a restore of purchases was asked for.</summary>
    public int restoreRequests;

    readonly HashSet<string> owned = new HashSet<string>();

    static string CurrencyKey(TGInAppsCurrencyName currency)
    {
        switch (currency)
        {
            case TGInAppsCurrencyName.FUEL:
            case TGInAppsCurrencyName.SESSIONS:
                currency = TGInAppsCurrencyName.fuelCurrency;
                break;
        }
        return "TGCURRENCY_" + currency;
    }

    public TGInAppPurchase GetInApp(string bundle)
    {
        foreach (TGInAppPurchase inapp in TGInApps.INAPPS)
            if (inapp.bundle == bundle)
                return inapp;
        return null;
    }

    public bool IsPurchased(string bundle)
    {
        if (GetInApp(bundle) == null)
            return true;
        return owned.Contains(bundle);
    }

    /// <summary>True while a premium club subscription is owned.</summary>
    public bool IsPremiumClub()
    {
        foreach (TGInAppPurchase inapp in TGInApps.INAPPS)
            if (inapp.bundle.StartsWith("premiumclub") && IsPurchased(inapp.bundle))
                return true;
        return false;
    }

    public void StartItemPurchase(string bundle)
    {
        purchaseRequests.Add(bundle);
        Debug.Log("TGBilling: purchase of " + bundle + " started; the store can't be reached, it does not complete.");
    }

    public void RestorePurchases()
    {
        restoreRequests++;
        Debug.Log("TGBilling: restore purchases asked; the store can't be reached, nothing is restored.");
    }

    /// <summary>Records ownership of the product and tells the listeners.</summary>
    public void SetPurchasedInApp(TGInAppPurchase inapp)
    {
        owned.Add(inapp.bundle);
        onPurchasedInApp?.Invoke(inapp.bundle);
    }

    public int GetCurrencyAmount(TGInAppsCurrencyName currency)
    {
        int initial = CurrencyKey(currency) == CurrencyKey(TGInAppsCurrencyName.fuelCurrency) ? FullFuel : 0;
        return PlayerPrefs.GetInt(CurrencyKey(currency), initial);
    }

    public void SetCurrencyAmount(TGInAppsCurrencyName currency, int amount)
    {
        PlayerPrefs.SetInt(CurrencyKey(currency), amount);
        PlayerPrefs.Save();
        onUpdateCurrency?.Invoke(currency, amount);
    }

    public void AddCurrencyAmount(TGInAppsCurrencyName currency, int amount)
    {
        SetCurrencyAmount(currency, GetCurrencyAmount(currency) + amount);
    }

    /// <summary>Spends the amount if the wallet holds it; false (and nothing spent) otherwise.</summary>
    public bool ExpendCurrencyAmount(TGInAppsCurrencyName currency, int amount)
    {
        int held = GetCurrencyAmount(currency);
        if (held < amount)
            return false;
        SetCurrencyAmount(currency, held - amount);
        return true;
    }
}
