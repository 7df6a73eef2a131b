/*
 * Builds small scenes by hand, without loading a level, to check one behaviour of a UI or gameplay
 * component at a time. Most tests reset EngineLoop, create only the objects the component reads,
 * advance frames with EngineLoop.Step or Run, and end with Scene.NoErrors so that any logged error
 * fails them. The grid test uses no scene objects and only counts an event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Faults of shared/slips.md that no job's test reaches, each built from the few objects it needs.
/// </summary>
public class SlipTests
{
    /// <summary>
    /// The RectTransform lets UI components attach; SetParent with false keeps the local values and
    /// not the world position.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void FadeDisabledInALeftSceneShowsInTheNext()
    {
        EngineLoop.Reset();
        var first = Make<Fadeout>("Fade");
        Fadeout.Disable();
        Object.Destroy(first.gameObject);
        EngineLoop.Step();
        // The fade was disabled while the first object existed, yet a new Fadeout created after
        // one step must still start active.
        Assert.True(Make<Fadeout>("Fade").gameObject.activeSelf);
        Fadeout.Show(Color.black, Color.clear, 1f);   // before its Start, as another script's Start may call it
        EngineLoop.Step();
        Scene.NoErrors();
    }

    [Fact]
    public void ExpiredMissionMessageLeavesTheScreen()
    {
        EngineLoop.Reset();
        var ui = Make<Image>("Feedback").gameObject;
        var text = Make<TextMeshProUGUI>("Text", ui);
        var feedback = ui.AddComponent<MissionFeedbackUI>();
        feedback.shiftMessageTimer = 1f;
        // One step runs Start before any message is added.
        EngineLoop.Step();
        feedback.AddMessage(new MissionFeedbackMessage(1, "first"));
        feedback.AddMessage(new MissionFeedbackMessage(2, "second"));
        // With a 1 s shift timer, 1.2 s is enough for the first message to expire and the second
        // to show.
        EngineLoop.Run(1.2f);
        Assert.Equal("second", text.text);
        Scene.NoErrors();
    }

    [Fact]
    public void LandingSquareHidesWhenTurnedOff()
    {
        EngineLoop.Reset();
        // The tag makes this the scene's main camera.
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        var go = new GameObject("Helper");
        // Kept inactive while the square is assigned, so the helper's Awake runs only once
        // activation happens, after the field is set.
        go.SetActive(false);
        var helper = go.AddComponent<LandingHelperWorld>();
        helper.landingSquare = (RectTransform)Make<Image>("Square", go).transform;
        go.SetActive(true);
        helper.initLandingHelper(cam.transform);
        Assert.False(helper.landingSquareImage.enabled);
        helper.SetSquareActive(true);
        helper.SetSquareActive(false);
        // On then off must leave the image disabled, the same as before it was ever turned on.
        Assert.False(helper.landingSquareImage.enabled);
        Scene.NoErrors();
    }

    [Fact]
    public void OtherCurrenciesLeaveTheFuelBar()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        TGTools.Billing.SetCurrencyAmount(TGInAppsCurrencyName.fuelCurrency, 5);
        var bar = Make<FuelBarController>("FuelBar");
        bar.MyImg = Make<Image>("Fill", bar.gameObject);
        bar.Timertext = Make<TextMeshProUGUI>("Timer", bar.gameObject);
        // The step runs the bar's Start, so it reads the fuel amount of 5 before the gold change.
        EngineLoop.Step();
        TGTools.Billing.AddCurrencyAmount(TGInAppsCurrencyName.gold, 100);
        // Adding gold must leave the fill at 0.5 and the timer text not FULL, so a change in
        // another currency does not update the bar as fuel.
        Assert.Equal(0.5f, bar.MyImg.fillAmount);
        Assert.NotEqual("FULL", bar.Timertext.text);
        Scene.NoErrors();
    }

    [Fact]
    public void ReviveAdDoesNotEarnTheEndScreenBonus()
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        var end = Make<HudEndMissionManager>("End");
        end.painelWatchVideo = new GameObject("Watch"); end.painelVideoWatched = new GameObject("Watched");
        end.painelMember = new GameObject("Member"); end.painelNotMember = new GameObject("NotMember");
        end.textTimePlayed = Make<TextMeshProUGUI>("T1", end.gameObject); end.textVideoWatched = Make<TextMeshProUGUI>("T2", end.gameObject);
        end.textPremiumClub = Make<TextMeshProUGUI>("T3", end.gameObject); end.textTotal = Make<TextMeshProUGUI>("T4", end.gameObject);
        // Runs first so the panels have their starting state before any ad.
        end.updateScreen();
        TGTools.Ads.ShowFullAd(TGInAppsCurrencyName.gold, 0);
        // A gold ad must leave the watched panel hidden; only the REWARDED ad shows it.
        Assert.False(end.painelVideoWatched.activeSelf);
        TGTools.Ads.ShowFullAd(TGInAppsCurrencyName.REWARDED, 0);
        Assert.True(end.painelVideoWatched.activeSelf);
        Scene.NoErrors();
    }

    [Fact]
    public void DiagonalGridStepInsideTheCityLoadsNothingOutside()
    {
        // Bounds of 1000 by 1000 split 10 by 10 give 100 m cells; moving from (50,50) to (150,150)
        // steps one cell diagonally and stays well inside, so no out-of-bounds request may be
        // raised.
        var grid = new CityInfo.BoundsGrid(new Bounds(Vector3.zero, new Vector3(1000, 10, 1000)), 10, 10);
        int requests = 0;
        grid.OnOutOfBoundsRequested += () => requests++;
        grid.UpdatePosition(new Vector3(50, 0, 50));
        grid.UpdatePosition(new Vector3(150, 0, 150));
        Assert.Equal(0, requests);
    }
}
