// Stand-in for Photon Unity Networking (the game's network service, not rebuilt): a view that tells whether this client owns the object.
public class PhotonView : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// A settable field here; in PUN, isMine is computed from ownership.
    /// </summary>
    public bool isMine;
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
