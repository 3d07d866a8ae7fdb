using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void M1_AnOlderSavedVersionIsWipedWithTheSavedGame()
    {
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
}
