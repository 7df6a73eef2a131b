// Stand-in for Photon PUN classic's RoomInfo: what the lobby's room list tells of a room.
public class RoomInfo
{
    public string Name { get; protected set; }
    public virtual int PlayerCount { get; protected set; }
    public byte MaxPlayers { get; set; }
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;

    public override string ToString()
    {
        return "Room: '" + Name + "' " + (IsVisible ? "visible" : "hidden") + "," + (IsOpen ? "open" : "closed") + " " + MaxPlayers + " max, " + PlayerCount + " players.";
    }
}
