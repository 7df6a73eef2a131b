// Stand-in for Photon PUN classic's PhotonHandler (the hidden "PhotonMono" object kept across scene loads): each
// frame it delivers the in-process server's pending answers (state changes and callbacks) of PhotonNetwork.
using UnityEngine;

internal class PhotonHandler : UnityEngine.MonoBehaviour
{
    internal override void EngineFrame(float dt)
    {
        PhotonNetwork.DeliverPending();
    }
}
