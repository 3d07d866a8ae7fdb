// Stands in for PhotonCloudEntitiesManager of the uConstruct building-system add-on (its Photon
// Cloud extension): the keeper of the room's buildings, kept across scene loads. A plain
// stand-in: it records the room joined.
using UnityEngine;

namespace uConstruct.Extensions.PCloudExtension
{
    public class PhotonCloudEntitiesManager : MonoBehaviour
    {
        public static PhotonCloudEntitiesManager instance;

        /// <summary>
        /// The room last joined; null before.
        /// </summary>
        public string roomName;

        public virtual void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public virtual void OnJoinedRoom()
        {
            roomName = PhotonNetwork.room != null ? PhotonNetwork.room.name : null;
        }
    }
}
