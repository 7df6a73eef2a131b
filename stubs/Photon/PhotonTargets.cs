// Stand-in for Photon PUN classic's PhotonTargets: who an RPC is sent to.
public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}
