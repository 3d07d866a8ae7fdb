// Stands in for Photon.MonoBehaviour and Photon.PunBehaviour of the Photon PUN classic
// networking API: script bases with the photonView shortcut and the network callbacks.
// A plain stand-in: PhotonNetwork calls the callbacks on the frame after the event.

namespace Photon
{
    /// <summary>
    /// A script with a shortcut to the PhotonView on its object.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }

    /// <summary>
    /// A script that hears the network callbacks; each does nothing until overridden.
    /// </summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnReceivedRoomListUpdate()
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
        }

        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
        }

        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
        }

        public virtual void OnLeftRoom()
        {
        }

        public virtual void OnDisconnectedFromPhoton()
        {
        }
    }
}
