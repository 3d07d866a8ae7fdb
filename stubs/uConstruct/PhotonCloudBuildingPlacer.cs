// Stands in for PhotonCloudBuildingPlacer of the uConstruct building-system add-on (its Photon
// Cloud extension): places buildings for everyone in the room. A plain stand-in: while a
// building is chosen it keeps a local preview where the ray meets a collider, a click places
// the building there through PhotonNetwork.Instantiate.
using UnityEngine;

namespace uConstruct.Extensions.PCloudExtension
{
    public abstract class PhotonCloudBuildingPlacer : MonoBehaviour
    {
        /// <summary>
        /// How far the ray looks for a collider to put the preview on.
        /// </summary>
        private const float PlaceDistance = 10f;

        /// <summary>
        /// How far along the ray the preview floats when it meets no collider.
        /// </summary>
        private const float FreeDistance = 3f;

        /// <summary>
        /// The building prefabs, filled by the scene; each a resource prefab (found by its name)
        /// with a PhotonView, a PhotonCloudBuilding and a Collider. currentID indexes them.
        /// </summary>
        public GameObject[] buildings;

        /// <summary>
        /// The chosen building group; -1 means none.
        /// </summary>
        public int currentSlot = -1;

        /// <summary>
        /// The chosen building prefab in buildings; -1 means none.
        /// </summary>
        public int currentID = -1;

        /// <summary>
        /// The preview's building script while a preview is shown, else null.
        /// </summary>
        public BaseBuilding currentBuilding;

        private GameObject preview;
        private GameObject previewPrefab;

        public virtual Camera playerCamera { get; set; }

        /// <summary>
        /// The ray the preview follows, given by the placer on the player.
        /// </summary>
        public abstract Ray ray { get; }

        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
            GetInputs();

            GameObject prefab = ChosenPrefab();
            if (prefab == null)
            {
                if (preview != null)
                {
                    DestroyCurrentBuilding();
                }
                return;
            }

            if (preview != null && previewPrefab != prefab)
            {
                DestroyCurrentBuilding();
            }

            if (preview == null)
            {
                CreatePreview(prefab);
            }

            MovePreview();

            if (Input.GetMouseButtonDown(0))
            {
                PlaceBuilding();
            }
        }

        /// <summary>
        /// Extra controls of a demo scene; there are none here.
        /// </summary>
        public virtual void GetInputs()
        {
        }

        /// <summary>
        /// Creates the chosen building for everyone where the preview stands and drops the preview.
        /// </summary>
        public virtual void PlaceBuilding()
        {
            if (preview == null)
            {
                return;
            }

            PhotonNetwork.Instantiate(previewPrefab.name, preview.transform.position, preview.transform.rotation, 0);
            DestroyCurrentBuilding();
        }

        public virtual void DestroyBuilding(BaseBuilding _building, RaycastHit hit)
        {
        }

        /// <summary>
        /// Shows the controls on a demo scene's UI; there is none here.
        /// </summary>
        public virtual void ApplyControlsToDemoUI()
        {
        }

        /// <summary>
        /// Drops the preview.
        /// </summary>
        public void DestroyCurrentBuilding()
        {
            if (preview != null)
            {
                Destroy(preview);
            }
            preview = null;
            previewPrefab = null;
            currentBuilding = null;
        }

        private GameObject ChosenPrefab()
        {
            if (currentSlot == -1 || buildings == null || currentID < 0 || currentID >= buildings.Length)
            {
                return null;
            }
            return buildings[currentID];
        }

        private void CreatePreview(GameObject prefab)
        {
            preview = Instantiate(prefab);
            preview.name = prefab.name + " (preview)";
            previewPrefab = prefab;

            foreach (Collider previewCollider in preview.GetComponentsInChildren<Collider>(true))
            {
                previewCollider.enabled = false;
            }

            currentBuilding = preview.GetComponent<BaseBuilding>();
        }

        private void MovePreview()
        {
            Ray placeRay = ray;
            RaycastHit hit;
            Vector3 position;

            if (UnityEngine.Physics.Raycast(placeRay.origin, placeRay.direction, out hit, PlaceDistance))
            {
                position = hit.point;
            }
            else
            {
                position = placeRay.GetPoint(FreeDistance);
            }

            Vector3 facing = new Vector3(placeRay.direction.x, 0f, placeRay.direction.z);
            Quaternion rotation = facing.magnitude > 0.001f ? Quaternion.LookRotation(facing) : Quaternion.identity;

            preview.transform.position = position;
            preview.transform.rotation = rotation;
        }
    }
}
