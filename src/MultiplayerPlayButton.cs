/*
 * Starts a Photon multiplayer session from the menu. Clicked opens the subscription screen for
 * non-owners. Owners must also own the selected aircraft family, or a purchase starts and the
 * price text blinks. Then the game starts at once if the lobby is joined; otherwise OnJoinedLobby
 * starts it, unless a 20-second timeout fires first. StartGame stores the spawn point and game
 * mode, and Connect joins the fullest open room for the chosen city or creates one. OnJoinedRoom
 * loads the game scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MultiplayerPlayButton : MonoBehaviour {
    public static readonly string SceneNameMenu = "MenuScene";
    public static readonly string SceneNameGame = "GameScene";

    private static string playerNamePrefKey = "PlayerName";

    private bool IsMultiplayerOwned;
    public static bool IsMultiplayerGame;
    public TextMeshProUGUI BuyAirplanePriceText, BuyAirplaneDescriptionText;
    /// <summary>
    /// OldColor is the resting color of the price and description text, restored between red
    /// blinks.
    /// </summary>
    Color OldColor = new Color(243f / 255f, 197f / 255f, 119 / 255f), ActivatedColor = new Color(1f, 178f / 255f, 69f / 255f);
    bool Blinkstate = false;
    ClickSpawn clickSpawn;
    bool IsBlinking;
    bool CancelTimeout;
    /// <summary>
    /// Static, so every instance shares the lobby flag while the app runs; OnJoinedLobby sets it
    /// and OnDisconnectedFromPhoton clears it.
    /// </summary>
    static bool OnLobbyJoined;
    bool StartGameAfterConnect;
    public TextMeshProUGUI progressText;
    public GameObject controlPanel;
    /// <summary>
    /// Cached waits for the timeout coroutine: 20 seconds before giving up, then 3 seconds showing
    /// the message.
    /// </summary>
    WaitForSeconds TimeOutTime = new WaitForSeconds(20f);
    WaitForSeconds DelayWait = new WaitForSeconds(3f);

    /// <summary>
    /// 255 is the largest value a byte holds.
    /// </summary>
    public byte MaxPlayersPerRoom = 255;
    string _gameVersion = "1";
    public string selectedCityName = string.Empty;
    string intendedRoom;
    /// <summary>
    /// Rooms a join failed for; GetIntendedRoom skips them, and OnPhotonJoinRoomFailed adds to the
    /// list.
    /// </summary>
    readonly List<string> failedRooms = new List<string>();

    /// <summary>
    /// Each call flips both texts between red and OldColor.
    /// </summary>
    void BlinkButton() {
        Blinkstate = !Blinkstate;

        if (!Blinkstate) {
            BuyAirplanePriceText.color = OldColor;
            BuyAirplaneDescriptionText.color = OldColor;
        } else {
            BuyAirplanePriceText.color = Color.red;
            BuyAirplaneDescriptionText.color = Color.red;
        }
    }

    /// <summary>
    /// Starts buying the last selected aircraft family (default "cezna172") and toggles the color
    /// ten times at 0.15 s. An even count ends on OldColor; clearing IsBlinking lets a later click
    /// blink again.
    /// </summary>
    IEnumerator BlinkButtonIEnumerator() {
        TGTools.Billing.StartItemPurchase(PlayerPrefs.GetString("MENU_FREE_FLIGHT_LAST_FAMILY_SELECTED", "cezna172"));
        for (int i = 0; i < 10; i++) {
            yield return new WaitForSeconds(0.15f);
            BlinkButton();
        }
        IsBlinking = false;
    }

    public void UpdateState() {
        IsMultiplayerOwned = true;
    }

    void OnEnable() {
        if (TGTools.Billing.IsPremiumClub()) {
            UpdateState();
        }

        // Connects only from the fresh PeerCreated state, so an existing connection is left as is.
        if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated) {
            PhotonNetwork.ConnectUsingSettings(_gameVersion);
        }
    }

    void Start() {
        TGTools.Billing.onPurchasedInApp += OnItemPurchased;
        IsMultiplayerGame = false;
    }

    void OnItemPurchased(string bundle) {
        if (bundle.StartsWith("premiumclub")) {
            UpdateState();
        }
    }

    void OnDestroy() {
        if (TGTools.Billing != null) {
            TGTools.Billing.onPurchasedInApp -= OnItemPurchased;
        }
    }


    public void Clicked() {
        if (IsMultiplayerOwned) {
            if (PhotonNetwork.connectionStateDetailed == ClientState.PeerCreated) {
                PhotonNetwork.ConnectUsingSettings(_gameVersion);
            } else if (PhotonNetwork.connectionStateDetailed == ClientState.Joined) {
                OnJoinedRoom();
            }

            if (TGTools.Billing.IsPurchased(PlayerPrefs.GetString("MENU_FREE_FLIGHT_LAST_FAMILY_SELECTED", "cezna172"))) {
                LoadMultiplayerPreferences();
            } else if (!IsBlinking) {
                IsBlinking = true;
                StartCoroutine(BlinkButtonIEnumerator());
            }
        } else {
            TGTools.Subscription.ShowSubscriptionCanvas();
        }
    }

    public void SetPlayerName(string value) {
        // #Important
        if (string.IsNullOrEmpty(value)) {
            // An empty name becomes "Player" plus a random number from 0 to 999.
            value = "Player" + UnityEngine.Random.Range(0, 1000);
        }
        PhotonNetwork.playerName = value + " "; // force a trailing space to string in case value will be empty, eg nickname = "" or nickname = " " will result in PhotonPlayer.NickName = ""
        PlayerPrefs.SetString(playerNamePrefKey, value);
        Debug.Log("Player's name updated.");
    }

    IEnumerator CheckConnetionTimeOut() {
        // After 20 seconds, unless StartGame has set CancelTimeout, StartGameAfterConnect is
        // cleared so a late lobby join won't start the game.
        yield return TimeOutTime;
        if (!CancelTimeout) {
            StartGameAfterConnect = false;
            progressText.text = "Connection Timeout, Please check your Connection and try again";
            controlPanel.SetActive(true);
            yield return DelayWait;
            controlPanel.SetActive(false);
            progressText.text = string.Empty;
        }
    }

    private void LoadMultiplayerPreferences() {
        // Not in the lobby yet, so the start is deferred to OnJoinedLobby through
        // StartGameAfterConnect.
        if (!OnLobbyJoined) {
            progressText.text = "Trying to Connect...";
            controlPanel.SetActive(true);
            StartGameAfterConnect = true;
            StartCoroutine(CheckConnetionTimeOut());

        } else {
            StartGame();
        }
    }

    void StartGame() {
        // Stops the pending timeout coroutine from showing its failure message.
        CancelTimeout = true;
        IsMultiplayerGame = true;

        SetPlayerName(TGTools.Social.GetUserName());
        if (clickSpawn == null) {
            clickSpawn = FindObjectOfType<ClickSpawn>();
        }

        // Needs a ClickSpawn in the scene with a selected button; its airport index becomes the
        // desired spawn point.
        PlayerPrefs.SetInt("DESIRED_SPAWNPOINT", clickSpawn.selectedButtom.IndexAtAirportInfo);
        PlayerPrefs.SetString("GAME_MODE", "MULTIPLAYER");
        PlayerPrefs.Save();

        Connect();
    }

    public void Connect() {
        controlPanel.SetActive(true);
        progressText.text = "Searching for a room...";
        selectedCityName = PlayerPrefs.GetString("FREEFLIGHT_CITY", "lasvegas");
        RoomOptions roomOptions = new RoomOptions() { MaxPlayers = MaxPlayersPerRoom };

        intendedRoom = GetIntendedRoom();
        // An empty name means no suitable room, so a new one is created.
        if (intendedRoom != string.Empty) {
            if (!PhotonNetwork.JoinRoom(intendedRoom)) {
                Debug.Log("Failed To Join Room");
            }

        } else {
            // The city prefix lets GetIntendedRoom match this room later; the current time and a
            // random number keep names apart.
            if (!PhotonNetwork.CreateRoom(selectedCityName + DateTime.Now.ToBinary() + UnityEngine.Random.Range(0, 1000), roomOptions, null)) {
                Debug.Log("Failed To Create Room");
            }
        }
    }

    /// <summary>
    /// Returns the fullest non-full room whose name starts with the selected city, leaving out the
    /// rooms a join failed for, or an empty string when none exists; on ties the earliest listed
    /// room wins.
    /// </summary>
    private string GetIntendedRoom() {
        string room = string.Empty;
        bool roomFound = false;
        RoomInfo[] availableRooms = PhotonNetwork.GetRoomList();
        RoomInfo roomSelected = null;
        for (int i = 0; i < availableRooms.Length; i++) {
            // Example: open rooms for the city with 2, 7 and 7 players pick the first 7-player
            // room.
            if (!roomFound) {
                if (availableRooms[i].PlayerCount < availableRooms[i].MaxPlayers && availableRooms[i].Name.StartsWith(selectedCityName) && !failedRooms.Contains(availableRooms[i].Name)) {
                    roomSelected = availableRooms[i];
                    roomFound = true;
                }
            } else {
                if (availableRooms[i].PlayerCount < availableRooms[i].MaxPlayers && availableRooms[i].PlayerCount > roomSelected.PlayerCount && availableRooms[i].Name.StartsWith(selectedCityName) && !failedRooms.Contains(availableRooms[i].Name)) {
                    roomSelected = availableRooms[i];
                }
            }
        }

        if (roomSelected != null) {
            room = roomSelected.Name;
            Debug.Log("Room " + roomSelected.Name + " is the most suitable.");
        }

        Debug.Log("Room Name " + room);

        return room;
    }

    #region PUN_Callbacks

    /// <summary>
    /// Reached after OnConnectedToMaster joins the lobby; starts the game only if a click was
    /// waiting for the connection.
    /// </summary>
    public void OnJoinedLobby() {
        OnLobbyJoined = true;
        if (StartGameAfterConnect) {
            progressText.text = "Starting Game...";
            controlPanel.SetActive(true);
            Debug.Log("OnJoinedLobby, Starting Game");
            StartGame();
        }
    }

    public void OnJoinedRoom() {
        Debug.Log("OnJoinedRoom");

        PhotonNetwork.LoadLevelAsync(SceneNameGame);
    }

    public void OnPhotonCreateRoomFailed() {
        Debug.Log("OnPhotonCreateRoomFailed got called. This can happen if the room exists (even if not visible). Try another room name.");
    }

    public void OnPhotonJoinRoomFailed(object[] cause) {
        // A failed join retries by searching again without that room (the room list may still show
        // it open), which creates a new room when nothing suitable remains.
        failedRooms.Add(intendedRoom);
        Connect();
        Debug.Log("OnPhotonJoinRoomFailed got called. This can happen if the room is not existing or full or closed.");
    }

    public void OnPhotonRandomJoinFailed() {
        Debug.Log("OnPhotonRandomJoinFailed got called. Happens if no room is available (or all full or invisible or closed). JoinrRandom filter-options can limit available rooms.");
    }

    public void OnCreatedRoom() {
        Debug.Log("OnCreatedRoom");
    }

    public void OnDisconnectedFromPhoton() {
        // Clearing the flag makes the next click wait for the lobby again.
        OnLobbyJoined = false;
        Debug.Log("Disconnected from Photon.");
    }

    public void OnFailedToConnectToPhoton(object parameters) {
        // Only owners see the on-screen message; for others the failure is just logged.
        if (IsMultiplayerOwned) {
            controlPanel.SetActive(true);
            progressText.text = "Can't connect to the server. Check your network connection status.";
            StartCoroutine(DelayDisablePanel());
        }
        Debug.Log("OnFailedToConnectToPhoton. StatusCode: " + parameters + " ServerAddress: " + PhotonNetwork.ServerAddress);
    }

    IEnumerator DelayDisablePanel() {
        yield return new WaitForSeconds(3);
        progressText.text = string.Empty;
        controlPanel.SetActive(false);
    }

    public void OnConnectedToMaster() {
        Debug.Log("As OnConnectedToMaster() got called, the PhotonServerSetting.AutoJoinLobby must be off. Joining lobby by calling PhotonNetwork.JoinLobby().");
        // Joining the lobby leads to OnJoinedLobby, which may start a pending game.
        PhotonNetwork.JoinLobby();

    }

    #endregion
}
