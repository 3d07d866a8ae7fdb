/*
 * Exercises a networked session from joining to leaving: loading stages and loot placement, saving
 * the position locally or through PlayFab, push-to-talk, death and respawn, a lost connection,
 * master handover on pause, and removing or creating room objects. Most tests begin with Game.Menu
 * plus Join, or with Game.Play, then drive the session with EngineHost.Step or command strings
 * passed to Game.Run. ObscuredPrefs and PlayFab user data act as the save stores that the position
 * and death tests inspect.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class SessionTests
{
    /// <summary>
    /// Starts room creation, then steps until the game scene is active, giving up after nine steps
    /// so that a stalled load fails at the next assertion instead of hanging.
    /// </summary>
    static void Join()
    {
        Game.Create();
        for (int i = 0; i < 9 && EngineHost.SceneName != Scenes.Game; i++)
        {
            EngineHost.Step();
        }
    }

    [Fact]
    public void G1_LoadingFollowsTheStepsAndLootLandsAtItsSpawnPoints()
    {
        Game.Menu();
        Join();
        Assert.Equal("Spawning loots...", Game.Text("Loading/LoadingText"));
        EngineHost.Step();
        Assert.Equal("Spawning player...", Game.Text("Loading/LoadingText"));

        PickupItem[] loot = Object.FindObjectsOfType<PickupItem>();
        // Exactly two items with ID 4 must carry instantiation data 0,30,0, while ID 3 with 30,0,0
        // may appear at most once.
        Assert.Equal(2, loot.Count(p => p.itemID == 4 && p.photonView.instantiationData.SequenceEqual(new object[] { 0, 30, 0 })));
        Assert.True(loot.Count(p => p.itemID == 3 && p.photonView.instantiationData.SequenceEqual(new object[] { 30, 0, 0 })) <= 1);
        // Every spawned loot item must lie within 0.9 units of (0,0,40).
        Assert.Equal(loot.Length, loot.Count(p => Vector3.Distance(p.transform.position, new Vector3(0, 0, 40)) < 0.9f));
        Assert.NotNull(GameObject.Find("Barrel(Clone)"));

        EngineHost.Step(2);
        // The player lands on one of two spawn points, at z 0 or z 20.
        Assert.Contains(PlayerController.Instance.transform.position.z, new float[] { 0, 20 });

        Game.Menu();
        // Rejoining through the server list must give a player but no barrel left over from the
        // earlier session.
        Game.Run("room Pub[a/]0[a/] 10 3", "", "click MainMenu/ServerListPanel/Servers/#0/JoinButton", "frames 5");
        Assert.NotNull(PlayerController.Instance);
        Assert.Null(GameObject.Find("Barrel(Clone)"));
    }

    [Fact]
    public void G2_ThePlayerSpawnsAtTheSavedPositionAndKeepsSavingIt()
    {
        Game.Menu();
        ObscuredPrefs.SetFloat("PosX", 5);
        ObscuredPrefs.SetFloat("PosY", 0);
        ObscuredPrefs.SetFloat("PosZ", 7);
        // Skin index 2 is expected to show up as the BodySkin2 material.
        PlayerController.skinColorIndex = 2;
        Join();
        EngineHost.Step(3);

        PlayerController player = PlayerController.Instance;
        Assert.Equal(new Vector3(5, 0, 7), player.transform.position);
        Assert.Equal("BodySkin2", player.bodySkinRenderer.material.name);
        Assert.True(player.GetComponent<PhotonVoiceRecorder>().enabled);
        Assert.Null(GameObject.Find("Loading"));

        player.transform.position = new Vector3(1, 0, 2);
        // 160 steps give the periodic save time to write the moved position, here X 1 and Z 2.
        EngineHost.Step(160);
        Assert.Equal(1, ObscuredPrefs.GetFloat("PosX"));
        Assert.Equal(2, ObscuredPrefs.GetFloat("PosZ"));
    }

    [Fact]
    public void G2_SavePositionOnServerLoadsAndSavesThroughTheServerStore()
    {
        Game.Menu();
        Dictionary<string, string> saved = new Dictionary<string, string> { { "PlayerPositionX", "3" }, { "PlayerPositionY", "0" }, { "PlayerPositionZ", "4" } };
        PlayFabClientAPI.UpdateUserData(new UpdateUserDataRequest { Data = saved }, r => { }, e => { });
        Join();
        // Set after Join but before the three spawn steps, so the spawn reads the server values
        // 3,0,4 seeded above.
        NetworkMaster.Instance.savePositionOnServer = true;
        EngineHost.Step(3);
        Assert.Equal(new Vector3(3, 0, 4), PlayerController.Instance.transform.position);

        PlayerController.Instance.transform.position = new Vector3(6, 0, 8);
        EngineHost.Step(160);
        // The assertion reads the value that this callback writes into saved, so it holds only if
        // the callback has run by then.
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => saved["PlayerPositionX"] = r.Data["PlayerPositionX"].Value, e => { });
        Assert.Equal("6", saved["PlayerPositionX"]);
        // With server saving on, no local PosX key may be written.
        Assert.False(ObscuredPrefs.HasKey("PosX"));
    }

    [Fact]
    public void G3_HoldingVTransmitsTheVoice()
    {
        PhotonVoiceRecorder recorder = Game.Play().GetComponent<PhotonVoiceRecorder>();
        Game.Run("hold V", "");
        Assert.True(recorder.Transmit);
        Game.Run("release V", "");
        Assert.False(recorder.Transmit);
    }

    [Fact]
    public void G4_DeathLeavesABodyWithTheItemsAndRespawnsWithAHammer()
    {
        PlayerController player = Game.Play();
        Inventory.Instance.AddItem(ItemDatabase.Instance.GetItemByID(1));
        EngineHost.Step(160);
        Animator animator = player.GetComponentInChildren<Animator>();
        // Five H presses kill the player, and the destroyed player then compares equal to null
        // under Unity's equality.
        Game.Run("key H", "key H", "key H", "key H", "key H");

        Assert.True(player == null);
        Assert.Contains("IsDead", animator.triggers);
        Assert.Equal(new[] { "Hammer", "Wood" }, Object.FindObjectOfType<PlayerLoots>().Items.Select(i => i.name));
        // Death must clear the saved inventory, position, health and hunger.
        foreach (string key in new[] { "InventoryItems", "PosX", "Health", "Hunger" })
        {
            Assert.False(ObscuredPrefs.HasKey(key), key);
        }
        Assert.True(Game.Get<UnityEngine.UI.Image>("GUIMaster/DeathScreen").enabled);
        EngineHost.Step(50);
        Assert.Equal("9", Game.Text("GUIMaster/InteractiveText"));

        // After 460 more steps the death screen closes and a new player starts with a Hammer in
        // the first of two slots and the second slot empty.
        EngineHost.Step(460);
        Assert.False(Game.Get<UnityEngine.UI.Image>("GUIMaster/DeathScreen").enabled);
        Assert.NotNull(PlayerController.Instance);
        Assert.Equal(new[] { "Hammer", "" }, Game.Items("inv", 2));
    }

    [Fact]
    public void G5_ALostConnectionRemovesThePlayerAndLoadsTheMenu()
    {
        PlayerController player = Game.Play();
        Game.Run("cut", "");
        Assert.True(player == null);
        Assert.Equal(Scenes.Menu, EngineHost.SceneName);
    }

    [Fact]
    public void G6_PauseHandsTheMasterRoleToAnotherPlayer()
    {
        Game.Play();
        // A pause while Bob is present and then a regained focus leaves the master role local,
        // while a second pause hands it to Bob.
        Game.Run("send NetworkMaster OnApplicationPause true", "player Bob", "send NetworkMaster OnApplicationFocus true");
        Assert.True(PhotonNetwork.isMasterClient);
        Game.Run("send NetworkMaster OnApplicationPause true");
        Assert.Equal("Bob", PhotonNetwork.masterClient.NickName);
    }

    [Fact]
    public void G7_RoomCallsRemoveAndMakeObjects()
    {
        Game.Play();
        NetworkMaster master = NetworkMaster.Instance;
        GameObject barrel = GameObject.Find("Barrel(Clone)");
        // Removes the barrel by its view ID and gathering 0, after which Rock becomes the first
        // child of Gathering.
        Game.Run("tap NetworkMaster DestroyObject " + barrel.GetComponent<PhotonView>().viewID, "tap NetworkMaster DestroyGathering 0", "");
        Assert.True(barrel == null);
        Assert.Equal("Rock", Scenes.Find("Gathering").GetChild(0).name);

        master.Instantiate("Barrel", Vector3.one, Quaternion.identity, 0, null);
        master.InstantiateOwned("Barrel", Vector3.one, Quaternion.identity, 0, null);
        Game.Run("player Bob", "send NetworkMaster OnApplicationPause true");
        // Three create calls are made across the handover, yet exactly two barrel clones must
        // remain, and exactly one of them is runtime-instantiated with no owner.
        master.Instantiate("Barrel", Vector3.one, Quaternion.identity, 0, null);
        PhotonView[] barrels = Object.FindObjectsOfType<PhotonView>().Where(v => v.name == "Barrel(Clone)").ToArray();
        Assert.Equal(2, barrels.Length);
        Assert.Equal(1, barrels.Count(v => v.isRuntimeInstantiated && v.owner == null));
    }
}
