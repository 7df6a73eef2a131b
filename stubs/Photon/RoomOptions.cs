// Stand-in for Photon PUN classic's RoomOptions: the settings a room is created with.
public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
}
