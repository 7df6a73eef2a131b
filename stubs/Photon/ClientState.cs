// Stand-in for Photon PUN classic's ClientState: the states the in-process PhotonNetwork moves through.
public enum ClientState
{
    PeerCreated,
    ConnectingToMasterserver,
    ConnectedToMaster,
    JoinedLobby,
    Joining,
    Joined,
    Leaving
}
