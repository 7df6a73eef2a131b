// Stand-in for Photon PUN classic's PhotonPlayer: a player's name, actor number (ID), and whether it
// is this client and the room's master client. Only the local player exists in the in-process stand-in.
public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public readonly bool IsLocal;

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        IsLocal = isLocal;
        ID = actorID;
        NickName = name;
    }

    public string name { get => NickName; set => NickName = value; }

    public bool IsMasterClient => PhotonNetwork.room != null && PhotonNetwork.room.MasterClientId == ID;

    public override string ToString()
    {
        return "#" + ID.ToString("00") + " '" + NickName + "'";
    }
}
