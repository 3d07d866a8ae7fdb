/*
 * Drives one networked player avatar. On the owning client it reads input each frame, moves the
 * rigidbody, and handles hunger, health, pickups, looting, punches, melee, firing and reloading.
 * On other clients it eases the avatar toward the position, velocity, look target and inputs
 * received through OnPhotonSerializeView. Changes other players must see (equipping, aim toggles,
 * shots, damage, death) go out as Photon RPCs, which every copy runs to update its own flags and
 * its first- and third-person animators. Start must run first, because Update, FixedUpdate and
 * LateUpdate depend on the child transforms, components and animator hashes it caches.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RootMotion.FinalIK;
using ControlFreak2;
using CodeStage.AntiCheat.ObscuredTypes;
using uConstruct.Core.Physics;

public class PlayerController : Photon.MonoBehaviour, IUTCPhysicsIgnored
{
    /// <summary>
    /// Picks which camera and which rig (first-person arms or third-person body) ActivateCamera
    /// turns on; Start sets remote copies to TPS.
    /// </summary>
    public enum ViewMode
    {
        FPS,
        TPS
    }

    public static int skinColorIndex;
    /// <summary>
    /// Target of aimWeight in LateUpdate, in seconds: aimWeight grows by Time.deltaTime, so aim IK
    /// engages after 0.25 s of continuous aiming.
    /// </summary>
    public const float AIMTRANSITIONTIME = 0.25f;

    /// <summary>
    /// Assigned in Start only on the owning client; remote copies read it in Update to turn their
    /// name label toward the local camera controller.
    /// </summary>
    public static PlayerController Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Sent through the buffered SetPlayerName RPC when the local avatar starts, so players who
    /// join later also receive it.
    /// </summary>
    public static string PlayerName
    {
        get;
        set;
    }

    public Text playerText;

    public ViewMode viewMode;

    public LayerMask interactiveLayerMask;

    public GameObject deadBody;

    public Weapon[] weapons;

    public FootStep[] footSteps;

    public SkinnedMeshRenderer bodySkinRenderer;

    public SkinnedMeshRenderer armSkinRenderer;

    public Material[] bodySkinMaterials;
    public Material[] armSkinMaterials;

    public GameObject bloodEffect;

    public AudioClip punchSFX;

    public AudioClip gotHitSFX;

    public AudioClip dieSFX;

    private NetworkMaster networkMaster;
    private GUIMaster guiMaster;

    internal CameraController cameraController;
    private PlayerBuilding playerBuilding;
    private WeaponSwayScript weaponSway;
    internal Inventory inventory;

    internal GameObject fpsCameraHolder;
    internal GameObject tpsCameraHolder;

    private GameObject fpsControllerChild;
    private GameObject tpsControllerChild;

    private Transform cameraControllerTransform;
    internal Transform fpsCameraTransform;
    internal Transform tpsCameraTransform;
    private Transform tpsController;
    public Transform equipment;
    internal Transform myTransform;

    private Rigidbody myRigidbody;

    private Animator fpsAnimator;
    private Animator tpsAnimator;

    private AimIK aimIK;
    private LookAtIK lookAtIK;

    public AudioSource myAudioSource;

    private FootStep currentFootStep;

    private Image crosshair;

    /// <summary>
    /// On the owner this is set each LateUpdate to a point 20 units ahead of the camera controller
    /// and streamed out; on remote copies it is eased toward lastLookAtTargetPosition.
    /// </summary>
    private Vector3 lookAtTargetPosition;
    private Vector3 lastLookAtTargetPosition;

    /// <summary>
    /// Latest values read from the stream; SyncPlayerMovement closes 10% of the remaining gap to
    /// them on each physics step.
    /// </summary>
    private Vector3 lastPlayerPosition;
    private Vector3 lastPlayerVelocity;

    /// <summary>
    /// Hit point of the current shot, or Vector3.zero when the ray hit nothing; HandleImpact spawns
    /// the bullet object here.
    /// </summary>
    private Vector3 bulletPosition;

    /// <summary>
    /// Counts shots fired while the button is held and resets to 0 when it is released.
    /// </summary>
    private int sprayBulletsCount;

    //hashes
    private int horizontalHash;
    private int verticalHash;
    private int isRunningHash;
    private int isAimingHash;
    private int isAttackingHash;
    private int isReloadingHash;
    private int gotHitHash;
    private int dieHash;
    private int equippedWeaponIndexHash;
    private int gestureIndexHash;
    private int gestureHash;

    /// <summary>
    /// Launch speeds derived from minJumpHeight and maxJumpHeight in CalculateJumpVelocity;
    /// together they set the short-tap and full-hold jump heights.
    /// </summary>
    private float minJumpVelocity;
    private float maxJumpVelocity;

    /// <summary>
    /// Only yaw is received; SyncPlayerMovement keeps the current pitch and roll of the
    /// third-person controller.
    /// </summary>
    private float lastPlayerRotationY;

    /// <summary>
    /// On the owner these come from input axes; on remote copies they are overwritten from the
    /// stream so animations follow the owner.
    /// </summary>
    private float horizontal;
    private float vertical;

    /// <summary>
    /// Animator layer weights for layers 1, 2 and 3, each kept in 0..1 by MoveTowards in
    /// LateUpdate.
    /// </summary>
    private float fistWeight;
    private float meleeWeight;
    private float gunWeight;

    /// <summary>
    /// Elapsed aiming time in seconds capped at AIMTRANSITIONTIME, not a 0..1 blend; it resets to 0
    /// on any frame without aiming.
    /// </summary>
    private float aimWeight;
    /// <summary>
    /// Both hold Time.time values; an action is allowed once Time.time passes them.
    /// </summary>
    private float nextFireTime;
    private float nextAttackTime;

    /// <summary>
    /// -1 means no weapon (fists). EquippedWeapon indexes the array with this value, so callers
    /// check IsHoldingWeapon first.
    /// </summary>
    private int equippedWeaponIndex = -1;
    private int gestureIndex = -1;

    private bool isGrounded;

    internal bool isRisingFist;
    internal bool isMeleeReady;
    internal bool isAiming;
    internal bool isReadyToAim;
    internal bool isScoping;
    internal bool isRunning;
    private bool isJumping;
    /// <summary>
    /// Prevents Update from starting a second hunger-damage coroutine while one is still looping.
    /// </summary>
    private bool isAlreadyApplyingDamageOverTime;

    /// <summary>
    /// Contacts whose normal lies less than this many degrees from straight up count as ground in
    /// OnCollisionStay.
    /// </summary>
    [Range(0, 90f)]
    public float maxSlope = 45f;

    public float walkSpeed = 1.5f;
    public float runSpeed = 3.5f;
    public float strafeSpeed = 1f;
    public float turnSpeed = 4f;
    public float aimSpeed = 5f;
    public float scopeSpeed = 5f;

    /// <summary>
    /// Heights in world units. Pressing jump launches at the speed that reaches maxJumpHeight;
    /// releasing early cuts the speed to the one that reaches minJumpHeight.
    /// </summary>
    public float minJumpHeight = 1f;
    public float maxJumpHeight = 4f;
    public float timeToJumpApex = .4f;

    public float pickUpDistance = 2f;

    public float punchHitDistance = 2f;
    /// <summary>
    /// Cooldown in seconds between punches; weapons use their own attackTime.
    /// </summary>
    public float punshAttackTime = 2f;
    /// <summary>
    /// Seconds HandleImpact waits before applying an unarmed hit.
    /// </summary>
    public float punchHitDelay = 2f;
    public float dropDistance = 2f;

    public int punchHitDamage = 10;

    /// <summary>
    /// Kept in 0..100 by ModifyHealth; reaching 0 triggers Die on all clients.
    /// </summary>
    public float health = 100f;

    /// <summary>
    /// Falls by hungerSpeed per second, so the defaults empty it in 100 / 5 = 20 s. At 0 it deals
    /// hungerDamage every hungerDamageTime seconds.
    /// </summary>
    public float hunger = 100f;
    public float hungerSpeed = 5f;
    public int hungerDamage = 2;
    public float hungerDamageTime = 2f;

    public float damageDuration = .1f;

    /// <summary>
    /// Throws IndexOutOfRangeException when equippedWeaponIndex is -1.
    /// </summary>
    public Weapon EquippedWeapon
    {
        get { return weapons[equippedWeaponIndex]; }
    }

    public bool IsHoldingWeapon
    {
        get { return equippedWeaponIndex != -1; }
    }

    public bool IsMoving
    {
        get;
        private set;
    }

	/// <summary>
	/// Member of IUTCPhysicsIgnored; it returns false for every player.
	/// </summary>
	public bool ignore { get { return false; } }

    public bool IsGrounded
    {
        get { return isGrounded; }
    }

    public bool IsRunning
    {
        get { return isRunning; }
    }

    /// <summary>
    /// True only with a ranged weapon flagged isAiming plus either the ready-to-aim or the scope
    /// toggle. EquipWeapon clears isAiming for melee weapons, so melee never counts as aiming.
    /// </summary>
    public bool IsAiming
    {
        get { return IsHoldingWeapon && isAiming && (isReadyToAim || isScoping); }
    }

    public bool IsMine
    {
        get { return photonView.isMine; }
    }

    void Start()
    {
        myTransform = transform;

        // Children are located by name; if one is renamed, FindChild returns null and the
        // following GetComponent call throws.
        cameraControllerTransform = myTransform.FindChild("CameraController");
        cameraController = cameraControllerTransform.GetComponent<CameraController>();
        playerBuilding = GetComponent<PlayerBuilding>();

        tpsController = myTransform.FindChild("TPSController");
        tpsControllerChild = tpsController.FindChild("TPSControllerChild").gameObject;

        fpsCameraHolder = cameraControllerTransform.FindChild("FPSCameraHolder").gameObject;
        tpsCameraHolder = cameraControllerTransform.FindChild("TPSCameraHolder").gameObject;

        var fpsController = fpsCameraHolder.transform.FindChild("FPSController");
        weaponSway = fpsController.GetComponent<WeaponSwayScript>();
        fpsControllerChild = fpsController.FindChild("FpsArmsArmature").gameObject;

        networkMaster = GameObject.Find("NetworkMaster").GetComponent<NetworkMaster>();
        guiMaster = GameObject.Find("GUIMaster").GetComponent<GUIMaster>();

        aimIK = tpsController.GetComponent<AimIK>();
        lookAtIK = tpsController.GetComponent<LookAtIK>();

        myRigidbody = GetComponent<Rigidbody>();
        myAudioSource = myTransform.FindChild("PlayerSounds").GetComponent<AudioSource>();
        fpsAnimator = fpsController.GetComponent<Animator>();
        tpsAnimator = tpsController.GetComponent<Animator>();

        // Parameter hashes are computed once, so per-frame animator calls skip string lookups.
        horizontalHash = Animator.StringToHash("Horizontal");
        verticalHash = Animator.StringToHash("Vertical");
        isRunningHash = Animator.StringToHash("IsRunning");
        isAimingHash = Animator.StringToHash("IsAiming");
        isAttackingHash = Animator.StringToHash("IsAttacking");
        isReloadingHash = Animator.StringToHash("IsReloading");
        gotHitHash = Animator.StringToHash("GotHit");
        dieHash = Animator.StringToHash("IsDead");
        equippedWeaponIndexHash = Animator.StringToHash("EquippedWeaponIndex");
        gestureIndexHash = Animator.StringToHash("GestureIndex");
        gestureHash = Animator.StringToHash("Gesture");

        crosshair = GameObject.Find("Crosshair").GetComponent<Image>();

        // Both IK components are disabled so they do not update on their own; LateUpdate sets
        // their targets and calls solver.Update directly, after animation has run.
        aimIK.Disable();
        lookAtIK.Disable();

        // Must run before the fpsCamera and tpsCamera references below are read.
        cameraController.Initialize();

        fpsCameraTransform = cameraController.fpsCamera.transform;
        tpsCameraTransform = cameraController.tpsCamera.transform;

        if (IsMine)
        {
            Instance = this;

            ActivateCamera();

            fpsAnimator.SetLayerWeight(4, 1);

            inventory = GameObject.Find("InventoryCanvas").GetComponent<Inventory>();

            // With no saved inventory the player starts with the hammer item; otherwise the saved
            // items are loaded.
            if (!ObscuredPrefs.HasKey("InventoryItems"))
            {
                inventory.AddItem(ItemDatabase.Instance.GetItemByID(inventory.hammerID));
            }
            else
                Inventory.Instance.LoadLocalInventoryItems();
            AmmoHandler.LoadAll();

            // Restores the saved health, or 100 when none is stored; hunger is restored the same
            // way below.
            if (ObscuredPrefs.HasKey("Health"))
            {
                health = ObscuredPrefs.GetFloat("Health");
            }
            else
            {
                health = 100;
            }

            guiMaster.UpdateHealth(health);

            if (ObscuredPrefs.HasKey("Hunger"))
            {
                hunger = ObscuredPrefs.GetFloat("Hunger");
            }
            else
            {
                hunger = 100;
            }

            if (playerText != null)
            {
                // AllBuffered replays the name for players who join later; the label then stays
                // hidden until another player's trigger overlaps it.
                photonView.RPC("SetPlayerName", PhotonTargets.AllBuffered, PlayerName);
                ShowPlayerName(false);
            }

            guiMaster.UpdateHunger(hunger);

            if (Loading.Instance != null)
            {
                // The loading screen is removed once the local avatar has finished setting up.
                Destroy(Loading.Instance.gameObject);
            }

        }
        else
        {
            // Remote copies drop the audio listener, the building component and the camera rig,
            // and are viewed from third person.
            Destroy(GetComponent<AudioListener>());
            Destroy(GetComponent<PlayerBuilding>());
            Destroy(cameraController.gameObject);

            viewMode = ViewMode.TPS;
        }

        tpsAnimator.SetLayerWeight(4, 1);

        // Reads Physics.gravity once, so later gravity changes do not alter jump speeds.
        CalculateJumpVelocity();
    }

    void Update()
    {

        //disable friction
        myRigidbody.velocity = new Vector3(0, myRigidbody.velocity.y, 0);

        if (IsMine)
        {
            // Hunger still falls, and the H key still applies 20 damage, while paused, because the
            // pause check comes after them.
            hunger -= hungerSpeed * Time.deltaTime;

            guiMaster.UpdateHunger(hunger);

            if (hunger <= 0)
            {
                hunger = 0;
                guiMaster.UpdateHunger(hunger);

                // One coroutine deals the damage; it clears the flag once hunger rises above 0,
                // allowing a new one later.
                if (!isAlreadyApplyingDamageOverTime)
                {
                    StartCoroutine(ApplyDamageOverTime(hungerDamage));
                }

            }

            if (CF2Input.GetKeyDown(KeyCode.H))
            {
                ApplyDamage(20, true);
            }

            if (GUIMaster.isPaused)
            {
                // Returning here also skips UpdatePlayerAnimation at the end of the method.
                return;
            }

            if (CF2Input.GetKeyDown(KeyCode.I))
            {

                inventory.Toggle();

                if (inventory.IsOpen)
                {
                    inventory.Hide(false);
                }

            }

            // While the inventory is open, inputs are zeroed and running stops before the early
            // return, so the animators receive idle values and the avatar stops.
            if (inventory.IsOpen)
            {
                vertical = horizontal = 0;
                isRunning = false;

                UpdatePlayerAnimation();

                return;
            }

            // F toggles the ready state that fits what is held: melee ready, ready to aim, or
            // raised fists. Buffered RPCs let late joiners replay the toggles in order.
            if (CF2Input.GetKeyDown(KeyCode.F))
            {

                if (IsHoldingWeapon)
                {

                    if (EquippedWeapon.isMelee)
                    {
                        photonView.RPC("MeleeReady", PhotonTargets.AllBuffered);
                    }
                    else
                    {
                        photonView.RPC("GetReadyToAim", PhotonTargets.AllBuffered);
                    }

                }
                else
                {
                    photonView.RPC("RiseFist", PhotonTargets.AllBuffered);
                }

            }

            if (CF2Input.GetKeyDown(KeyCode.G))
            {
                photonView.RPC("Scope", PhotonTargets.AllBuffered);
            }

            if (CF2Input.GetKeyDown(KeyCode.U))
            {
                photonView.RPC("Gesture", PhotonTargets.AllBuffered, 0);
            }

            horizontal = CF2Input.GetAxis("Horizontal");
            vertical = CF2Input.GetAxis("Vertical");

            IsMoving = horizontal != 0 || vertical != 0;
            // Running needs Shift, forward input and no strafe: vertical 1 with horizontal 0.3
            // walks, and UpdatePlayerMovement then applies strafeSpeed.
            isRunning = CF2Input.GetKey(KeyCode.LeftShift) && vertical > 0 && horizontal == 0;
            // A jump starts only on the frame Space is pressed while grounded.
            isJumping = CF2Input.GetKeyDown(KeyCode.Space) && isGrounded;

            float verticalVelocity = myRigidbody.velocity.y;

            if (isJumping)
            {
                verticalVelocity = maxJumpVelocity;
            }

            // Releasing Space while still rising faster than minJumpVelocity cuts the jump short.
            // With gravity 9.81 and the defaults, the full jump launches at sqrt(2*9.81*4) ≈ 8.86
            // and the cut speed is sqrt(2*9.81*1) ≈ 4.43.
            if (CF2Input.GetKeyUp(KeyCode.Space) && verticalVelocity > minJumpVelocity)
            {
                verticalVelocity = minJumpVelocity;
            }

            // Only the vertical part is written; horizontal velocity was cleared at the top of
            // Update.
            myRigidbody.velocity = Vector3.up * verticalVelocity;

            if (CF2Input.GetKeyDown(KeyCode.Tab))
            {
                SwitchCamera();
            }

            RaycastHit hit;

            // The ray starts at the player's position raised by the camera height offset and
            // points along the active camera's forward, not from the camera itself.
            var camTransform = (viewMode == ViewMode.FPS) ? fpsCameraTransform : tpsCameraTransform;

            Vector3 front = camTransform.forward;
            Vector3 origin = myTransform.position + Vector3.up * cameraController.heightOffset;

            Debug.DrawRay(origin, front * 20, Color.red);

            if (Physics.Raycast(origin, front, out hit, 20, interactiveLayerMask))
            {
                // Distance is measured between the two transforms' pivots, not to the hit point,
                // so a large object with a distant pivot can be out of reach even when the ray
                // touches it.
                var distance = Vector3.Distance(myTransform.position, hit.transform.position);

                if (distance <= pickUpDistance)
                {

                    string resourceTag = hit.transform.tag;
                    string resourceName = hit.transform.name;

                    if(resourceTag == "Player")
                    {
                        guiMaster.interactiveText.text = "Press grab to loot the body";
                    }
                    else
                    {
                        guiMaster.interactiveText.text = "Press grab to pick up the " + resourceName;
                    }
                    
                    if (CF2Input.GetKeyDown(KeyCode.E))
                    {

                        switch (resourceTag)
                        {
                            // A pickup is taken only if there is room. The local item is removed
                            // and added to the inventory, then the network master's DestroyObject
                            // RPC removes the networked object on every client.
                            case "Pickable":

                                var item = hit.transform.GetComponent<PickupItem>();

                                if (inventory.IsFull())
                                {
                                    print("Inventory is full!");
                                }
                                else
                                {
                                    guiMaster.interactiveText.text = string.Empty;

                                    item.Destroy();
                                    inventory.AddItem(item.GetItem());

                                    networkMaster.photonView.RPC("DestroyObject", PhotonTargets.AllBuffered, hit.transform.GetComponent<PhotonView>().viewID);
                                }

                                break;
                            case "Player":

                                // Player-tagged hits are treated as a lootable body. Its items are
                                // read before the buffered ClearItems RPC, looting slots are sized
                                // to their count, and each item goes into the slot with its index.
                                var nearPlayer = hit.transform.root;
                                var playerLoots = nearPlayer.GetComponent<PlayerLoots>();
                                var items = playerLoots.Items;
                            
                                playerLoots.photonView.RPC("ClearItems", PhotonTargets.AllBuffered);

                                inventory.AddLootingItems(items.Length);

                                for (int i = 0; i < items.Length; i++)
                                {
                                    inventory.AddItem(items[i], i, SlotContainer.Looting);
                                }

                                inventory.Toggle();

                                // When the toggle opens the inventory, the frame ends the same way
                                // as in the open-inventory branch above.
                                if (inventory.IsOpen)
                                {
                                    inventory.Hide(true);

                                    vertical = horizontal = 0;
                                    isRunning = false;

                                    UpdatePlayerAnimation();

                                    return;
                                }

                                break;
                            default:
                                guiMaster.interactiveText.text = string.Empty;
                                break;
                        }

                    }

                }
                else
                {
                    guiMaster.interactiveText.text = string.Empty;
                }

            }
            else
            {
                guiMaster.interactiveText.text = string.Empty;
            }

            // A second ray reuses hit, with no layer mask and the weapon's hitDistance
            // (punchHitDistance when unarmed). The return value is ignored; hit.transform stays
            // null when nothing is struck, and the attack code below checks for that.
            Physics.Raycast(origin, front, out hit, IsHoldingWeapon ? EquippedWeapon.hitDistance : punchHitDistance);

            // While the player is building, mouse and reload input do nothing here.
            if (!playerBuilding.IsBuilding)
            {
                if (CF2Input.GetMouseButtonDown(0))
                {

                    // A punch or melee swing needs the matching ready state and an expired
                    // cooldown. The hit is applied later by HandleImpact, after the weapon's or
                    // the punch's delay.
                    if ((isRisingFist || isMeleeReady) && Time.time > nextAttackTime)
                    {

                        photonView.RPC("PunchOrMelee", PhotonTargets.AllBuffered);

                        if (hit.transform != null)
                        {

                            if (isRisingFist)
                            {
                                StartCoroutine(HandleImpact(hit, hit.point));
                            }
                            else
                            {
                                StartCoroutine(HandleImpact(hit, hit.point));
                            }

                        }

                        if (isRisingFist)
                        {
                            nextAttackTime = Time.time + punshAttackTime;
                        }
                        else
                        {
                            nextAttackTime = Time.time + EquippedWeapon.attackTime;
                        }

                    }

                }

                // Ranged fire repeats while the button is held and IsAiming is true. fireRate
                // spaces the shots, and no shot is fired while the third-person animator's layer 3
                // is fully in its Reload state.
                if (CF2Input.GetMouseButton(0) && IsAiming)
                {

                    if (EquippedWeapon.ammo.currentAmmo > 0)
                    {
                        if (Time.time > nextFireTime && !IsPlaying(3, "Reload"))
                        {
                            bulletPosition = hit.transform == null ? Vector3.zero : hit.point;

                            Fire(hit);
                        }
                    }
                    else
                    {
                        // An empty magazine plays the out-of-ammo RPC on all clients for each
                        // frame the button stays down.
                        photonView.RPC("OutOfAmmo", PhotonTargets.All);
                        print("No ammo");
                    }

                }

                if (CF2Input.GetMouseButtonUp(0))
                {
                    sprayBulletsCount = 0;
                }

                if (CF2Input.GetKeyDown(KeyCode.R))
                {
                    Reload();
                }

            }

        }
        else
        {
            // Remote avatars turn their visible name label toward the local player's camera
            // controller.
            if (playerText.enabled)
            {
                playerText.transform.LookAt(Instance.cameraControllerTransform);
            }

        }

        // Runs for every copy, so remote animators use the streamed inputs.
        UpdatePlayerAnimation();
    }

    void FixedUpdate()
    {

        if (GUIMaster.isPaused)
        {
            return;
        }

        if (IsMine)
        {

            if (!inventory.IsOpen)
            {
                // Movement runs in the physics step; while the inventory is open the owner does
                // not move.
                UpdatePlayerMovement();
            }

        }
        else
        {
            // Remote copies are eased toward the last streamed state instead of reading input.
            SyncPlayerMovement();
        }

    }

    void LateUpdate()
    {

        if (GUIMaster.isPaused)
        {
            return;
        }

        // Weights move at aimSpeed per second, so the default 5 takes a layer from 0 to 1 in 0.2
        // s.
        var weightDelta = aimSpeed * Time.deltaTime;

        // At most one of the fist, melee and gun weights targets 1 at a time; the others blend
        // down to 0.
        if (IsHoldingWeapon)
        {

            fistWeight = Mathf.MoveTowards(fistWeight, 0, weightDelta);

            if (weapons[equippedWeaponIndex].isMelee)
            {
                meleeWeight = Mathf.MoveTowards(meleeWeight, isMeleeReady ? 1 : 0, weightDelta);
                gunWeight = Mathf.MoveTowards(gunWeight, 0, weightDelta);
            }
            else
            {
                meleeWeight = Mathf.MoveTowards(meleeWeight, 0, weightDelta);
                gunWeight = Mathf.MoveTowards(gunWeight, isAiming ? 1 : 0, weightDelta);
            }

        }
        else
        {
            fistWeight = Mathf.MoveTowards(fistWeight, isRisingFist ? 1 : 0, weightDelta);
            meleeWeight = Mathf.MoveTowards(meleeWeight, 0, weightDelta);
            gunWeight = Mathf.MoveTowards(gunWeight, 0, weightDelta);
        }

        if (IsMine)
        {

            // The target sits 20 units ahead of the camera controller and is sent to others
            // through the stream.
            lookAtTargetPosition = cameraControllerTransform.position + cameraControllerTransform.forward * 20f;

            fpsAnimator.SetLayerWeight(1, fistWeight);
            fpsAnimator.SetLayerWeight(2, meleeWeight);
            fpsAnimator.SetLayerWeight(3, gunWeight);

            if (IsHoldingWeapon)
            {
                // The crosshair is only updated while holding a weapon, so unarmed it keeps
                // whatever state it last had.
                crosshair.enabled = IsAiming;
                crosshair.sprite = EquippedWeapon.crosshair;
            }

        }

        tpsAnimator.SetLayerWeight(1, fistWeight);
        tpsAnimator.SetLayerWeight(2, meleeWeight);
        tpsAnimator.SetLayerWeight(3, gunWeight);

        // Look-at IK is solved every frame, for both the owner and remote copies.
        lookAtIK.solver.SetIKPosition(lookAtTargetPosition);
        lookAtIK.solver.Update();

        if (IsAiming)
        {

            // Aim IK engages only after aiming has lasted 0.25 s; any frame without aiming resets
            // the timer in the else branch.
            aimWeight = Mathf.MoveTowards(aimWeight, AIMTRANSITIONTIME, Time.deltaTime);

            if (aimWeight >= AIMTRANSITIONTIME)
            {
                aimIK.solver.SetIKPosition(lookAtTargetPosition);
                aimIK.solver.Update();
            }

        }
        else
        {
            aimWeight = 0;
        }
    }

    /// <summary>
    /// Picks the footstep set whose tag matches the surface just touched; the first match wins, and
    /// an unmatched surface keeps the previous set.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {

        foreach (var footStep in footSteps)
        {
            if (footStep.tag == collision.transform.tag)
            {
                currentFootStep = footStep;
                break;
            }
        }

    }

    /// <summary>
    /// Grounding is set if any contact is flatter than maxSlope. This method never clears it;
    /// OnCollisionExit does.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {

        foreach (ContactPoint contact in collision)
        {

            var angle = Vector3.Angle(contact.normal, Vector3.up);

            if (angle < maxSlope)
            {
                isGrounded = true;
                break;
            }

        }

    }

    /// <summary>
    /// Any collider leaving clears grounding, even if another is still touching, until the next
    /// OnCollisionStay sets it again.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        isGrounded = false;
    }

    /// <summary>
    /// Only the local player's trigger shows other players' name labels, and only on this client.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Player" && other.transform != myTransform)
        {

            if (IsMine)
            {
                other.GetComponent<PlayerController>().ShowPlayerName(true);
            }

        }

    }

    void OnTriggerExit(Collider other)
    {

        if (other.tag == "Player" && other.transform != myTransform)
        {

            if (IsMine)
            {
                other.GetComponent<PlayerController>().ShowPlayerName(false);
            }

        }

    }

    /// <summary>
    /// Marked as an RPC, but the trigger handlers and Start call it directly, so the change stays
    /// local.
    /// </summary>
    [PunRPC]
    public void ShowPlayerName(bool show)
    {
        playerText.enabled = show;
    }

    /// <summary>
    /// Index 0 picks the right-foot clips and any other value the left-foot clips, then plays a
    /// random clip from that set. Nothing plays until a collision has chosen a footstep set.
    /// </summary>
    public void PlayFootStepSound(int index)
    {
        if (currentFootStep != null)
        {
            var array = index == 0 ? currentFootStep.rightFootSoundEffects : currentFootStep.leftFootSoundEffects;

            myAudioSource.PlayOneShot(array[Random.Range(0, array.Length)]);
        }
    }

    public void SwitchCamera()
    {
        viewMode = viewMode == ViewMode.FPS ? ViewMode.TPS : ViewMode.FPS;

        ActivateCamera();
    }

    /// <summary>
    /// FPS turns on the first-person camera and arms and turns off the third-person holder and
    /// body, resetting the holder's x to 0. TPS does the reverse; the holder is active only for the
    /// owner and is shifted sideways by aimOffset while aiming.
    /// </summary>
    public void ActivateCamera()
    {

        if (viewMode == ViewMode.FPS)
        {

            fpsCameraTransform.gameObject.SetActive(true);
            tpsCameraHolder.SetActive(false);

            fpsControllerChild.SetActive(true);
            tpsControllerChild.SetActive(false);

            tpsCameraHolder.transform.localPosition = new Vector3(0, tpsCameraHolder.transform.localPosition.y, tpsCameraHolder.transform.localPosition.z);
        }
        else
        {

            fpsCameraTransform.gameObject.SetActive(false);
            tpsCameraHolder.SetActive(IsMine);

            fpsControllerChild.SetActive(false);
            tpsControllerChild.SetActive(true);

            tpsCameraHolder.transform.localPosition = new Vector3(IsAiming ? cameraController.aimOffset : 0, 0, 0);
        }

    }

    /// <summary>
    /// Sent buffered so late joiners also see the clothing.
    /// </summary>
    public void Wear(string itemName, int itemType)
    {
        print("wearing " + itemName);
        photonView.RPC("WearClothes", PhotonTargets.AllBuffered, itemName, itemType);
    }

    /// <summary>
    /// An empty name, the name of the current weapon, or an unknown name all result in -1
    /// (unequip). The index is set locally, then broadcast buffered, so EquipWeapon sets it again
    /// on every client.
    /// </summary>
    public void Equip(string weaponName)
    {

        var newIndex = -1;

        if (weaponName != string.Empty)
        {

            if (equippedWeaponIndex != -1 && EquippedWeapon.weaponName == weaponName)
            {
                newIndex = -1;
            }
            else
            {

                for (int i = 0; i < weapons.Length; i++)
                {
                    if (weapons[i].weaponName == weaponName)
                    {
                        newIndex = i;
                        break;
                    }
                }
            }

        }

        equippedWeaponIndex = newIndex;
        photonView.RPC("EquipWeapon", PhotonTargets.AllBuffered, equippedWeaponIndex);
    }

    /// <summary>
    /// Stores the chosen building slot and ID; slot -1 clears the current building preview.
    /// </summary>
    public void Equip(int buildingSlot, int buildingID)
    {

        playerBuilding.currentSlot = buildingSlot;
        playerBuilding.currentID = buildingID;

        if (buildingSlot == -1 && playerBuilding.currentBuilding != null)
        {
            playerBuilding.DestroyCurrentBuilding();
        }

    }

    /// <summary>
    /// Walks inventory slots in order, taking from Use items named like the weapon's ammo.
    /// requiredAmmo is recomputed per slot. With max 30, current 5 and stacks of 10 then 40: the
    /// first slot is used up (current 15), then 15 is taken from the second (current 30, stack 25),
    /// and the loop stops.
    /// </summary>
    public void Reload()
    {

        if (IsHoldingWeapon && !EquippedWeapon.isMelee)
        {

            if (EquippedWeapon.ammo.currentAmmo < EquippedWeapon.ammo.maximumAmmo)
            {

                var ammoExists = false;

                foreach (var inventorySlot in inventory.InventorySlots)
                {

                    if (inventorySlot.IsEmpty) continue;

                    var itemToCheck = inventorySlot.ItemData.Item;

                    if (itemToCheck.type == ItemType.Use)
                    {

                        if (itemToCheck.name == EquippedWeapon.ammo.name)
                        {
                            ammoExists = true;

                            var requiredAmmo = EquippedWeapon.ammo.maximumAmmo - EquippedWeapon.ammo.currentAmmo;

                            // A stack exactly equal to the need goes to the else branch and is
                            // removed whole.
                            if (itemToCheck.stack > requiredAmmo)
                            {
                                EquippedWeapon.ammo.currentAmmo += requiredAmmo;
                                itemToCheck.stack -= requiredAmmo;

                                inventorySlot.ItemData.UpdateItemCountText();

                                break;
                            }
                            else
                            {
                                EquippedWeapon.ammo.currentAmmo += itemToCheck.stack;
                                inventorySlot.ItemData.Destroy();
                            }
                        }

                    }
                }

                // The reload animation, inventory save and ammo save happen only if at least one
                // matching stack was found.
                if (ammoExists)
                {
                    photonView.RPC("ReloadWeapon", PhotonTargets.All);
                    inventory.SaveLocalInventoryItems();
                    AmmoHandler.SaveAll();
                }
                else
                {
                    photonView.RPC("OutOfAmmo", PhotonTargets.All);
                }

            }
            else
            {
                print("Full ammo");
            }

        }

    }

    /// <summary>
    /// Reload from one specific stack, with the same math as above. The reload RPC plays before the
    /// transfer, and only ammo state is saved here, not the inventory.
    /// </summary>
    public void Reload(ItemData itemData)
    {

        if (IsHoldingWeapon && !EquippedWeapon.isMelee)
        {

            if (EquippedWeapon.ammo.currentAmmo < EquippedWeapon.ammo.maximumAmmo)
            {

                var itemToCheck = itemData.Item;

                if (itemToCheck.name == EquippedWeapon.ammo.name)
                {

                    if (itemToCheck.stack > 0)
                    {

                        photonView.RPC("ReloadWeapon", PhotonTargets.All);
                        var requiredAmmo = EquippedWeapon.ammo.maximumAmmo - EquippedWeapon.ammo.currentAmmo;

                        if (itemToCheck.stack > requiredAmmo)
                        {
                            EquippedWeapon.ammo.currentAmmo += requiredAmmo;
                            itemToCheck.stack -= requiredAmmo;

                            itemData.UpdateItemCountText();
                        }
                        else
                        {
                            EquippedWeapon.ammo.currentAmmo += itemToCheck.stack;
                            itemData.Destroy();
                        }

                        AmmoHandler.SaveAll();
                    }

                }
                else
                {
                    print("The ammo doesn't match the current equipped weapon");
                }

            }
            else
            {
                print("Full ammo");
            }

        }

    }

    /// <summary>
    /// The Shoot RPC is not buffered. The impact is delayed through HandleImpact, the camera shakes
    /// only in first person, and each shot costs one round and saves ammo.
    /// </summary>
    private void Fire(RaycastHit hit)
    {

        photonView.RPC("Shoot", PhotonTargets.All);

        if (hit.transform != null)
        {
            StartCoroutine(HandleImpact(hit, bulletPosition));
        }

        if (viewMode == ViewMode.FPS)
        {
            cameraController.Shake();
        }

        nextFireTime = Time.time + EquippedWeapon.fireRate;
        sprayBulletsCount++;

        EquippedWeapon.ammo.currentAmmo--;
        AmmoHandler.SaveAll();

    }

    /// <summary>
    /// Chooses the delay when it starts, but reads damage, impacts and weapon name after the wait,
    /// so those follow whatever is equipped when the wait ends.
    /// </summary>
    private IEnumerator HandleImpact(RaycastHit hit, Vector3 position)
    {
        yield return new WaitForSeconds(IsHoldingWeapon ? EquippedWeapon.hitDelay : punchHitDelay);

        if (hit.transform != null)
        {

            var rotation = Quaternion.LookRotation(hit.normal, Vector3.up);

            switch (hit.transform.tag)
            {
                // Living targets get a blood effect and a buffered ApplyDamage RPC routed through
                // the server, with weapon damage or punchHitDamage.
                case "Player":
                case "Animal":

                    if (bloodEffect != null)
                    {
                        PhotonNetwork.Instantiate(bloodEffect.name, position, rotation, 0);
                    }

                    if (hit.transform.GetComponent<PhotonView>())
                    {
                        hit.transform.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonTargets.AllBufferedViaServer, IsHoldingWeapon ? EquippedWeapon.hitDamage : punchHitDamage, true);
                    }

                    break;
                default:

                    // Other surfaces get the bullet object while aiming, a decal and sound from
                    // the weapon's per-tag impact table, and lose health if they are a networked
                    // building.
                    if (IsAiming)
                    {
                        PhotonNetwork.Instantiate(EquippedWeapon.bullet.name, bulletPosition, rotation, 0);
                    }

                    var impact = equippedWeaponIndex == -1 ? null : EquippedWeapon.GetImpact(hit.transform.tag);

                    if (impact != null && impact.decal != null)
                    {
                        PhotonNetwork.Instantiate(impact.decal.name, position, rotation, 0);
                        myAudioSource.PlayOneShot(impact.impactSFX);
                    }

                    var building = hit.transform.GetComponent<uConstruct.Extensions.PCloudExtension.PhotonCloudBuilding>();

                    if (building)
                    {
                        building.AssingNetworkedHealth(building.health - (IsHoldingWeapon ? EquippedWeapon.hitDamage : punchHitDamage));
                    }
                    
                    break;
            }

            // Any hit object with a GatheringItem is gathered, passing the weapon name or an empty
            // string for fists.
            var gather = hit.transform.GetComponent<GatheringItem>();

            if (gather != null)
            {
                gather.Gather(IsHoldingWeapon ? EquippedWeapon.weaponName : string.Empty);
            }

        }

    }

    /// <summary>
    /// True only when the layer's current state has that name and no transition is under way.
    /// </summary>
    private bool IsPlaying(int layerIndex, string animationName)
    {
        return tpsAnimator.GetCurrentAnimatorStateInfo(layerIndex).IsName(animationName) &&
            !tpsAnimator.IsInTransition(layerIndex);
    }

    void CalculateJumpVelocity()
    {

        // v = sqrt(2gh) gives the launch speed that reaches height h under gravity g; with g 9.81
        // and h 4 that is about 8.86.
        var gravityY = Mathf.Abs(Physics.gravity.y);

        minJumpVelocity = Mathf.Sqrt(2 * gravityY * minJumpHeight);
        maxJumpVelocity = Mathf.Sqrt(2 * gravityY * maxJumpHeight);

    }

    void UpdatePlayerMovement()
    {
        Vector3 forward = cameraControllerTransform.forward;
        Vector3 up = myTransform.up;

        // Normalises up and makes forward perpendicular to it, so looking up or down does not tilt
        // movement off the ground plane.
        Vector3.OrthoNormalize(ref up, ref forward);

        Vector3 direction = new Vector3(horizontal, 0, vertical);
        Quaternion targetRotation = Quaternion.LookRotation(forward, myTransform.up);

        // Any strafe input replaces walk or run speed with strafeSpeed. Input is not normalised,
        // so (1, 0, 1) at strafeSpeed 1 moves about 1.41 units per second.
        float speed = isRunning ? runSpeed : walkSpeed;

        if (horizontal != 0)
        {
            speed = strafeSpeed;
        }

        myRigidbody.MovePosition(myTransform.position + targetRotation * direction * speed * Time.deltaTime);
        // Turns the body toward the camera's heading at turnSpeed, blended per physics step.
        myRigidbody.MoveRotation(Quaternion.Slerp(myTransform.rotation, targetRotation, turnSpeed * Time.deltaTime));

    }

    void UpdatePlayerAnimation()
    {

        // Only the owner has an active first-person rig; the weapon index is sent as a float, with
        // -1 for fists.
        if (IsMine)
        {
            fpsAnimator.SetFloat(horizontalHash, horizontal);
            fpsAnimator.SetFloat(verticalHash, vertical);
            fpsAnimator.SetBool(isRunningHash, isRunning);
            fpsAnimator.SetBool(isAimingHash, IsAiming);
            fpsAnimator.SetFloat(equippedWeaponIndexHash, equippedWeaponIndex);
        }

        tpsAnimator.SetFloat(horizontalHash, horizontal);
        tpsAnimator.SetFloat(verticalHash, vertical);
        tpsAnimator.SetBool(isRunningHash, isRunning);
        tpsAnimator.SetBool(isAimingHash, IsAiming);
        tpsAnimator.SetFloat(equippedWeaponIndexHash, equippedWeaponIndex);

    }

    private void SyncPlayerMovement()
    {

        // Combines the received yaw with the current pitch and roll of the third-person
        // controller.
        var lastPlayerRotation = Quaternion.Euler(tpsController.eulerAngles.x, lastPlayerRotationY, tpsController.eulerAngles.z);

        // A fixed 0.1 factor per physics step closes 10% of the remaining gap each step,
        // independent of delta time.
        var syncedPosition = Vector3.Lerp(tpsController.position, lastPlayerPosition, 0.1f);
        var syncedRotation = Quaternion.Lerp(tpsController.rotation, lastPlayerRotation, 0.1f);

        lookAtTargetPosition = Vector3.Lerp(lookAtTargetPosition, lastLookAtTargetPosition, 0.1f);

        myRigidbody.MovePosition(syncedPosition);
        myRigidbody.MoveRotation(syncedRotation);

        myRigidbody.velocity = Vector3.Lerp(myRigidbody.velocity, lastPlayerVelocity, 0.1f);

    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

        // The write order must match the read order exactly: seven values, position first and
        // isRunning last. Adding a field means changing both branches.
        if (stream.isWriting)
        {
            stream.SendNext(myTransform.position);
            stream.SendNext(myRigidbody.velocity);
            stream.SendNext(lookAtTargetPosition);
            stream.SendNext(cameraControllerTransform.eulerAngles.y);
            stream.SendNext(horizontal);
            stream.SendNext(vertical);
            stream.SendNext(isRunning);
        }
        else
        {
            lastPlayerPosition = (Vector3)stream.ReceiveNext();
            lastPlayerVelocity = (Vector3)stream.ReceiveNext();
            lastLookAtTargetPosition = (Vector3)stream.ReceiveNext();
            lastPlayerRotationY = (float)stream.ReceiveNext();
            horizontal = (float)stream.ReceiveNext();
            vertical = (float)stream.ReceiveNext();
            isRunning = (bool)stream.ReceiveNext();
        }

    }

    [PunRPC]
    public void SetPlayerName(string playerName)
    {
        playerText.text = playerName;
    }

    [PunRPC]
    public void WearClothes(string itemName, int itemType)
    {
        // Finds the child of equipment named after the ItemType value; only the child whose name
        // equals itemName stays active, so an unknown name hides every item of that type.
        var typeTransform = equipment.FindChild(((ItemType)itemType).ToString());

        foreach (Transform itemTransform in typeTransform)
        {
            itemTransform.gameObject.SetActive(itemTransform.name == itemName);
        }

    }

    [PunRPC]
    public void EquipWeapon(int weaponIndex)
    {

        // First-person weapon models are toggled only on the owner; third-person models on every
        // copy.
        for (int i = 0; i < weapons.Length; i++)
        {
            if (IsMine)
            {
                weapons[i].fpsWeapon.SetActive(i == weaponIndex);
            }

            weapons[i].tpsWeapon.SetActive(i == weaponIndex);
        }

        equippedWeaponIndex = weaponIndex;

        // A melee weapon becomes melee-ready and a ranged weapon becomes aiming; no weapon raises
        // the fists. Fists are cleared whenever a weapon is held.
        if (IsHoldingWeapon)
        {

            if (EquippedWeapon.isMelee)
            {
                isMeleeReady = true;
                isAiming = false;
            }
            else
            {
                isMeleeReady = false;
                isAiming = true;
            }

            isRisingFist = false;

        }
        else
        {
            isRisingFist = true;
            isMeleeReady = false;
            isAiming = false;
        }

    }

    [PunRPC]
    public void GetReadyToAim()
    {
        // Each of these toggles flips its flag and turns scoping off.
        isReadyToAim = !isReadyToAim;
        isScoping = false;
    }

    [PunRPC]
    public void RiseFist()
    {
        isRisingFist = !isRisingFist;
        isScoping = false;
    }

    [PunRPC]
    public void MeleeReady()
    {
        isMeleeReady = !isMeleeReady;
        isScoping = false;
    }

    [PunRPC]
    public void Scope()
    {
        // When scoping turns on, the owner's weapon sway moves to the weapon's aim position; this
        // reads EquippedWeapon, so a weapon must be held.
        isScoping = !isScoping;

        if (IsMine && isScoping)
        {
            weaponSway.SetSway(EquippedWeapon.aimPosition);
        }

    }

    [PunRPC]
    public void PunchOrMelee()
    {

        // Swing sound is the weapon's shoot sound, or punchSFX when unarmed.
        if (IsMine)
        {
            fpsAnimator.SetTrigger(isAttackingHash);
        }

        tpsAnimator.SetTrigger(isAttackingHash);

        if (IsHoldingWeapon)
        {
            myAudioSource.PlayOneShot(EquippedWeapon.shootSFX);
        }
        else
        {
            myAudioSource.PlayOneShot(punchSFX);
        }

    }

    [PunRPC]
    public void Shoot()
    {

        if (IsMine)
        {
            fpsAnimator.SetTrigger(isAttackingHash);
        }

        tpsAnimator.SetTrigger(isAttackingHash);
        myAudioSource.PlayOneShot(EquippedWeapon.shootSFX);

        // In first person only the owner shows the first-person muzzle flash; in third person
        // (where Start puts remote copies) the flash comes from the third-person spawn point.
        if (viewMode == ViewMode.FPS)
        {

            if (IsMine)
            {
                Instantiate(EquippedWeapon.muzzleFlush, EquippedWeapon.fpsMuzzleFlashSpawn.position, EquippedWeapon.fpsMuzzleFlashSpawn.rotation);
            }

        }
        else
        {
            Instantiate(EquippedWeapon.muzzleFlush, EquippedWeapon.tpsMuzzleFlashSpawn.position, EquippedWeapon.tpsMuzzleFlashSpawn.rotation);
        }

    }

    [PunRPC]
    public void ReloadWeapon()
    {

        if (IsMine)
        {
            fpsAnimator.SetTrigger(isReloadingHash);
        }

        tpsAnimator.SetTrigger(isReloadingHash);
        myAudioSource.PlayOneShot(EquippedWeapon.reloadSFX);

    }

    [PunRPC]
    public void OutOfAmmo()
    {
        myAudioSource.PlayOneShot(EquippedWeapon.outOfAmmoSFX);
        print("Magazine is empty");
    }

    [PunRPC]
    public void Gesture(int index)
    {

        gestureIndex = index;

        if (IsMine)
        {
            fpsAnimator.SetFloat(gestureIndexHash, gestureIndex);
            fpsAnimator.SetTrigger(gestureHash);
        }

        tpsAnimator.SetFloat(gestureIndexHash, gestureIndex);
        tpsAnimator.SetTrigger(gestureHash);

    }

    [PunRPC]
    public void ApplyDamage(int amount, bool playHit)
    {

        // Hit reactions play on every copy when requested; health changes only on the owner, after
        // armor absorbs part of the damage.
        if (playHit)
        {

            if (IsMine)
            {
                fpsAnimator.SetTrigger(gotHitHash);
            }

            tpsAnimator.SetTrigger(gotHitHash);
            myAudioSource.PlayOneShot(gotHitSFX);

        }

        if (IsMine)
        {
            DamageArmor(ref amount);
            ModifyHealth(amount, false);
        }

    }

    [PunRPC]
    public void UpdateSkinColor(int index)
    {

        // The body material and every child renderer of the body get the same skin; arms change
        // only on the owner.
        bodySkinRenderer.material = bodySkinMaterials[index];

        foreach (Transform bodyEquipmentRenderer in bodySkinRenderer.transform)
        {
            bodyEquipmentRenderer.GetComponent<SkinnedMeshRenderer>().material = bodySkinMaterials[index];
        }

        if (IsMine)
        {
            armSkinRenderer.material = armSkinMaterials[index];
        }

    }

    IEnumerator ApplyDamageOverTime(int amount)
    {
        isAlreadyApplyingDamageOverTime = true;

        // Loops while hunger stays at 0, dealing damage after each interval, so the first hit
        // comes one interval late. The defaults deal 2 every 2 s, 1 health per second.
        while (hunger <= 0)
        {
            yield return new WaitForSeconds(hungerDamageTime);
            ApplyDamage(amount, false);
        }

        isAlreadyApplyingDamageOverTime = false;
    }

    private void DamageArmor(ref int amount)
    {

        // Armor absorbs damage slot by slot. With 30 damage and armor values 10 then 25, the first
        // drops to 0 (20 left), the second drops to 5, and 0 reaches health.
        foreach (var equipSlot in inventory.EquipmentSlots)
        {

            if (equipSlot.IsEmpty) continue;

            var item = equipSlot.ItemData.Item;

            if (item.armor == 0) continue;

            if (amount > item.armor)
            {
                amount -= item.armor;
                item.armor = 0;
            }
            else
            {
                item.armor -= amount;
                amount = 0;
                break;
            }

        }

    }

    public void ModifyHealth(int amount, bool increase)
    {

        // Healing caps health at 100. Damage floors it at 0, and reaching 0 sends Die to all
        // clients.
        if (increase)
        {
            health += amount;
            guiMaster.UpdateHealth(health);

            if (health > 100)
            {
                health = 100;
                guiMaster.UpdateHealth(health);
            }

        }
        else
        {
            health -= amount;
            guiMaster.UpdateHealth(health);

            if (health <= 0)
            {
                health = 0;
                guiMaster.UpdateHealth(health);
                photonView.RPC("Die", PhotonTargets.All);
            }

        }

    }

    public void IncreaseHunger(int amount)
    {
        // Eating heals by the same amount only below 60 health; hunger is capped at 100.
        if (health < 60)
        {
            ModifyHealth(amount, true);
        }

        hunger = Mathf.Min(hunger + amount, 100);
        guiMaster.UpdateHunger(hunger);
    }

    [PunRPC]
    public void Die()
    {

        if (IsMine)
        {

            // Clears the four animator layers so the death animation plays unblended; the owner's
            // camera controller is disabled.
            fpsAnimator.SetTrigger(dieHash);

            fpsAnimator.SetLayerWeight(1, 0);
            fpsAnimator.SetLayerWeight(2, 0);
            fpsAnimator.SetLayerWeight(3, 0);
            fpsAnimator.SetLayerWeight(4, 0);

            cameraController.enabled = false;
        }

        tpsAnimator.SetLayerWeight(1, 0);
        tpsAnimator.SetLayerWeight(2, 0);
        tpsAnimator.SetLayerWeight(3, 0);
        tpsAnimator.SetLayerWeight(4, 0);

        tpsAnimator.SetTrigger(dieHash);

        myAudioSource.PlayOneShot(dieSFX);

        // Disabling the component stops Update and the other frame callbacks; moving to Ignore
        // Raycast keeps other players' rays from hitting the body.
        enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

        if (IsMine)
        {
            // The owner spawns a dead body carrying the inventory as instantiation data, clears
            // saved position and inventory, and starts the respawn coroutine on the network
            // master, which outlives this object.
            networkMaster.Instantiate(deadBody.name, myTransform.position, Quaternion.identity, 0, new object[] { inventory.GetAllItemsToString() });

            networkMaster.DeleteLocalPlayerPosition();
            inventory.DeleteLocalInventoryItems();
            guiMaster.ResetHealthAndHunger();

            networkMaster.StartCoroutine(networkMaster.Respawn());

            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        print("Dead");
    }

}
