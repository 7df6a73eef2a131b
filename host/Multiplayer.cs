using TMPro;
using UnityEngine;

/// <summary>
/// Multiplayer's parts: the prefabs the game loads by name ("MultiplayerPlayerPrefab", the networked player that
/// MultiplayerManager spawns through PhotonNetwork.Instantiate, its PhotonView observing PlayerMutiplayerController;
/// "HUDUserName", the name tag with its flag that a remote player's controller puts on GAME_UI) and the menu's
/// multiplayer parts. GameScene builds the scene's MultiplayerManager.
/// </summary>
public static class MultiplayerParts
{
    public static void Register()
    {
        EngineLoop.RegisterPrefab("MultiplayerPlayerPrefab", () =>
        {
            var go = new GameObject("MultiplayerPlayerPrefab");
            go.AddComponent<PhotonView>();
            go.AddComponent<PlayerMutiplayerController>();
            return go;
        });
        EngineLoop.RegisterPrefab("HUDUserName", () =>
        {
            var go = Ui.Node(null, "HUDUserName");
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 40);
            go.AddComponent<TextMeshProUGUI>();
            Ui.Image(go, "Flag");
            return go;
        });
    }

    /// <summary>
    /// The menu's multiplayer parts. MultiplayerPlayButton is on the canvas, active whenever the menu shows: its OnEnable
    /// connects as the menu shows and its Start clears IsMultiplayerGame on each menu load; it blinks the Fly button's
    /// price when the chosen aircraft is not owned, and its "Connecting" panel shows the progress. The top bar's
    /// Multiplayer screen (returned, inactive) holds its Play button and the premium club's Buy button.
    /// </summary>
    public static GameObject Menu(GameObject canvas, GameObject screens, MenuFlyButton fly)
    {
        var mp = Ui.Add<MultiplayerPlayButton>(canvas, "Multiplayer");
        mp.BuyAirplanePriceText = fly.inAppPrice;
        mp.BuyAirplaneDescriptionText = fly.inAppDescription;
        mp.controlPanel = Ui.Node(mp.gameObject, "Connecting", false);
        mp.progressText = Ui.Tmp(mp.controlPanel, "Progress");

        var screen = Ui.Node(screens, "Multiplayer", false);
        Ui.Button(screen, "Play", mp.Clicked, "PLAY ONLINE");
        var buy = Ui.Button(screen, "Buy Multiplayer", null, "PREMIUM CLUB: PLAY ONLINE");
        buy.onClick.AddPersistentListener(buy.gameObject.AddComponent<MultiplayerBuyButton>().BuyMultiplayer);
        return screen;
    }
}
