/*
 * Adapts the uConstruct Photon building placer to the player. The camera and the aiming ray follow
 * the PlayerController's view mode, and empty overrides replace the base Start, input reading and
 * demo UI handling.
 */
using uConstruct.Extensions.PCloudExtension;
using UnityEngine;

public class PlayerBuilding : PhotonCloudBuildingPlacer
{
    public bool IsBuilding
    {
        get { return currentBuilding != null; }
    }

    public override Camera playerCamera
    {
        get
        {
            // The FPS camera is used only for the local player in FPS mode; every other case uses
            // the TPS camera.
            if (playerController.viewMode == PlayerController.ViewMode.FPS && playerController.IsMine)
                return playerController.fpsCameraTransform.GetComponent<Camera>();
            else
                return playerController.tpsCameraTransform.GetComponent<Camera>();
        }

        set { base.playerCamera = value; }
    }

    public override Ray ray
    {
        get
        {
            Transform cameraTransform = playerController.viewMode == PlayerController.ViewMode.FPS && playerController.IsMine ? playerController.fpsCameraTransform : playerController.tpsCameraTransform;

            Vector3 dir = cameraTransform.forward;
            // The ray starts at the player's position raised by the camera height offset, not at
            // the camera, and points along the chosen camera's forward.
            Vector3 pos = playerController.myTransform.position + Vector3.up * playerController.cameraController.heightOffset;

            return new Ray(pos, dir);
        }
    }

    private PlayerController playerController;

    public override void Awake()
    {
        playerController = GetComponent<PlayerController>();
        base.Awake();
    }

    public override void Start()
    {
    }

    public override void GetInputs()
    {
    }

    public override void Update()
    {
        base.Update();
    }

    public override void PlaceBuilding()
    {
        // After placement, the equipped item in the Equip slot gets Destroy called, and both
        // currentSlot and currentID are reset to -1.
        base.PlaceBuilding();

        // Return to normal mode if building placed
        Inventory.Instance.GetEquipmentSlot((int)ItemType.Equip).ItemData.Destroy();
        currentSlot = -1;
        currentID = -1;
    }

    public override void DestroyBuilding(uConstruct.BaseBuilding _building, RaycastHit hit)
    {
        base.DestroyBuilding(_building, hit);

        print("Destroying Building!");
    }

    public override void ApplyControlsToDemoUI()
    {
    }
}
