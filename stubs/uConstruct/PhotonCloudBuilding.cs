// Stands in for PhotonCloudBuilding of the uConstruct building-system add-on (its Photon Cloud
// extension): a building with health shared by the room. A plain stand-in.
using UnityEngine;

namespace uConstruct.Extensions.PCloudExtension
{
    /// <summary>
    /// A placed building; needs a PhotonView on its object.
    /// </summary>
    public class PhotonCloudBuilding : BaseBuilding
    {
        public float health = 100f;

        /// <summary>
        /// Sets the health for everyone; at 0 or below the building is removed.
        /// </summary>
        public void AssingNetworkedHealth(float newHealth)
        {
            GetComponent<PhotonView>().RPC("ReceiveNetworkedHealth", PhotonTargets.AllBuffered, newHealth);
        }

        [PunRPC]
        private void ReceiveNetworkedHealth(float newHealth)
        {
            health = newHealth;
            if (health <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
