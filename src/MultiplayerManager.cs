/*
 * Ties a multiplayer session to Photon. It spawns the local aircraft over the network and hides
 * the room from matchmaking while it is full. It sends each newcomer this player's aircraft setup
 * by RPC and cleans up after players who leave. It returns to the menu scene when the connection
 * or room membership is lost. The LoadingMenu flag makes sure that menu load is requested only
 * once across all these paths, and Start disables the component outside multiplayer games.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public class MultiplayerManager : Photon.MonoBehaviour
{
    public static MultiplayerManager Instance;
    /// <summary>
    /// Set once a menu load has been requested, so later failure or leave callbacks in the same
    /// scene don't request it again; nothing here resets it.
    /// </summary>
    bool LoadingMenu;

    private void Start()
    {
        if (!MultiplayerPlayButton.IsMultiplayerGame)
            this.enabled = false;
    }

    /// <summary>
    /// Returns the networked aircraft, or null when not connected, in which case the menu scene
    /// load is triggered instead of spawning.
    /// </summary>
    public GameObject Initialize(string AirplaneResourceName)
    {
        if (!PhotonNetwork.connected)
        {
            if(!LoadingMenu)
            {
                TGTools.LoadScene("MenuScene");
                LoadingMenu = true;
            }
            return null;
        }

        // Spawned at a fixed point in interest group 0, owned by this client.
        return PhotonNetwork.Instantiate(AirplaneResourceName, new Vector3(0f, 0.5f, 0f), Quaternion.identity, 0);
    }

    public void CheckRoomCapacity()
    {
        if (PhotonNetwork.player.IsMasterClient) // MasterClient controls room capacity
        {
            // Both the join and leave handlers call this, so with MaxPlayers 4 the room hides when
            // the fourth player arrives and shows again when one leaves.
            if (PhotonNetwork.room.PlayerCount == PhotonNetwork.room.MaxPlayers)
                PhotonNetwork.room.IsVisible = false;
            else
                PhotonNetwork.room.IsVisible = true;
        }
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom(true);
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        Debug.Log("OnMasterClientSwitched: " + player);
    }

    public void OnLeftRoom()
    {
        Debug.Log("OnLeftRoom (local)");
        if(!LoadingMenu && MultiplayerPlayButton.IsMultiplayerGame)
        {
            TGTools.LoadScene("MenuScene");
            LoadingMenu = true;
        }
    }

    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");
    }

    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        Debug.Log("OnPhotonInstantiate " + info.sender);
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (MultiplayerPlayButton.IsMultiplayerGame)
        {
            CheckRoomCapacity();

            // Sent to the newcomer only, carrying this client's aircraft, livery, user name, title
            // and flag so the joiner can build this player's avatar.
            PlayerMutiplayerController.myPhotonView.RPC("ConfigNewPlayer", player, PlayerMutiplayerController.MyAircraftName, PlayerMutiplayerController.MyLiveryIndex, TGTools.Social.GetUserName(), PlayerMutiplayerController.MyAircraftTitle, PlayerMutiplayerController.MyFlagIndex);

            Debug.Log("OnPhotonPlayerConnected: " + player);
        }
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (MultiplayerPlayButton.IsMultiplayerGame)
        {
            CheckRoomCapacity();

            Debug.Log("Clean up after player " + player);
            // Removes the leaver's buffered RPCs and networked objects so later joiners don't
            // receive them.
            PhotonNetwork.RemoveRPCs(player);
            PhotonNetwork.DestroyPlayerObjects(player);

            Debug.Log("OnPlayerDisconneced: " + player);
        }
    }

    public void OnFailedToConnectToPhoton()
    {
        Debug.Log("OnFailedToConnectToPhoton");

        if (!LoadingMenu && MultiplayerPlayButton.IsMultiplayerGame)
        {
            TGTools.LoadScene("MenuScene");
            LoadingMenu = true;
        }
    }

    private void OnDestroy()
    {
        // Leaves only while still joined to a room when this object is destroyed.
        if (MultiplayerPlayButton.IsMultiplayerGame && PhotonNetwork.connectionStateDetailed == ClientState.Joined)
        {
            LeaveRoom();
            Debug.Log("Leavei room::: " + PhotonNetwork.connectionStateDetailed);
        }
    }
}
