/*
 * Checks the main menu: the wipe of an older saved version on start, panel switching, creating and
 * joining rooms, the server list, the region and language dropdowns, and the shop. Rooms are added
 * to the lobby by room command lines. Purchases go straight to the shop's purchase handler through
 * Buy. Static values that a test changes, such as the default language, are set back afterwards.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Digicrafts.IAP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void M1_AnOlderSavedVersionIsWipedWithTheSavedGame()
    {
        // The old version and the saved keys are written after the scenes start but before any
        // frame runs, so the menu's start-up check finds them.
        Scenes.Start();
        ObscuredPrefs.SetString("Version", "0.1");
        ObscuredPrefs.SetString("InventoryItems", "0\nHammer\n0\n0\n");
        ObscuredPrefs.SetFloat("Sensitivity", 3);
        EngineHost.Step(2);

        Assert.Equal("0.2", ObscuredPrefs.GetString("Version"));
        Assert.False(ObscuredPrefs.HasKey("InventoryItems"));
        Assert.False(ObscuredPrefs.HasKey("Sensitivity"));
        Assert.True(PhotonNetwork.insideLobby);
    }

    static void Buy(string id)
    {
        // The purchase handler is called directly with a product whose id is the lowercase shop
        // label.
        Game.Get<Shop>("MainMenu/ShopPanel").OnIAPProcessPurchase(new IAPProduct { id = id }, "1", "receipt");
    }

    [Fact]
    public void M2_PanelButtonsShowAndHideTheirPanels()
    {
        Game.Menu();
        Game.Run("tap MainMenu OnShopTapped");
        Assert.True(Game.Shown("MainMenu/ShopPanel") && !Game.Shown("MainMenu/ServerListPanel"));
        Game.Run("tap MainMenu OnInstructionsTapped");
        Assert.True(Game.Shown("MainMenu/InstructionsPanel") && !Game.Shown("MainMenu/ShopPanel"));
        Game.Run("tap MainMenu OnMultiplayerTapped");
        Assert.True(Game.Shown("MainMenu/ServerListPanel") && !Game.Shown("MainMenu/InstructionsPanel"));
        Game.Run("tap MainMenu OnCreateServerTapped");
        Assert.True(Game.Shown("MainMenu/CreateServerPanel") && !Game.Shown("MainMenu/ServerListPanel"));
        Game.Run("tap MainMenu OnBackTapped");
        Assert.True(Game.Shown("MainMenu/ServerListPanel") && !Game.Shown("MainMenu/CreateServerPanel"));
    }

    [Fact]
    public void M3_CreateServerMakesTheRoomAndLoadsTheGame()
    {
        Game.Menu();
        Buy("serverpasswords");
        // Typing Srv with no password yields the name the room line already created, so creating
        // the room fails with an error.
        Game.Run("room Srv[a/]0[a/] 10 1", "type MainMenu/CreateServerPanel/NameField Srv", "tap MainMenu OnCreateTapped");
        EngineHost.Step(2);
        Assert.Equal("Creating room failed", Game.Text("MainMenu/ErrorText"));

        // With passwords bought, the typed password becomes part of the room name, and the slider
        // sets the room's player limit to 6.
        Game.Run("type MainMenu/CreateServerPanel/PasswordField pw", "set MainMenu/CreateServerPanel/PlayersSlider 6", "tap MainMenu OnCreateTapped");
        EngineHost.Step(5);
        Assert.Equal("Srv[a/]0[a/]pw", PhotonNetwork.room.name);
        Assert.Equal(6, PhotonNetwork.room.maxPlayers);
        Assert.NotNull(PlayerController.Instance);
    }

    [Fact]
    public void M4_ServerListShowsEveryRoomOfficialFirst()
    {
        Game.Menu();
        // Each room line gives a name, a player limit and a player count, as the 5/20 shown for
        // Off, with limit 20 and count 5, bears out.
        Game.Run("room Pub[a/]0[a/] 10 3", "room Priv[a/]0[a/]pw 8 1", "room Off[a/]1[a/] 20 5", "tap MainMenu OnRefreshServerListTapped");
        EngineHost.Step(1);
        Transform servers = Scenes.Find("MainMenu/ServerListPanel/Servers");
        Assert.Equal(3, servers.childCount);
        Text official = servers.GetChild(0).Find("ServerNameText").GetComponent<Text>();
        Assert.Equal("Off", official.text);
        // The official room heads the list in bold green.
        Assert.Equal(FontStyle.Bold, official.fontStyle);
        Assert.Equal(Color.green, official.color);
        Assert.Equal("5/20", Game.Text("MainMenu/ServerListPanel/Servers/#0/PlayersCountText"));
        Assert.False(Game.Shown("MainMenu/ServerListPanel/Servers/#1/ServerPasswordField"));
        // Only the row of the room with a password shows a password field.
        Assert.True(Game.Shown("MainMenu/ServerListPanel/Servers/#2/ServerPasswordField"));
    }

    [Fact]
    public void M5_JoinChecksThePasswordAndLoadsTheGame()
    {
        Game.Menu();
        Game.Run("room Priv[a/]0[a/]pw 8 1", "room Full[a/]0[a/] 2 2");
        EngineHost.Step(1);
        // Row #1 is the full room, 2 of 2, so joining it fails.
        Game.Run("click MainMenu/ServerListPanel/Servers/#1/JoinButton");
        EngineHost.Step(1);
        Assert.Equal("Joining room failed", Game.Text("MainMenu/ErrorText"));
        Game.Run("type MainMenu/ServerListPanel/Servers/#0/ServerPasswordField bad", "click MainMenu/ServerListPanel/Servers/#0/JoinButton");
        EngineHost.Step(1);
        Assert.Equal("Wrong Password!", Game.Text("MainMenu/ErrorText"));

        Game.Run("type MainMenu/ServerListPanel/Servers/#0/ServerPasswordField pw", "click MainMenu/ServerListPanel/Servers/#0/JoinButton");
        EngineHost.Step(5);
        Assert.Equal("Priv[a/]0[a/]pw", PhotonNetwork.room.name);
        Assert.NotNull(PlayerController.Instance);
    }

    [Fact]
    public void M6_RegionReconnectsToItsCode()
    {
        Game.Menu();
        string[] codes = { "best", "au", "cae", "eu", "jp", "asia", "sa", "us", "usw" };
        for (int i = codes.Length - 1; i >= 0; i--)
        {
            // The loading panel is shown again before each change, so the check below sees the
            // reconnect hide it.
            Scenes.Find("MainMenu/LoadingPanel").gameObject.SetActive(true);
            Game.Run("set MainMenu/RegionDropdown " + i);
            EngineHost.Step(2);
            // Dropdown index i maps to codes[i], walked from the last entry back to the first.
            Assert.Equal(codes[i], PhotonNetwork.CloudRegion);
            Assert.True(PhotonNetwork.insideLobby && !Game.Shown("MainMenu/LoadingPanel"));
        }
    }

    [Fact]
    public void M7_TheLanguageDropdownSetsTheLanguage()
    {
        Game.Menu();
        Game.Run("set MainMenu/LanguageDropdown 2");
        Assert.Equal(GameLanguage.French, GameTranslator.DefaultLanguage);
        // The default language is static, so it is set back to English for the tests that follow.
        GameTranslator.DefaultLanguage = GameLanguage.English;
    }

    [Fact]
    public void M8_TheSliderShowsThePlayersCount()
    {
        Game.Menu();
        Game.Run("set MainMenu/CreateServerPanel/PlayersSlider 14");
        Assert.Equal("14", Game.Get<InputField>("MainMenu/CreateServerPanel/PlayersCountField").text);
    }

    [Fact]
    public void S1_TheStoreStartsWithEveryProductUnpaid()
    {
        Game.Menu();
        foreach (string label in new string[] { "ChangeSkin", "NoAds", "ServerPasswords", "ExpandInventory" })
        {
            Assert.Equal("BUY", Game.Text("MainMenu/ShopPanel/" + label + "Text"));
        }
        Assert.False(Game.Shown("MainMenu/ShopPanel/ChangeSkinPanel"));
        Assert.False(Game.Get<InputField>("MainMenu/CreateServerPanel/PasswordField").interactable);
        // Starting the menu requests one interstitial ad.
        Assert.Equal(1, Area730.Admob.AdmobManager.Instance.interstitialRequests);
    }

    [Fact]
    public void S2_APurchaseIsSold()
    {
        Game.Menu();
        // The saved skin colour is set first, so buying the skin change turns it into the player's
        // colour index.
        ObscuredPrefs.SetInt("SkinColor", 2);
        foreach (string label in new string[] { "ChangeSkin", "NoAds", "ServerPasswords", "ExpandInventory" })
        {
            Buy(label.ToLower());
            Assert.Equal("SOLD", Game.Text("MainMenu/ShopPanel/" + label + "Text"));
        }
        Assert.True(Game.Shown("MainMenu/ShopPanel/ChangeSkinPanel"));
        Assert.Equal(2, PlayerController.skinColorIndex);
        Assert.True(Game.Get<InputField>("MainMenu/CreateServerPanel/PasswordField").interactable);
        // Buying the inventory expansion raises MaxSlots to 24.
        Assert.Equal(24, Inventory.MaxSlots);
    }

    [Fact]
    public void S3_TheNextPlayerWearsTheTappedSkinColor()
    {
        Game.Menu();
        // Tapping colour 2 saves it, and the player created next wears the body material at that
        // index.
        Game.Run("tap MainMenu/ShopPanel OnSkinColorTapped 2", "tap MainMenu OnCreateTapped");
        EngineHost.Step(5);
        PlayerController player = PlayerController.Instance;
        Assert.Equal(2, ObscuredPrefs.GetInt("SkinColor"));
        Assert.Same(player.bodySkinMaterials[2], player.bodySkinRenderer.material);
    }
}
