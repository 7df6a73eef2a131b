// Stand-in for Photon PUN classic's Photon.MonoBehaviour: a MonoBehaviour that reaches the PhotonView on its
// GameObject through photonView.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => PhotonView.Get(this);
    }
}
