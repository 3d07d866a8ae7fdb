/*
 * Runs the networked game scene. On start the master client scatters loot across the scene through
 * networked instantiation. Every client then spawns its own player at a saved position, read from
 * PlayFab user data or from ObscuredPrefs depending on savePositionOnServer, or at a random
 * spawnpoint when none is saved. After spawning, a coroutine keeps writing the position back to
 * the same store, and the V key drives push-to-talk on the player's voice recorder. SpawnPlayer
 * sets the shared voiceRecorder field, and OnLeftRoom clears it. The RPCs let clients destroy
 * objects and gathering children, and pass scene-object creation on to the master client.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using ControlFreak2;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using PlayFab.ClientModels;
using Photon;

public class NetworkMaster : Photon.PunBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken instance is the one returned.
    /// </summary>
    public static NetworkMaster Instance { get; private set; }

    public GameObject playerPrefab;
    /// <summary>
    /// Fallback spawn positions. The integer Random.Range excludes its upper bound, so each index
    /// from 0 to Length-1 can be picked.
    /// </summary>
    public Transform[] playerSpawnpoints;
    public SpawnItem[] spawnItems;

    public float playerSpawnDelay = 0.01f;
    /// <summary>
    /// Seconds counted down in Respawn, one per second, before the player is created again.
    /// </summary>
    public int respawnTime = 10;
    /// <summary>
    /// Seconds between position saves in SavePlayerPosition.
    /// </summary>
    public float savePlayerPositionTime = 3f;

    /// <summary>
    /// Selects the store for both loading and saving the position: PlayFab user data when true,
    /// local ObscuredPrefs when false.
    /// </summary>
    public bool savePositionOnServer;

    private GUIMaster guiMaster;
    private Transform gathering;
    private PhotonVoiceRecorder voiceRecorder;

    private void Awake()
    {
        Instance = this;
        // With this set, a level loaded by the master client is also loaded by the other clients
        // in the room.
        PhotonNetwork.automaticallySyncScene = true;

        // Find matches the exact object names, so the scene must contain objects named "GUIMaster"
        // and "Gathering" or Awake throws.
        guiMaster = GameObject.Find("GUIMaster").GetComponent<GUIMaster>();
        gathering = GameObject.Find("Gathering").transform;

        // Detection and auto-transmit are off, so no voice is sent until PushToTalk sets Transmit
        // on the recorder.
        PhotonVoiceSettings.Instance.VoiceDetection = false;
        PhotonVoiceSettings.Instance.AutoTransmit = false;
        PhotonVoiceSettings.Instance.AutoDisconnect = true;
        PhotonVoiceSettings.Instance.AutoConnect = true;
    }

    private void Start()
    {
        // Loot is created with PhotonNetwork.Instantiate and so appears on every client; only one
        // client spawns it to avoid duplicates.
        if (PhotonNetwork.isMasterClient)
            SpawnItems();
        StartCoroutine(CreatePlayer());
    }

    // Update is called once per frame
    public void Update()
    {
        // KeyDown and KeyUp fire only on the frame of the change, so transmission lasts exactly as
        // long as V is held.
        if (CF2Input.GetKeyDown(KeyCode.V))
        {
            PushToTalk(true);
        }
        else if (CF2Input.GetKeyUp(KeyCode.V))
        {
            PushToTalk(false);
        }
    }

    // Device won't automaticall change host if player go background & foreground and become host again
    // So we need to manual change host
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            ChangeHost();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            ChangeHost();
        }
    }

    private void ChangeHost()
    {
        // Hands the master role to the first other player. When the player is alone in the room,
        // nothing happens.
        if (PhotonNetwork.isMasterClient && PhotonNetwork.otherPlayers.Length > 0)
        {
            PhotonNetwork.SetMasterClient(PhotonNetwork.otherPlayers[0]);
        }
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        base.OnMasterClientSwitched(newMasterClient);
    }

    public override void OnLeftRoom()
    {
        // Clearing the reference turns PushToTalk into a no-op until SpawnPlayer assigns a new
        // recorder.
        if (voiceRecorder != null)
        {
            voiceRecorder.enabled = false;
            voiceRecorder = null;
        }
    }

    private void PushToTalk(bool toggle)
    {
        if (voiceRecorder != null)
        {
            voiceRecorder.Transmit = toggle;
            print("Are are talking = " + toggle);
        }
    }

    public override void OnDisconnectedFromPhoton()
    {
        print("Player Disconnected!");

        // Removes this player's buffered RPCs and networked objects, then returns to the main menu
        // scene.
        PhotonPlayer player = PhotonNetwork.player;
        PhotonNetwork.RemoveRPCs(player);
        PhotonNetwork.DestroyPlayerObjects(player);

        PhotonNetwork.LoadLevel("VastMainMenu");
    }

    public void DeleteLocalPlayerPosition()
    {
        // Stops the periodic save loop (and any running Respawn or CreatePlayer) so the keys are
        // not written again right after deletion. Only the local keys are removed; PlayFab data is
        // left as it is.
        StopAllCoroutines();

        if (ObscuredPrefs.HasKey("PosX"))
        {
            ObscuredPrefs.DeleteKey("PosX");
        }
        if (ObscuredPrefs.HasKey("PosY"))
        {
            ObscuredPrefs.DeleteKey("PosY");
        }
        if (ObscuredPrefs.HasKey("PosZ"))
        {
            ObscuredPrefs.DeleteKey("PosZ");
        }
    }

    public IEnumerator Respawn()
    {
        guiMaster.deathScreen.enabled = true;
        guiMaster.interactiveText.text = "Repsawn in...";

        // Count down
        int countdown = respawnTime;
        // With respawnTime 10, the text shows 10, 9, … 1, each for one second, before the player
        // is created. The earlier "Repsawn in..." text is replaced at once whenever respawnTime is
        // above 0.
        while (countdown > 0)
        {
            guiMaster.interactiveText.text = countdown.ToString();
            yield return new WaitForSeconds(1f);

            countdown--;
        }

        guiMaster.deathScreen.enabled = false;

        // Spawn player after countdown
        StartCoroutine(CreatePlayer());
    }
    
    // Create player
    private IEnumerator CreatePlayer()
    {
        Loading.Instance.ShowText("Spawning loots...");
        // Each yield lets at least one frame pass, so the loading text can be drawn before the
        // next step.
        yield return new WaitForSeconds(0f);

        Loading.Instance.ShowText("Spawning player...");
        yield return new WaitForSeconds(0f);

        // Load player position & spawn player
        LoadPlayerPosition();
    }

    /// <summary>
    /// Every branch ends in SpawnPlayer. In the server branch this happens later, inside the
    /// asynchronous PlayFab callback.
    /// </summary>
    private void LoadPlayerPosition()
    {
        Vector3 position = Vector3.zero;

        // Load player position from server
        // FOR SECURITY PURPOSES
        if (savePositionOnServer)
        {
            List<string> keys = new List<string>() { "PlayerPositionX", "PlayerPositionY", "PlayerPositionZ" };

            GetUserDataRequest request = new GetUserDataRequest()
            {
                Keys = keys
            };

            PlayFabClientAPI.GetUserData(request, result =>
            {
                print("Loading player position completed!");
                Dictionary<string, UserDataRecord> data = result.Data;

                // All three keys are needed; a partial set falls back to a random spawnpoint.
                // Invariant-culture parsing matches the format that SavePlayerPosition writes, for
                // example "12.5".
                if (data.ContainsKey("PlayerPositionX") && data.ContainsKey("PlayerPositionY") && data.ContainsKey("PlayerPositionZ"))
                {
                    position = new Vector3(float.Parse(data["PlayerPositionX"].Value, CultureInfo.InvariantCulture), float.Parse(data["PlayerPositionY"].Value, CultureInfo.InvariantCulture),
                        float.Parse(data["PlayerPositionZ"].Value, CultureInfo.InvariantCulture));
                }
                else
                {
                    position = playerSpawnpoints[Random.Range(0, playerSpawnpoints.Length)].position;
                }

                SpawnPlayer(position);
            }, error =>
            {
                print("Loading player position failed!");

                // A failed request still spawns the player, at a random spawnpoint.
                position = playerSpawnpoints[Random.Range(0, playerSpawnpoints.Length)].position;
                SpawnPlayer(position);
            });
        }
        // Load player position from local
        // FOR DEVELEPMENT PURPOSES
        else
        {
            if (ObscuredPrefs.HasKey("PosX") && ObscuredPrefs.HasKey("PosY") && ObscuredPrefs.HasKey("PosZ"))
            {
                position = new Vector3(ObscuredPrefs.GetFloat("PosX"), ObscuredPrefs.GetFloat("PosY"), ObscuredPrefs.GetFloat("PosZ"));
            }
            else
            {
                position = playerSpawnpoints[Random.Range(0, playerSpawnpoints.Length)].position;
            }

            SpawnPlayer(position);
        }
    }

    private IEnumerator SavePlayerPosition(PlayerController playerController)
    {
        // Loops until the coroutine is stopped. A save is skipped while the controller is
        // destroyed or its health is 0 or below.
        while (true)
        {
            yield return new WaitForSeconds(savePlayerPositionTime);

            if (playerController != null && playerController.health > 0)
            {
                Vector3 position = playerController.myTransform.position;
                print("Saving player position...");

                // Position saver on server
                // FOR SECURITY PURPOSES
                if (savePositionOnServer)
                {
                    // Invariant culture writes "." as the decimal separator whatever the device
                    // locale, so LoadPlayerPosition can parse the values back.
                    Dictionary<string, string> data = new Dictionary<string, string>()
                    {
                        {"PlayerPositionX", position.x.ToString(CultureInfo.InvariantCulture)},
                        {"PlayerPositionY", position.y.ToString(CultureInfo.InvariantCulture)},
                        {"PlayerPositionZ", position.z.ToString(CultureInfo.InvariantCulture)}
                    };

                    UpdateUserDataRequest request = new UpdateUserDataRequest()
                    {
                        Data = data
                    };

                    PlayFabClientAPI.UpdateUserData(request, result => { print("Saving player position completed!"); }, error => { print("Saving player position failed!"); });
                }
                // Position saver on local
                // FOR DEVELEPMENT PURPOSES
                else
                {
                    ObscuredPrefs.SetFloat("PosX", position.x);
                    ObscuredPrefs.SetFloat("PosY", position.y);
                    ObscuredPrefs.SetFloat("PosZ", position.z);
                }
            }
        }
    }

    // Spawn items on scene
    private void SpawnItems()
    {
        // Each entry gets spawnRate rolls. A roll of Random.Range(0, 101) yields 0–100 and
        // succeeds when it is at most dropChance, so dropChance 30 succeeds for 31 of 101 values.
        for (int i = 0; i < spawnItems.Length; i++)
        {
            if (spawnItems[i] == null || spawnItems[i].spawnPoints == null || spawnItems[i].spawnRate <= 0)
                continue;

            for (int j = 0; j < spawnItems[i].spawnRate; j++)
            {
                int random = Random.Range(0, 101);
                if (random <= spawnItems[i].dropChance)
                {
                    Vector3 randomPosition = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                    Transform spawnPoint = spawnItems[i].spawnPoints[Random.Range(0, spawnItems[i].spawnPoints.Length)];

                    if (spawnPoint == null)
                        continue;

                    // The offset, from -1 to 1 on each axis, is halved and then converted from the
                    // spawn point's local space, so the spawn point's rotation and scale shape the
                    // scatter.
                    randomPosition = spawnPoint.TransformPoint(randomPosition * 0.5f);

                    // An itemID of -1 spawns the prefab by itemName with no data. Otherwise the
                    // database model is used and stack, value and armor are passed in that order,
                    // which PickupItem.Awake reads as indices 0, 1 and 2.
                    if (spawnItems[i].itemID == -1)
                    {
                        PhotonNetwork.Instantiate(spawnItems[i].itemName, randomPosition, Quaternion.identity, 0);
                    }
                    else
                    {
                        Item item = ItemDatabase.Instance.GetItemByID(spawnItems[i].itemID);
                        if (item == null)
                            continue;

                        PhotonNetwork.Instantiate(item.model.name, randomPosition, Quaternion.identity, 0, new object[] { item.stack, item.value, item.armor });
                    }
                }
            }
        }
    }

    [PunRPC]
    public void SpawnPlayer(Vector3 position)
    {
        // Networked instantiation makes this client the owner of the player object.
        PlayerController playerController = PhotonNetwork.Instantiate(playerPrefab.name, position, Quaternion.identity, 0).GetComponent<PlayerController>();
        playerController.name = "My Player";

        // Update skin color for all client
        playerController.photonView.RPC("UpdateSkinColor", PhotonTargets.AllBufferedViaServer, PlayerController.skinColorIndex);

        // Update voice recorder
        voiceRecorder = playerController.GetComponent<PhotonVoiceRecorder>();
        voiceRecorder.enabled = true;

        // Save player local position
        StartCoroutine(SavePlayerPosition(playerController));

        // Load game objective
        guiMaster.LoadSettingsTime();

        // Load button settings
        guiMaster.LoadSettings();
    }

    #region PunRPC

    [PunRPC]
    public void DestroyObject(int viewID)
    {
        // The view must exist on this client; Find returns null otherwise and reading .gameObject
        // throws.
        Destroy(PhotonView.Find(viewID).gameObject);
    }

    [PunRPC]
    public void DestroyGathering(int index)
    {
        // The index names a child of Gathering, so every client must hold the same child order for
        // it to match the same object.
        Destroy(gathering.GetChild(index).gameObject);
    }

    // Initialize object on server
    [PunRPC]
    public void Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        // Only master client can instantiate object
        if (PhotonNetwork.isMasterClient)
        {
            // Scene objects belong to the room rather than to a player, so they remain after their
            // requester leaves.
            PhotonNetwork.InstantiateSceneObject(prefabName, position, rotation, group, data);
        }
        else
        {
            // A non-master client forwards the same call to the master client, which then takes
            // the first branch.
            photonView.RPC("Instantiate", PhotonTargets.MasterClient, prefabName, position, rotation, group, data);
        }
    }

    // Instantiate object locally from resources
    [PunRPC]
    public void InstantiateOwned(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        // A plain local copy loaded from a Resources path, not networked. The group and data
        // arguments are not used.
        Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
    }

    #endregion
}
