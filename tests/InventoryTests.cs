/*
 * Checks inventory, equipment, quick-access, crafting, building and gathering by playing through
 * Game's command lines and then reading slots, prefs and scene objects. Restart stands in for
 * quitting and coming back: the prefs are carried through a file into a new session, so several
 * tests can check what survives. Hit swings the equipped tool once per call and waits before the
 * next swing.
 */
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using uConstruct.Extensions.PCloudExtension;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests
{
    const string Crafting = "InventoryCanvas/CraftingText/CraftingPanel/";

    /// <summary>
    /// The current prefs are saved into a freshly deleted file, and that file is chosen again once
    /// the menu has started, so the new game loads what the old session left.
    /// </summary>
    static PlayerController Restart()
    {
        string file = Path.Combine(Path.GetTempPath(), "InventoryTests.prefs");
        File.Delete(file);
        PlayerPrefs.UseFile(file);
        PlayerPrefs.Save();
        Game.Menu();
        PlayerPrefs.UseFile(file);
        Game.Create();
        Game.Run("frames 5");
        return PlayerController.Instance;
    }

    static void Hit(int times)
    {
        for (int i = 0; i < times; i++)
        {
            // Waiting 110 frames after each click keeps the clicks apart, so each one counts as
            // its own swing.
            Game.Run("key Mouse0", "frames 110");
        }
    }

    [Fact]
    public void I1_SlotsAndCraftingEntriesAreBuilt()
    {
        Game.Play();
        Inventory inventory = Inventory.Instance;
        // A new player has 24 inventory, 7 equipment and 6 quick-access slots, and inventory slot
        // 11 is open while slot 12 is locked and drawn gray.
        Assert.Equal(new[] { 24, 7, 6 }, new[] { inventory.InventorySlots.Count, inventory.EquipmentSlots.Count, inventory.QuickAccessSlots.Count });
        Assert.Equal(new[] { false, true }, new[] { inventory.InventorySlots[11].IsLocked, inventory.InventorySlots[12].IsLocked });
        Assert.Equal(Color.gray, Game.Get<Image>("inv/12").color);
        Assert.Equal(2, Scenes.Find(Crafting + "WeaponsButton/WeaponsScrollView/Viewport/Content").childCount);
        string entry = Crafting + "ToolsButton/ToolsScrollView/Viewport/Content/#0/";
        Assert.Equal("HammerIcon", Game.Get<Image>(entry + "IconImage").sprite.name);
        Assert.Equal("1x", Game.Text(entry + "Requirements/#1/AmountText"));
    }

    [Fact]
    public void I2_AStackTopsUpItsNameThenTakesTheFirstEmptySlot()
    {
        Game.Play();
        // Wood 45 in slot 2 plus 10 more gives this: slot 2 tops up to 50 and the 5 left over go
        // to slot 1, the first empty slot, because slot 0 holds the starting Hammer.
        Game.Put("inv", 2, "Wood", 45);
        Item wood = ItemDatabase.Instance.GetItemByName("Wood");
        wood.stack = 10;
        Inventory.Instance.AddItem(wood);
        Assert.Equal(new[] { "Hammer", "Woodx5", "Woodx50" }, Game.Items("inv", 3));
        // The saved list holds the slot index, name and stack on separate lines, so slot 1 with 5
        // Wood appears as 1, Wood, 5.
        Assert.Contains("1\nWood\n5\n", ObscuredPrefs.GetString("InventoryItems").Replace("\r", ""));
    }

    [Fact]
    public void I3_I5_EquippedItemsAreHeldAndWornAgainAfterARestart()
    {
        Game.Play();
        Game.Put("inv", 1, "Jacket");
        Game.Put("inv", 2, "Knife");
        Game.Run("drag inv/0 eq/5", "drag inv/1 eq/2", "drag inv/2 qa/0");
        PlayerController player = Restart();
        Assert.Equal(new[] { "", "", "Jacket", "", "", "Hammer", "" }, Game.Items("eq", 7));
        Assert.Equal("Knife", Game.Items("qa", 1)[0]);
        Assert.Equal("Hammer", player.EquippedWeapon.weaponName);
        Assert.True(player.equipment.Find("Body/Jacket").gameObject.activeSelf);

        Game.Run("drag eq/5 inv/0", "drag eq/2 inv/1");
        Assert.False(player.IsHoldingWeapon);
        Assert.False(player.equipment.Find("Body/Jacket").gameObject.activeSelf);
    }

    [Fact]
    public void I4_DragMovesMergesSwapsAndRefuses()
    {
        Game.Play();
        Game.Put("inv", 1, "Wood", 40);
        Game.Put("inv", 2, "Wood", 20);
        Game.Put("inv", 3, "Knife");
        Inventory.Instance.AddLootingItems(1);
        Game.Put("loot", 0, "Wood", 4);
        // Traced: 20 Wood onto 40 fills slot 1 to 50 and leaves 10 in slot 2. The Knife moves to
        // slot 4, then swaps with those 10 Wood. The move onto locked slot 12 and Wood onto
        // equipment slot 5 are refused. The 4 looted Wood join the 10 to make 14.
        Game.Run("drag inv/2 inv/1", "drag inv/3 inv/4", "drag inv/4 inv/2", "drag inv/2 inv/12", "drag inv/1 eq/5", "drag loot/0 inv/4");
        Assert.Equal(new[] { "Hammer", "Woodx50", "Knife", "", "Woodx14" }, Game.Items("inv", 5));
        Assert.True(Inventory.Instance.InventorySlots[12].IsEmpty && Inventory.Instance.EquipmentSlots[5].IsEmpty);
    }

    [Fact]
    public void I6_AQuickAccessClickHoldsUsesOrWears()
    {
        PlayerController player = Game.Play();
        Game.Put("qa", 0, "Knife");
        Game.Put("qa", 1, "Food");
        Game.Put("qa", 2, "Jacket");
        // Clicking the first child of each quick-access slot holds the Knife, eats the Food so
        // that its slot empties, and wears the Jacket.
        Game.Run("click qa/0/#0", "click qa/1/#0", "click qa/2/#0", "");
        Assert.Equal("Knife", player.EquippedWeapon.weaponName);
        Assert.InRange(player.hunger, 99, 100);
        Assert.True(player.equipment.Find("Body/Jacket").gameObject.activeSelf);
        Assert.True(Inventory.Instance.QuickAccessSlots[1].IsEmpty);
        Game.Put("inv", 1, "Rifle");
        Game.Run("drag inv/1 qa/0", "click qa/0/#0", "click inv/1/#0", "");
        Assert.Equal("Rifle", player.EquippedWeapon.weaponName);
    }

    [Fact]
    public void I7_UsedItemsReloadFeedHealAndStayGoneAfterARestart()
    {
        PlayerController player = Game.Play();
        Game.Put("inv", 1, "Rifle");
        Game.Put("qa", 0, "Ammo", 30);
        Game.Put("qa", 1, "Food");
        Game.Put("qa", 2, "Medicine");
        Game.Run("drag inv/1 eq/5");
        // With 26 rounds loaded, the 30-round Ammo stack refills the magazine to 30 and keeps 26.
        // After ModifyHealth(50, false), the Food brings health to 80 and the Medicine brings it
        // to 100.
        player.EquippedWeapon.ammo.currentAmmo = 26;
        player.ModifyHealth(50, false);
        Game.Run("click qa/0/#0", "click qa/1/#0");
        Assert.Equal(30, player.EquippedWeapon.ammo.currentAmmo);
        Assert.Equal(80, player.health);
        Game.Run("click qa/2/#0");
        Assert.Equal(100, player.health);
        Restart();
        Assert.Equal(new[] { "Ammox26", "", "" }, Game.Items("qa", 3));
    }

    [Fact]
    public void I8_DroppingPutsTheModelBeforeThePlayer()
    {
        PlayerController player = Game.Play();
        Game.Put("inv", 1, "Knife");
        Game.Run("tap inv/1/#0 DropItem", "");
        Assert.Equal(player.transform.position + player.transform.forward * 2, GameObject.Find("Knife").transform.position);
        Assert.True(Inventory.Instance.InventorySlots[1].IsEmpty);
    }

    [Fact]
    public void I9_CraftingTakesTheRequirementsInSlotOrder()
    {
        Game.Play();
        string button = Crafting + "ToolsButton/ToolsScrollView/Viewport/Content/#0/CraftButton";
        Game.Put("inv", 1, "Wood", 1);
        Game.Put("inv", 2, "Stone", 3);
        Game.Run("click " + button);
        // Wood 1 and Stone 3 are not enough, so nothing is crafted. Once 5 more Wood sit in slot
        // 3, the Hammer takes 2 Wood in slot order (the 1 in slot 1, then 1 from slot 3) and 1
        // Stone, and lands in the freed slot 1.
        Assert.Equal(new[] { "Hammer", "Woodx1", "Stonex3", "" }, Game.Items("inv", 4));
        Game.Put("inv", 3, "Wood", 5);
        Game.Run("click " + button);
        Assert.Equal(new[] { "Hammer", "Hammer", "Stonex2", "Woodx4" }, Game.Items("inv", 4));
        // Slots 4 to 11 are filled and slot 12 is locked, so a third Hammer has no room and the
        // Wood is left untouched.
        for (int i = 4; i < 12; i++)
        {
            Game.Put("inv", i, "Knife");
        }
        Game.Run("click " + button, "tap InventoryCanvas OnWeaponsButtonClicked");
        Assert.Equal("Woodx4", Game.Items("inv", 4)[3]);
        Assert.True(Game.Shown(Crafting + "WeaponsButton/WeaponsScrollView"));
        Assert.False(Game.Shown(Crafting + "ToolsButton/ToolsScrollView"));
    }

    [Fact]
    public void I10_ExpandUnlocksAndUpdateSlotsRecolours()
    {
        Game.Play();
        // ExpandInventory 14 unlocks slot 13 but leaves it gray until UpdateSlots redraws it
        // white, while slot 14 stays locked and gray.
        Game.Run("tap InventoryCanvas ExpandInventory 14");
        Assert.False(Inventory.Instance.InventorySlots[13].IsLocked);
        Assert.Equal(Color.gray, Game.Get<Image>("inv/13").color);
        Game.Run("tap InventoryCanvas UpdateSlots");
        Assert.Equal(new[] { Color.white, Color.gray }, new[] { Game.Get<Image>("inv/13").color, Game.Get<Image>("inv/14").color });
    }

    [Fact]
    public void I11_HoverShowsTheHoveredIcon()
    {
        Game.Play();
        Game.Run("key I", "hover inv/0");
        Assert.Equal("HammerHoveredIcon", Game.Get<Image>("inv/0/#0").sprite.name);
        Game.Run("hover inv/0 off");
        Assert.Equal("HammerIcon", Game.Get<Image>("inv/0/#0").sprite.name);
    }

    [Fact]
    public void I12_LoadedAmmoIsRestoredAfterARestart()
    {
        Game.Play();
        Game.Put("inv", 1, "Rifle");
        // With the Rifle equipped and aimed, 20 frames of held fire spend some but not all of its
        // rounds.
        Game.Run("drag inv/1 eq/5", "key F", "hold Mouse0", "frames 20", "release Mouse0", "");
        int left = PlayerController.Instance.weapons[2].ammo.currentAmmo;
        Assert.InRange(left, 1, 29);
        Assert.Equal(left, Restart().weapons[2].ammo.currentAmmo);
    }

    [Fact]
    public void B1_AWallIsPreviewedPlacedAndKnockedDown()
    {
        PlayerController player = Game.Play();
        PlayerBuilding building = player.GetComponent<PlayerBuilding>();
        Game.Put("inv", 1, "Wall");
        Game.Run("drag inv/1 eq/5", "");
        // The preview's ray meets no collider, so the preview floats FreeDistance, 3 units, along
        // the ray, which gives the asserted offset of (0, 1.6, 3) from the player.
        Assert.Equal(new Vector3(0, 1.6f, 3) + player.transform.position, building.currentBuilding.transform.position);
        Game.Run("drag eq/5 inv/1", "");
        Assert.True(building.currentBuilding == null);
        Game.Run("drag inv/1 eq/5", "", "key Mouse0");
        PhotonCloudBuilding wall = GameObject.Find("Wall(Clone)").GetComponent<PhotonCloudBuilding>();
        Assert.True(Inventory.Instance.EquipmentSlots[5].IsEmpty);

        wall.health = 20;
        Game.Run("drag inv/0 eq/5", "axis Vertical 1", "frames 20", "axis Vertical 0", "frames 40");
        Hit(1);
        // After walking up to the wall, one hammer hit takes its health from 20 to 5. The next hit
        // brings it to 0 or below, so ReceiveNetworkedHealth destroys the wall, which Unity's ==
        // null then reports.
        Assert.Equal(5, wall.health);
        Hit(1);
        Assert.True(wall == null);
    }

    [Fact]
    public void B2_TheTreeNeedsTheHammerAndGoesAfterThreeHitsTheRockTakesAnyHit()
    {
        PlayerController player = Game.Play();
        player.transform.position = new Vector3(8, 0, 0);
        Game.Run("axis Mouse X 45", "", "axis Mouse X 0", "key F", "frames 110");
        Hit(1);
        Assert.Equal("", Game.Items("inv", 2)[1]);
        Game.Run("drag inv/0 eq/5", "frames 50");
        Hit(3);
        // With the hammer equipped, three hits give 15 Wood into slot 0, which was emptied when
        // the hammer moved. They also remove the tree, so Rock is the first child left under
        // Gathering.
        Assert.Equal("Woodx15", Game.Items("inv", 1)[0]);
        Assert.Equal("Rock", Scenes.Find("Gathering").GetChild(0).name);

        player.transform.position = new Vector3(-8, 0, 0);
        Game.Run("axis Mouse X -90", "", "axis Mouse X 0");
        Hit(1);
        Assert.Equal("Stonex2", Game.Items("inv", 2)[1]);
    }
}
