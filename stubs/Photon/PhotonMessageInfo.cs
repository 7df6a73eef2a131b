// Stand-in for Photon PUN classic's PhotonMessageInfo: who sent a message (RPC, instantiation, serialization).
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;

    public PhotonMessageInfo(PhotonPlayer sender)
    {
        this.sender = sender;
    }

    public override string ToString()
    {
        return "[PhotonMessageInfo: Sender='" + sender + "']";
    }
}
