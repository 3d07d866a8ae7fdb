/*
 * Checks the player controller in a created game, covering movement, jumping, views, hunger and
 * health, picking up, looting, melee, rifle fire, reloading, armour, name tags and footsteps.
 * Input is given as command lines and frames. Collisions and triggers are sent to My Player as
 * messages, and another player is added with the player line. InFront moves a scene object along
 * the camera controller's forward direction, so the look ray falls on it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using uConstruct.Extensions.PCloudExtension;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    const string Fps = "My Player/CameraController/FPSCameraHolder/";

    static Transform InFront(string path, float distance)
    {
        Transform eye = Scenes.Find("My Player/CameraController");
        Transform target = Scenes.Find(path);
        target.position = eye.position + eye.forward * distance;
        return target;
    }

    [Fact]
    public void P1_AxesMoveAlongTheFacingTheMouseTurnsBySavedSensitivity()
    {
        Game.Menu();
        // Sensitivity is saved before the game is created, so the new player reads 1 and a mouse X
        // of 90 turns it until forward points along x.
        ObscuredPrefs.SetFloat("Sensitivity", 1);
        Game.Create();
        EngineHost.Step(5);
        PlayerController player = PlayerController.Instance;
        Vector3 start = player.transform.position;
        Game.Run("axis Mouse X 90", "", "axis Mouse X 0");
        Game.Run("axis Vertical 1", "frames 50", "hold LeftShift", "frames 50", "axis Vertical 0", "axis Horizontal 1", "frames 50");
        Vector3 moved = player.transform.position - start;
        // Facing along x, walking for 50 frames covers 1.5 units and running with LeftShift covers
        // 3.5 more. The strafe that follows moves about 0.98 along negative z.
        Assert.Equal(1.5f + 3.5f, moved.x, 0.01f);
        Assert.Equal(-0.98f, moved.z, 0.01f);
    }

    [Fact]
    public void P2_SpaceJumpsOnlyWhenGroundedAndAnEarlyReleaseCutsTheJump()
    {
        PlayerController player = Game.Play();
        Rigidbody body = player.GetComponent<Rigidbody>();
        Game.Run("hold Space", "", "release Space", "");
        Assert.Equal(0, body.velocity.y);
        Game.Run("send \"My Player\" OnCollisionStay Ground", "hold Space", "");
        // Space does nothing until a Ground collision grounds the player. The take-off speed is
        // the square root of 2 × 9.81 × maxJumpHeight, the speed that rises that high under
        // gravity. An early release drops it to the speed for minJumpHeight.
        Assert.Equal(Mathf.Sqrt(2 * 9.81f * player.maxJumpHeight), body.velocity.y, 0.01f);
        Game.Run("release Space", "");
        Assert.Equal(Mathf.Sqrt(2 * 9.81f * player.minJumpHeight), body.velocity.y, 0.01f);
    }

    [Fact]
    public void P3_TabSwapsCamerasArmsAndBody()
    {
        PlayerController player = Game.Play();
        Game.Run("key Tab");
        Assert.Equal(PlayerController.ViewMode.TPS, player.viewMode);
        Assert.Equal(new[] { false, true, false, true }, new[] { Game.Shown(Fps + "FPSCamera"), Game.Shown("My Player/CameraController/TPSCameraHolder"), Game.Shown(Fps + "FPSController/FpsArmsArmature"), Game.Shown("My Player/TPSController/TPSControllerChild") });
        Game.Run("key Tab");
        Assert.Equal(new[] { true, false, true, false }, new[] { Game.Shown(Fps + "FPSCamera"), Game.Shown("My Player/CameraController/TPSCameraHolder"), Game.Shown(Fps + "FPSController/FpsArmsArmature"), Game.Shown("My Player/TPSController/TPSControllerChild") });
    }

    [Fact]
    public void P4_HungerDrainsThenHurtsAndBothAreKeptForTheNextSession()
    {
        PlayerController player = Game.Play();
        Assert.Equal("100", Game.Text("GUIMaster/HealthText"));
        Assert.Equal(100, player.hunger, 1f);
        Game.Run("key H", "frames 1000");
        // H deals 20 damage, and 1000 frames drain hunger from 100 to 0.
        Assert.Equal(new[] { "80", "0" }, new[] { Game.Text("GUIMaster/HealthText"), Game.Text("GUIMaster/HungerText") });
        Game.Run("frames 210");
        // With hunger at 0, 210 more frames cost 4 health.
        Assert.Equal(76, player.health);
        // cut ends the session, and creating a game again restores the saved health of 76 and
        // hunger of 0.
        Game.Run("cut", "frames 3", "tap MainMenu OnCreateTapped", "frames 5");
        Assert.Equal(new[] { 76f, 0f }, new[] { PlayerController.Instance.health, PlayerController.Instance.hunger });
    }

    [Fact]
    public void P5_TheInventoryKeyFreesTheCursorAndStopsThePlayer()
    {
        PlayerController player = Game.Play();
        Vector3 start = player.transform.position;
        Game.Run("key I", "axis Vertical 1", "frames 20");
        Assert.True(Inventory.Instance.IsOpen);
        Assert.False(Game.Shown("InventoryCanvas/LootingText"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(start, player.transform.position);
        Game.Run("axis Vertical 0", "key I");
        Assert.False(Inventory.Instance.IsOpen);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void P6_FRaisesFistsOrAimsGScopesToTheAimPositionUGestures()
    {
        PlayerController player = Game.Play();
        Animator arms = Game.Get<Animator>(Fps + "FPSController");
        Game.Run("key F", "key U", "frames 20");
        // F raises the fists, setting arms layer 1 to full weight, and U fires the Gesture
        // trigger.
        Assert.Equal(1, arms.GetLayerWeight(1));
        Assert.Contains("Gesture", arms.triggers);
        player.Equip("Rifle");
        Vector3 rest = arms.transform.localPosition;
        Game.Run("key F", "key G", "frames 50");
        Assert.True(player.IsAiming);
        // With the Rifle, F then G aims, and over 50 frames the arms move to the weapon's
        // aimPosition. Pressing G again brings them back to rest.
        Assert.True(Vector3.Distance(player.EquippedWeapon.aimPosition, arms.transform.localPosition) < 0.01f);
        Game.Run("key G", "frames 50");
        Assert.True(Vector3.Distance(rest, arms.transform.localPosition) < 0.01f);
    }

    [Fact]
    public void P7_EPicksUpWhatIsLookedAtUnlessTheInventoryIsFull()
    {
        Game.Play();
        Transform food = InFront("Food", 1);
        Game.Run("");
        // With the Food one unit ahead, one frame shows the pick-up prompt. E then takes the Food
        // into slot 1, the first empty slot after the Hammer.
        Assert.Equal("Press grab to pick up the Food", Game.Text("GUIMaster/InteractiveText"));
        Game.Run("key E", "");
        Assert.True(food == null);
        Assert.Equal("Food", Game.Items("inv", 2)[1]);
        // Every slot up to MaxSlots is filled, so a second Food looked at stays in the scene.
        for (int i = 2; i < Inventory.MaxSlots; i++)
        {
            Game.Put("inv", -1, "Knife");
        }
        food = InFront("Food", 1);
        Game.Run("", "key E", "");
        Assert.False(food == null);
    }

    [Fact]
    public void P8_ELootsTheBodyLookedAt()
    {
        Game.Play();
        // Five H presses of 20 each kill the player, and 520 frames later a DeadBody clone holding
        // the Hammer is in the scene.
        Game.Run("key H", "key H", "key H", "key H", "key H", "frames 520");
        PlayerLoots body = InFront("DeadBody(Clone)", 1).GetComponent<PlayerLoots>();
        Game.Run("");
        Assert.Equal("Press grab to loot the body", Game.Text("GUIMaster/InteractiveText"));
        Game.Run("key E");
        Assert.Equal("Hammer", Game.Items("loot", 1)[0]);
        Assert.Empty(body.Items);
        // Looting empties the body into loot slot 0 and shows the looting panel in place of the
        // crafting one.
        Assert.Equal(new[] { true, false }, new[] { Game.Shown("InventoryCanvas/LootingText"), Game.Shown("InventoryCanvas/CraftingText") });
    }

    [Fact]
    public void P9_AMeleeClickOncePerAttackTimeHitsAnotherPlayerButNeverItself()
    {
        PlayerController player = Game.Play();
        Game.Run("player Bob", "drag inv/0 eq/5", "frames 50");
        player.transform.position = new Vector3(0, 0, -1);
        // From (0, 0, -1), looking down by 29 and clicking with the hammer hits Bob and spawns
        // blood.
        Game.Run("axis Mouse Y -29", "", "axis Mouse Y 0", "key Mouse0", "");
        Assert.NotNull(GameObject.Find("Blood(Clone)"));
        Game.Run("key Mouse0", "frames 20");
        // The second click comes within the attack time and adds no GotHit. After 40 more frames,
        // the third click adds a second one.
        Assert.Single(Game.Get<Animator>("Bob/TPSController").triggers, "GotHit");
        Game.Run("frames 40", "key Mouse0", "frames 20");
        Assert.Equal(2, Game.Get<Animator>("Bob/TPSController").triggers.FindAll(t => t == "GotHit").Count);

        player.transform.position = new Vector3(0, 0, -10);
        Game.Run("axis Mouse Y -90", "", "axis Mouse Y 0", "frames 110", "key Mouse0", "frames 20");
        // Aimed down at the ground with no one near, a click leaves the player's own health and
        // animator untouched.
        Assert.Equal(100, player.health);
        Assert.DoesNotContain("GotHit", Game.Get<Animator>("My Player/TPSController").triggers);
    }

    [Fact]
    public void P10_HoldingFireWhileAimingSpendsAndSavesOneRoundAShot()
    {
        PlayerController player = Game.Play();
        player.Equip("Rifle");
        Game.Run("key F", "hold Mouse0", "frames 50");
        Ammo ammo = player.EquippedWeapon.ammo;
        // Fifty frames of held fire while aiming spend 9 of 30 rounds, each playing one sound. The
        // Ammo pref stores the count as its third line.
        Assert.Equal(21, ammo.currentAmmo);
        Assert.Equal(30 - ammo.currentAmmo, player.myAudioSource.playCount);
        Assert.Equal("0\n0\n" + ammo.currentAmmo + "\n", ObscuredPrefs.GetString("Ammo").Replace("\r", ""));
        ammo.currentAmmo = 0;
        Game.Run("");
        Assert.Equal("RifleOutOfAmmo", player.myAudioSource.lastPlayed.name);
    }

    [Fact]
    public void P11_RFillsTheMagazineFromAmmoStacksAndSavesBoth()
    {
        PlayerController player = Game.Play();
        player.Equip("Rifle");
        player.EquippedWeapon.ammo.currentAmmo = 0;
        Game.Run("key R");
        Assert.Equal("RifleOutOfAmmo", player.myAudioSource.lastPlayed.name);
        Game.Put("inv", -1, "Ammo", 20);
        Game.Put("inv", 3, "Ammo", 40);
        Game.Run("key R");
        Assert.Equal(30, player.EquippedWeapon.ammo.currentAmmo);
        // The 20 rounds in slot 1 are taken first, then 10 of the 40 in slot 3, which leaves
        // Ammox30 and an empty slot 1.
        Assert.Equal(new[] { "Hammer", "", "", "Ammox30" }, Game.Items("inv", 4));
        Assert.Equal("RifleReload", player.myAudioSource.lastPlayed.name);
        // Only occupied slots are saved, each as four lines that start with slot, name and stack.
        Assert.Equal("0\nHammer\n0\n0\n3\nAmmo\n30\n0\n", ObscuredPrefs.GetString("InventoryItems").Replace("\r", ""));
        Assert.Equal("0\n0\n30\n", ObscuredPrefs.GetString("Ammo").Replace("\r", ""));
    }

    [Fact]
    public void P12_ArmorAbsorbsDamageFirst()
    {
        PlayerController player = Game.Play();
        Game.Put("inv", -1, "Jacket");
        Game.Run("drag inv/1 eq/2", "key H");
        Assert.Equal(100, player.health);
        Game.Run("key H");
        // The worn Jacket takes the whole first hit of 20, and the second hit reaches health.
        Assert.Equal(80, player.health);
    }

    [Fact]
    public void P13_AnotherPlayersNameShowsWhileItIsNear()
    {
        Game.Play();
        Game.Run("player Bob", "");
        Text name = Game.Get<Text>("Bob/PlayerText");
        Game.Run("send \"My Player\" OnTriggerExit Bob");
        Assert.False(name.enabled);
        Game.Run("send \"My Player\" OnTriggerEnter Bob");
        Assert.True(name.enabled);
        Assert.Equal("Bob", name.text);
    }

    [Fact]
    public void P14_AFootstepPlaysASoundOfTheSurfaceLastTouched()
    {
        PlayerController player = Game.Play();
        Game.Run("send \"My Player\" OnCollisionEnter Ground", "send \"My Player\" PlayFootStepSound 1");
        Assert.Equal("GroundStepLeft", player.myAudioSource.lastPlayed.name);
    }
}
