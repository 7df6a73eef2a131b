// Stand-in for Photon PUN classic's Room: a room of the in-process server, with its players and master client.
using System.Collections.Generic;

public class Room : RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int nextActorID = 1;

    public Room(string name, RoomOptions options)
    {
        Name = name;
        if (options != null)
        {
            MaxPlayers = options.MaxPlayers;
            IsVisible = options.IsVisible;
            IsOpen = options.IsOpen;
        }
    }

    public override int PlayerCount => players.Count;

    /// <summary>The actor number of the master client: the player of the room that joined first.</summary>
    public int MasterClientId => players.Count > 0 ? players[0].ID : -1;
}
