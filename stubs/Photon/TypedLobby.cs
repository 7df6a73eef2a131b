// Stand-in for Photon PUN classic's TypedLobby: the lobby a room is listed in (null means the default lobby).
public class TypedLobby
{
    public string Name;
}
