// Stands in for PhotonCloudEntitiesManager of the uConstruct building-system add-on (its Photon
// Cloud extension): the keeper of the room's buildings. A plain stand-in: the networked buildings
// keep themselves, so a joined room asks nothing of it.
using UnityEngine;

namespace uConstruct.Extensions.PCloudExtension
{
    public class PhotonCloudEntitiesManager : MonoBehaviour
    {
        public static PhotonCloudEntitiesManager instance;

        void Awake()
        {
            instance = this;
        }

        public void OnJoinedRoom()
        {
        }
    }
}
