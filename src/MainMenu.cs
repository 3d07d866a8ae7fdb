/*
 * Drives the main menu over Photon. Start clears local saves when the stored version differs, then
 * connects to the best cloud region. Changing region disconnects, and the disconnect callback
 * reconnects to the chosen region. Room names pack the display name, an official flag and a
 * password, joined by "[a/]". PopulateServer splits them for each list entry, and OnJoinTapped
 * rebuilds the full name to join; joining a room loads the game scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenu : Photon.PunBehaviour
{
    public bool isOfficialServer;
    public GameObject loadingPanel;

    public GameObject createServerPanel;
    public GameObject serverListPanel;
    public GameObject shopPanel;
    public GameObject instuctionsPanel;
    public Transform serverPrefab;
    public Transform serversParent;
    public InputField serverNameInputField;
    public InputField serverPasswordInputField;
    public InputField playersCountInputField;
    public Slider playersCountSlider;
    public Text errorText;
    /// <summary>
    /// VERSION is both the Photon game version and the save version that HandleVersion compares.
    /// Changing it separates clients by version and wipes local saves.
    /// </summary>
    public string VERSION = "0.2";
    public Color officialServerColor = Color.green;

    /// <summary>
    /// Keeps the enum's default value until OnRegionChanged sets it. OnDisconnectedFromPhoton reads
    /// it to choose where to reconnect.
    /// </summary>
    ServerRegion serverRegion;

    void Start()
    {
        // The version check runs before connecting, so saves from another version are removed
        // first.
        HandleVersion();
        // With autoJoinLobby set, room list updates reach OnReceivedRoomListUpdate. With
        // automaticallySyncScene set, the master's LoadLevel moves the other clients into the same
        // scene.
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.automaticallySyncScene = true;
        PhotonNetwork.ConnectToBestCloudServer(VERSION);
    }

    void Update()
    {
    }

    #region DROPDOWNS_HANDLER
    public void OnRegionChanged(Dropdown dropDown)
    {
        // The dropdown index is cast straight to ServerRegion, so the option order must match the
        // enum order. The disconnect that follows triggers the reconnect to the new region.
        serverRegion = (ServerRegion)dropDown.value;
        PhotonNetwork.Disconnect();
    }

    public void OnLanguageChanged(Dropdown dropDown)
    {
        // Each option becomes a single bit: index 0 gives 1 and index 2 gives 4. GameLanguage
        // values must therefore be powers of two in option order.
        GameTranslator.DefaultLanguage = (GameLanguage)(1 << dropDown.value);
    }
    #endregion DROPDOWNS_HANDLER
    #region PHOTON_CALLBACKS
    public override void OnDisconnectedFromPhoton()
    {
        // Every disconnect reconnects here, not only region changes. A value with no case leaves
        // the client disconnected.
        switch (serverRegion)
        {
            case ServerRegion.Best:
                PhotonNetwork.ConnectToBestCloudServer(VERSION);
                break;
            case ServerRegion.Australia:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.au, VERSION);
                break;
            case ServerRegion.Canada:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.cae, VERSION);
                break;
            case ServerRegion.Europe:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, VERSION);
                break;
            case ServerRegion.Japan:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.jp, VERSION);
                break;
            case ServerRegion.Singapore:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.asia, VERSION);
                break;
            case ServerRegion.SouthAmerica:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.sa, VERSION);
                break;
            case ServerRegion.USEeast:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.us, VERSION);
                break;
            case ServerRegion.USWest:
                PhotonNetwork.ConnectToRegion(CloudRegionCode.usw, VERSION);
                break;
        }
        loadingPanel.SetActive(false);
    }

    public override void OnJoinedLobby()
    {
        print("Joined lobby");
    }

    public override void OnReceivedRoomListUpdate()
    {
        ListAllServers();
    }

    public override void OnJoinedRoom()
    {
        print("You joined room");
        // The construction entity manager is notified before the game scene starts loading.
        uConstruct.Extensions.PCloudExtension.PhotonCloudEntitiesManager.instance.OnJoinedRoom();
        PhotonNetwork.LoadLevel("TheGame");
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        ShowErrorText("Creating room failed");
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        ShowErrorText("Joining room failed");
    }
    #endregion

    #region BUTTON_HANDLER
    public void OnMultiplayerTapped()
    {
        serverListPanel.SetActive(true);
        shopPanel.SetActive(false);
        instuctionsPanel.SetActive(false);
        createServerPanel.SetActive(false);
    }

    public void OnShopTapped()
    {
        shopPanel.SetActive(true);
        serverListPanel.SetActive(false);
        instuctionsPanel.SetActive(false);
        createServerPanel.SetActive(false);
    }

    public void OnInstructionsTapped()
    {
        instuctionsPanel.SetActive(true);
        shopPanel.SetActive(false);
        serverListPanel.SetActive(false);
        createServerPanel.SetActive(false);
    }

    public void OnCreateServerTapped()
    {
        createServerPanel.SetActive(true);
        serverListPanel.SetActive(false);
    }

    public void OnRefreshServerListTapped()
    {
        ListAllServers();
    }

    public void OnCreateTapped()
    {
        // The slider value is truncated to a byte for MaxPlayers.
        RoomOptions options = new RoomOptions() { IsOpen = true, IsVisible = true, MaxPlayers = (byte)playersCountSlider.value };
        // For example, "Base" with the official flag and password "pw" becomes "Base[a/]1[a/]pw".
        // With no password it becomes "Base[a/]1[a/]", which keeps three parts.
        string serverName = serverNameInputField.text + "[a/]" + (isOfficialServer ? "1" : "0") + "[a/]" + serverPasswordInputField.text;
        PhotonNetwork.CreateRoom(serverName, options, TypedLobby.Default);
        errorText.text = string.Empty;
        loadingPanel.SetActive(true);
    }

    public void OnBackTapped()
    {
        createServerPanel.SetActive(false);
        serverListPanel.SetActive(true);
    }

    public void OnPlayersCountValueChanged(int value)
    {
        // The value argument is ignored; the label is read from the slider.
        playersCountInputField.text = playersCountSlider.value.ToString();
    }
    #endregion BUTTON_HANDLER
    #region SERVER_LIST
    void ListAllServers()
    {
        // The list is rebuilt from scratch on every room list update, refresh or error.
        ClearAllServers();
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        if (rooms != null && rooms.Length > 0)
        {
            for(int i = 0; i < rooms.Length; i++)
            {
                Transform server = Instantiate(serverPrefab, serversParent.position, Quaternion.identity);
                PopulateServer(server, rooms[i]);
            }
        }
    }

    void ClearAllServers()
    {
        foreach(Transform child in serversParent)
        {
            Destroy(child.gameObject);
        }
    }

    void PopulateServer(Transform server, RoomInfo info)
    {
        server.SetParent(serversParent, false);
        server.gameObject.SetActive(true);
        Button joinButton = server.FindChild("JoinButton").GetComponent<Button>();
        InputField serverPasswordInputField = server.FindChild("ServerPasswordField").GetComponent<InputField>();
        // "Base[a/]1[a/]pw" splits into "Base", "1" and "pw". A room name with fewer than two
        // separators throws IndexOutOfRangeException on the lines below.
        string[] serverNameString = info.name.Split(new string[] { "[a/]" }, System.StringSplitOptions.None);
        string serverName = serverNameString[0];
        string isOfficialServer = serverNameString[1];
        string serverPassword = serverNameString[2];
        // An empty third part marks a public room, so its password field is hidden.
        bool isPrivate = !string.IsNullOrEmpty(serverPassword);
        serverPasswordInputField.gameObject.SetActive(isPrivate);

        Text serverText = server.FindChild("ServerNameText").GetComponent<Text>();
        serverText.text = serverName;
        if (isOfficialServer == "1")
        {
            serverText.color = officialServerColor;
            serverText.fontStyle = FontStyle.Bold;
            // Official servers are moved to the top of the list.
            server.SetAsFirstSibling(); 
        }
        server.FindChild("PlayersCountText").GetComponent<Text>().text = info.playerCount + "/" + info.maxPlayers;
        // The lambda captures this entry's own values, so each join button joins its own room.
        EventHelper.ListenToEvent(joinButton, EventTriggerType.PointerClick, (eventData) => { OnJoinTapped(serverPasswordInputField, serverName, isOfficialServer, serverPassword, isPrivate); });
    }
    #endregion
    #region EVENTS
    void OnJoinTapped(InputField serverPasswordInputField, string serverName, string isOfficialServer, string serverPassword, bool isPrivate)
    {
        if (isPrivate)
        {
            // A private room is joined only if the typed text equals the stored password. The room
            // name is then rebuilt exactly as OnCreateTapped built it.
            if (!string.IsNullOrEmpty(serverPasswordInputField.text) && serverPasswordInputField.text == serverPassword)
                JoinServer(serverName + "[a/]" + isOfficialServer + "[a/]" + serverPassword);
            else
                ShowErrorText("Wrong Password!");
        }

        else
            JoinServer(serverName + "[a/]" + isOfficialServer + "[a/]");
    }

    void JoinServer(string serverName)
    {
        errorText.text = string.Empty;
        loadingPanel.SetActive(true);
        PhotonNetwork.JoinRoom(serverName);
    }
    #endregion
    /// <summary>
    /// Hides the loading panel, shows the message and refreshes the list, so failed attempts bring
    /// back an up-to-date server list.
    /// </summary>
    void ShowErrorText(string text)
    {
        loadingPanel.SetActive(false);
        errorText.text = text;
        ListAllServers();
    }

    void HandleVersion()
    {
        // A missing or different Version key clears the saves and stores the current VERSION. A
        // matching key leaves the saves untouched.
        if (ObscuredPrefs.HasKey("Version"))
        {
            string version = ObscuredPrefs.GetString("Version");
            if (version != VERSION)
            {
                DeleteAllSave();
                ObscuredPrefs.SetString("Version", VERSION);
            }
        }

        else
        {
            DeleteAllSave();
            ObscuredPrefs.SetString("Version", VERSION); 
        }
    }

    /// <summary>
    /// Deletes each listed save key separately: inventory, equipment, quick access, position,
    /// health, hunger and graphics and input settings. Keys not named here are kept.
    /// </summary>
    void DeleteAllSave()
    {
        if (ObscuredPrefs.HasKey("InventoryItems"))
            ObscuredPrefs.DeleteKey("InventoryItems");
        if (ObscuredPrefs.HasKey("EquipmentItems"))
            ObscuredPrefs.DeleteKey("EquipmentItems");
        if (ObscuredPrefs.HasKey("QuickAccessItems"))
            ObscuredPrefs.DeleteKey("QuickAccessItems");
        if (ObscuredPrefs.HasKey("PosX"))
            ObscuredPrefs.DeleteKey("PosX");
        if (ObscuredPrefs.HasKey("PosY"))
            ObscuredPrefs.DeleteKey("PosY");
        if (ObscuredPrefs.HasKey("PosZ"))
            ObscuredPrefs.DeleteKey("PosZ");
        if (ObscuredPrefs.HasKey("Health"))
            ObscuredPrefs.DeleteKey("Health");
        if (ObscuredPrefs.HasKey("Hunger"))
            ObscuredPrefs.DeleteKey("Hunger");
        if (ObscuredPrefs.HasKey("BloomEnabled"))
            ObscuredPrefs.DeleteKey("BloomEnabled");
        if (ObscuredPrefs.HasKey("ColorEnabled"))
            ObscuredPrefs.DeleteKey("ColorEnabled");
        if (ObscuredPrefs.HasKey("FogEnabled"))
            ObscuredPrefs.DeleteKey("FogEnabled");
        if (ObscuredPrefs.HasKey("GrassEnabled"))
            ObscuredPrefs.DeleteKey("GrassEnabled");
        if (ObscuredPrefs.HasKey("QualityLevel"))
            ObscuredPrefs.DeleteKey("QualityLevel");
        if (ObscuredPrefs.HasKey("Sensitivity"))
            ObscuredPrefs.DeleteKey("Sensitivity");
        if (ObscuredPrefs.HasKey("DrawDistance"))
            ObscuredPrefs.DeleteKey("DrawDistance");
        if (ObscuredPrefs.HasKey("FogDensity"))
            ObscuredPrefs.DeleteKey("FogDensity");
        if (ObscuredPrefs.HasKey("HalfResEnabled"))
            ObscuredPrefs.DeleteKey("HalfResEnabled");
        if (ObscuredPrefs.HasKey("OriginalWidth"))
            ObscuredPrefs.DeleteKey("OriginalWidth");
        if (ObscuredPrefs.HasKey("OriginalHeight"))
            ObscuredPrefs.DeleteKey("OriginalHeight");
    }
}
