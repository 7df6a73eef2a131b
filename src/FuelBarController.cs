/*
 * Runs a regenerating fuel currency capped at 10 units, refilling one unit every 600 seconds.
 * OnOpenMenu credits units earned while the app was away, using the saved due time. Update counts
 * the timer down and adds a unit when it runs out. The currency event updates the bar and calls
 * CheckFullFuel, which resets the timer and saves the next due time. Premium Club members get a
 * full tank at start and on purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class FuelBarController : MonoBehaviour
{
    public Image MyImg;
    public GameObject PanelBuyFuel;
    public static FuelBarController instance;

    public TextMeshProUGUI Timertext;
    /// <summary>
    /// Seconds per fuel unit, used both by the catch-up loop and by timer resets.
    /// </summary>
    const float DelayFuelInSeconds = 600;

    bool FuelIsFull;
    bool NeedToResetTimer;
    public bool IsInGame;

    public float timer;

    TimeSpan timespan;
    DateTime LeftTime;
    /// <summary>
    /// Stores LeftTime, the moment the next unit is due, as a DateTime.ToBinary string.
    /// </summary>
    readonly string FuelPrefs = "FuelTime";
    readonly int NotificationID = 15;

    public void SendFuelNotification()
    {
        // Schedules notification id 15 for 12 × 60 × 60 = 43200 seconds from now.
        TGTools.LocalNotification.SendNotification(NotificationID, 12 * 60 * 60, "Your fuel is complete!", "Come back and play");
    }

    void Start()
    {
        instance = this;
        TGTools.Billing.onUpdateCurrency += Billing_onUpdateCurrency;
        TGTools.Billing.onPurchasedInApp += Billing_onPurchasedInApp;
        OnOpenMenu();
        IfPremiumPurchased();
    }

    void Billing_onPurchasedInApp(string obj)
    {
        if (obj.StartsWith("premium"))
        {
            IfPremiumPurchased();
        }
    }

    void IfPremiumPurchased()
    {
        if (TGTools.Billing.IsPremiumClub())
        {
            // Fills the tank every time it runs for a Premium Club member, not only on the first
            // purchase.
            TGTools.Billing.SetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency, 10);
            CheckFullFuel(10);
        }
    }

    void OnEnable()
    {
        if (IsInGame)
        {
            OnOpenMenu();
        }
    }

    void Billing_onUpdateCurrency(TGInAppsCurrencyName curency, float quantity)
    {
        if (curency != TGInAppsCurrencyName.fuelCurrency) return;
        // Maps 0–10 units onto the image's 0–1 fill amount.
        MyImg.fillAmount = quantity / 10;
        CheckFullFuel(quantity);
    }

    void OnDestroy()
    {
        if (TGTools.Billing != null)
        {
            TGTools.Billing.onUpdateCurrency -= Billing_onUpdateCurrency;
            TGTools.Billing.onPurchasedInApp -= Billing_onPurchasedInApp;
        }
    }

    void OnOpenMenu()
    {
        // Full means more than 9; a full tank skips the catch-up and leaves timer as it is.
        FuelIsFull = TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency) > 9;
        if (FuelIsFull)
        {
            Timertext.text = "FULL";
            return;
        }

        DateTime CurrentTime = DateTime.Now;

        // Without a saved due time, the next unit falls due one full delay from now, so nothing is
        // credited.
        if (PlayerPrefs.HasKey(FuelPrefs))
            LeftTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(FuelPrefs)));

        else
            LeftTime = CurrentTime + TimeSpan.FromSeconds(DelayFuelInSeconds);

        // timer is negative when the due time passed while the app was away.
        timespan = (LeftTime - (CurrentTime));
        timer = (float)timespan.TotalSeconds;

        int QuantityOfTimeAdds = 0;
        // Each 600 s step past the due time counts as one unit, up to a full tank of 10; a due
        // time 1300 s ago (timer -1300) gives 3 units and 500 s left.
        for (int i = 0; i < 11; i++)
        {
            if (timer <= 0f)
            {
                timer += DelayFuelInSeconds;
                QuantityOfTimeAdds++;
            }
            else
                break;
        }

        // Credits at most what still fits under 10: 3 units earned with 8 in the tank adds 2. When
        // nothing was earned, the bar is refreshed directly instead.
        if (QuantityOfTimeAdds > 0)
            TGTools.Billing.AddCurrencyAmount(TGInAppsCurrencyName.fuelCurrency, Mathf.Min(QuantityOfTimeAdds, 10 - TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency)));
        else
            Billing_onUpdateCurrency(TGInAppsCurrencyName.fuelCurrency, TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency));
    }

    void SaveTime()
    {
        PlayerPrefs.SetString(FuelPrefs, LeftTime.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    void Update()
    {
        TimeUpdater();
    }

    void TimeUpdater()
    {
        if (FuelIsFull)
            return;

        // Unscaled time keeps the countdown running even when Time.timeScale is 0.
        timer -= Time.unscaledDeltaTime;

        timespan = TimeSpan.FromSeconds(timer);

        Timertext.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);

        // Adds one unit when the countdown ends; NeedToResetTimer makes the next CheckFullFuel
        // restart at 600 s instead of keeping the near-zero value.
        if (timer < 0.1f && TGTools.Billing.GetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency) < 10)
        {
            NeedToResetTimer = true;
            TGTools.Billing.AddCurrencyAmount(TGInAppsCurrencyName.fuelCurrency, 1);
        }
    }

    void CheckFullFuel(float CurrentFuel)
    {
        // A full tank saves LeftTime unchanged. Otherwise the due time becomes now plus the
        // remaining timer and is saved for OnOpenMenu to read later.
        if (CurrentFuel > 9)
        {
            Timertext.text = "FULL";
            FuelIsFull = true;
            SaveTime();
        }
        else
        {
            if (NeedToResetTimer)
            {
                timer = DelayFuelInSeconds;
                NeedToResetTimer = false;
            }

            // A countdown at or near zero also restarts at the full 600 s.
            if (timer < 0.1f)
            {
                timer = DelayFuelInSeconds;
            }

            timespan = TimeSpan.FromSeconds(timer);

            LeftTime = DateTime.Now + timespan;

            FuelIsFull = false;
            SaveTime();
        }
    }
}
