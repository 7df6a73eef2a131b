using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store parts of MenuScene that MenuScene.Build leaves to this file: the fuel bar's fill origin, the switch to
/// free flight once an aircraft is bought, and the studio SDK's subscription screen, the prefab
/// "TGSubscriptionCanvas" that TGTools.Subscription shows (the premium club's plans, the Subscribe button, the
/// auto-renewal notice; Escape closes it).
/// </summary>
public static class MenuStore
{
    static readonly string[] Plans = { "premiumclubweekly", "premiumclubmonthly", "premiumclubyearly" };

    public static void AddTo(GameObject canvas, GameObject fuelFill, GameObject freeFlightPanel, Toggle freeFlightToggle)
    {
        fuelFill.AddComponent<CorrectUnityBugImage>().fillOrigin = CorrectUnityBugImage.OriginType.LeftOrBottom;
        var open = canvas.AddComponent<OpenFreeFlightWhenInAppBought>();
        open.panelFreeFlight = freeFlightPanel;
        open.buttonFreeFlight = freeFlightToggle;
        EngineLoop.RegisterPrefab(TGSubscription.CanvasResource, SubscriptionCanvas);
    }

    static GameObject SubscriptionCanvas()
    {
        var go = Ui.Node(null, TGSubscription.CanvasResource);
        go.AddComponent<Canvas>();
        Ui.Tmp(go, "Title", "PREMIUM CLUB: UNLIMITED FUEL, 2X FLIGHT HOURS, ALL AIRCRAFT IN MISSIONS, MULTIPLAYER");

        var subscribe = Ui.Button(go, "Subscribe", null);
        var buy = subscribe.gameObject.AddComponent<TGMenuBuyButton>();
        subscribe.onClick.AddPersistentListener(buy.OnButtonPressed);
        var price = Ui.Tmp(subscribe.gameObject, "Price");
        var text = Ui.Tmp(subscribe.gameObject, "Text");

        // the plans; the last one's copy runs last at start, so the yearly plan is the one first offered
        var plans = Ui.Node(go, "Plans");
        foreach (string bundle in Plans)
        {
            TGInAppPurchase inapp = System.Array.Find(TGInApps.INAPPS, p => p.bundle == bundle);
            var plan = Ui.Button(plans, inapp.title, null);
            var copy = plan.gameObject.AddComponent<SubscriptionCopyText>();
            copy.priceFrom = Ui.Tmp(plan.gameObject, "Price", inapp.priceText);
            copy.textFrom = Ui.Tmp(plan.gameObject, "Text", inapp.title.ToUpperInvariant());
            copy.priceTo = price;
            copy.textTo = text;
            plan.onClick.AddPersistentListener(copy.onClick);
            plan.onClick.AddPersistentListener<string>(buy.SetInApp, bundle);
        }
        buy.bundle = Plans[Plans.Length - 1];

        var notice = go.AddComponent<AutoRenewableDisplaymed>();
        notice.disclaymed = Ui.Node(go, "Auto-Renewal Notice");
        Ui.Tmp(notice.disclaymed, "Text", "THE SUBSCRIPTION RENEWS AUTOMATICALLY UNLESS IT IS CANCELLED 24 HOURS BEFORE THE END OF THE PERIOD.");
        Ui.Button(go, "Terms", null, "TERMS").onClick.AddPersistentListener<bool>(notice.disclaymed.SetActive, true);
        return go;
    }
}
