// The engine's host part: the prefabs, the item database and the two scenes, built with the
// names and hierarchies the game's scripts look up. Art is blank: named placeholders only.
using System;
using Area730.Admob;
using Digicrafts.IAP;
using RootMotion.FinalIK;
using uConstruct.Extensions.PCloudExtension;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// These names register and load the scenes; Program compares the loaded scene's name with
    /// Game.
    /// </summary>
    public const string Menu = "VastMainMenu";
    public const string Game = "TheGame";
    /// <summary>
    /// Pickups and the dead body sit on this layer, and the player's interactive mask is 1 &lt;&lt;
    /// 8 = 256.
    /// </summary>
    public const int InteractiveLayer = 8;

    /// <summary>
    /// Filled by BuildPrefabs and handed to the ItemDatabase in BuildGame. An item's index is its
    /// id: pickups, gathering spots and spawn entries all refer to items by that index.
    /// </summary>
    static Item[] items;

    // Clears the engine and the services, registers the prefabs and scenes and opens the menu.
    public static void Start()
    {
        // Static state outlives scene loads, so it is reset here: 12 inventory slots, skin 0, not
        // paused.
        EngineHost.Reset();
        PhotonNetwork.Reset();
        PlayFab.PlayFabClientAPI.Reset();
        PlayerController.skinColorIndex = 0;
        Inventory.MaxSlots = 12;
        GUIMaster.isPaused = false;
        // Prefabs are built before any scene is registered or loaded, since the scene builders
        // look prefabs up by name and read the items array.
        EngineHost.Build(BuildPrefabs);
        EngineHost.RegisterScene(Menu, BuildMenu);
        EngineHost.RegisterScene(Game, BuildGame);
        // The menu scene is opened last, once both scenes are registered.
        EngineHost.LoadScene(Menu);
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // With worldPositionStays false the object keeps its local values under the parent. A null
        // parent makes it a scene root, which is where Find starts.
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // The RectTransform is given at creation so the object has it in place of a plain
        // Transform; Show then prints no world position for UI objects.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Ui(name, parent, typeof(T)).GetComponent<T>();
    }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        // A blank asset that carries only its name, which is what Show prints.
        return new T { name = name };
    }

    static GameObject Prefab(GameObject go)
    {
        // Registers a built object as a prefab, whereas the string overload below loads a
        // registered one by name.
        return EngineHost.RegisterPrefab(go);
    }

    static GameObject Prefab(string name)
    {
        return Resources.Load<GameObject>(name);
    }

    static GameObject Networked(string name, float radius, string tag, int layer)
    {
        GameObject go = Make(name, null, typeof(PhotonView));
        go.tag = tag;
        go.layer = layer;
        // Only a positive radius adds a Collider, so Blood, Bullet and Decal get none.
        if (radius > 0)
            go.AddComponent<Collider>().radius = radius;
        return Prefab(go);
    }

    static Item NewItem(string name, string tag, ItemType type, CraftingType craftingType, int stack, int maxStack, int value, int armor, params object[] requirements)
    {
        Item item = new Item { name = name, tag = tag, type = type, craftingType = craftingType, stack = stack, maxStack = maxStack, value = value, armor = armor };
        item.normalIcon = Asset<Sprite>(name + "Icon");
        item.hoveredIcon = Asset<Sprite>(name + "HoveredIcon");
        // Requirements come in pairs of name and amount, so the count is half the array; an odd
        // trailing entry is dropped by integer division, and a pair given in the wrong order fails
        // its cast. Example: Hammer's "Wood", 2, "Stone", 1 gives Wood ×2 and Stone ×1, each with
        // an icon named after the needed item.
        item.craftingRequirements = new CraftingRequirement[requirements.Length / 2];
        for (int i = 0; i < item.craftingRequirements.Length; i++)
        {
            string needed = (string)requirements[i * 2];
            item.craftingRequirements[i] = new CraftingRequirement { name = needed, amount = (int)requirements[i * 2 + 1], icon = Asset<Sprite>(needed + "Icon") };
        }
        return item;
    }

    static void BuildPrefabs()
    {
        // Ids by index: 0 Hammer, 1 Wood, 2 Stone, 3 Ammo, 4 Food, 5 Medicine, 6 Knife, 7 Rifle, 8
        // Jacket, 9 Wall. The numbers are stack, max stack, value and armor, so Food has value 30
        // and the Jacket armor 20.
        items = new Item[]
        {
            NewItem("Hammer", "Tool", ItemType.Equip, CraftingType.Tool, 0, 0, 0, 0, "Wood", 2, "Stone", 1),
            NewItem("Wood", "Resource", ItemType.Crafting, CraftingType.None, 1, 50, 0, 0),
            NewItem("Stone", "Resource", ItemType.Crafting, CraftingType.None, 1, 50, 0, 0),
            NewItem("Ammo", "Ammo", ItemType.Use, CraftingType.None, 30, 90, 0, 0),
            NewItem("Food", "Food", ItemType.Use, CraftingType.None, 0, 0, 30, 0),
            NewItem("Medicine", "Medicine", ItemType.Use, CraftingType.None, 0, 0, 40, 0),
            NewItem("Knife", "Weapon", ItemType.Equip, CraftingType.Weapon, 0, 0, 0, 0, "Wood", 1, "Stone", 2),
            NewItem("Rifle", "Weapon", ItemType.Equip, CraftingType.Weapon, 0, 0, 0, 0, "Wood", 5, "Stone", 5),
            NewItem("Jacket", "Cloth", ItemType.Body, CraftingType.Cloth, 0, 0, 0, 20, "Wood", 3),
            NewItem("Wall", "Building", ItemType.Equip, CraftingType.Build, 0, 0, 0, 0, "Wood", 4)
        };
        for (int i = 0; i < items.Length; i++)
        {
            // Example: item 1 gets "WoodPickup", tagged Pickable on layer 8 with radius 0.3 and
            // itemID 1, and becomes the item's model.
            GameObject pickup = Networked(items[i].name + "Pickup", 0.3f, "Pickable", InteractiveLayer);
            pickup.AddComponent<PickupItem>().itemID = i;
            items[i].model = pickup;
        }

        Networked("Barrel", 0.5f, "Untagged", 0);
        Networked("Blood", 0, "Untagged", 0);
        Networked("Bullet", 0, "Untagged", 0);
        Networked("Decal", 0, "Untagged", 0);
        Prefab(Make("MuzzleFlash", null));
        // The dead body is tagged Player and sits on the interactive layer, and it carries
        // PlayerLoots.
        Networked("DeadBody", 0.5f, "Player", InteractiveLayer).AddComponent<PlayerLoots>();
        // This "Wall" prefab is what BuildPlayer hands to PlayerBuilding; item 9's model is the
        // separate "WallPickup".
        GameObject wall = Networked("Wall", 1f, "Untagged", 0);
        wall.AddComponent<PhotonCloudBuilding>();

        GameObject slot = Prefab(Ui("InventorySlot", null, typeof(Image), typeof(InventorySlot)));
        Prefab(Ui("EquipmentSlot", null, typeof(Image), typeof(EquipmentSlot)));
        Prefab(Ui("QuickAccessSlot", null, typeof(Image), typeof(QuickAccessSlot)));
        Prefab(Ui("LootingSlot", null, typeof(Image), typeof(LootingSlot)));
        GameObject item = Prefab(Ui("InventoryItem", null, typeof(Image), typeof(CanvasGroup), typeof(ItemData)));
        // The item prefab has a CountText child, the crafting prefab has IconImage, Requirements
        // and CraftButton children, and the requirement prefab has an AmountText child.
        Ui("CountText", item.transform, typeof(Text));
        GameObject crafting = Prefab(Ui("CraftingItem", null));
        Ui("IconImage", crafting.transform, typeof(Image));
        Ui("Requirements", crafting.transform);
        Ui("CraftButton", crafting.transform, typeof(Image), typeof(Button));
        GameObject requirement = Prefab(Ui("CraftingRequirement", null, typeof(Image)));
        Ui("AmountText", requirement.transform, typeof(Text));

        // The player goes last because it loads by name prefabs registered above: Wall, DeadBody,
        // Blood, Decal, MuzzleFlash and Bullet.
        BuildPlayer();
    }

    static void BuildPlayer()
    {
        GameObject player = Networked("Player", 1f, "Player", 0);
        // A radius 1 collider centred one unit up.
        player.GetComponent<Collider>().center = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioListener>();
        // The voice recorder starts disabled.
        player.AddComponent<PhotonVoiceRecorder>().enabled = false;
        PlayerController controller = player.AddComponent<PlayerController>();
        player.AddComponent<PlayerBuilding>().buildings = new GameObject[] { Prefab("Wall") };
        Transform root = player.transform;

        // Eye height 1.6 equals CameraController's default heightOffset. Its Initialize finds the
        // two camera holders under it and takes its yaw from this player root.
        Transform cameraController = Make("CameraController", root, typeof(CameraController)).transform;
        cameraController.localPosition = new Vector3(0, 1.6f, 0);
        Transform fpsHolder = Make("FPSCameraHolder", cameraController).transform;
        Make("FPSCamera", fpsHolder, typeof(Camera));
        Transform fpsController = Make("FPSController", fpsHolder, typeof(Animator), typeof(WeaponSwayScript)).transform;
        Transform arms = Make("FpsArmsArmature", fpsController).transform;
        // The third-person camera sits 0.5 up and 3 behind its holder.
        Make("TPSCamera", Make("TPSCameraHolder", cameraController).transform, typeof(Camera)).transform.localPosition = new Vector3(0, 0.5f, -3);

        Transform tpsController = Make("TPSController", root, typeof(Animator), typeof(AimIK), typeof(LookAtIK)).transform;
        Transform tpsChild = Make("TPSControllerChild", tpsController).transform;
        Make("PlayerSounds", root, typeof(AudioSource));
        controller.equipment = Make("Equipment", root).transform;
        // The Jacket model under Equipment/Body starts hidden and shares its name with item 8.
        Make("Jacket", Make("Body", controller.equipment).transform).SetActive(false);
        controller.playerText = Add<Text>("PlayerText", root);
        controller.playerText.transform.localPosition = new Vector3(0, 2.2f, 0);

        controller.bodySkinRenderer = Make("BodySkin", tpsChild, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        controller.armSkinRenderer = Make("ArmSkin", arms, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
        // Three materials each, so skin indices run 0 to 2; Start resets the index to 0 and the
        // "player" command sends 0.
        controller.bodySkinMaterials = new Material[] { Asset<Material>("BodySkin0"), Asset<Material>("BodySkin1"), Asset<Material>("BodySkin2") };
        controller.armSkinMaterials = new Material[] { Asset<Material>("ArmSkin0"), Asset<Material>("ArmSkin1"), Asset<Material>("ArmSkin2") };

        controller.interactiveLayerMask = 1 << InteractiveLayer;
        controller.deadBody = Prefab("DeadBody");
        controller.bloodEffect = Prefab("Blood");
        controller.punchSFX = Asset<AudioClip>("Punch");
        controller.gotHitSFX = Asset<AudioClip>("GotHit");
        controller.dieSFX = Asset<AudioClip>("Die");
        // Step sounds are chosen per surface tag; "Ground" matches the tag on the Ground object
        // that BuildGame makes.
        controller.footSteps = new FootStep[]
        {
            new FootStep { tag = "Ground", rightFootSoundEffects = new AudioClip[] { Asset<AudioClip>("GroundStepRight") }, leftFootSoundEffects = new AudioClip[] { Asset<AudioClip>("GroundStepLeft") } },
            new FootStep { tag = "Wood", rightFootSoundEffects = new AudioClip[] { Asset<AudioClip>("WoodStepRight") }, leftFootSoundEffects = new AudioClip[] { Asset<AudioClip>("WoodStepLeft") } }
        };

        // One impact entry, for Untagged surfaces, is shared by all three weapons.
        Impact[] impacts = new Impact[] { new Impact { tag = "Untagged", impactSFX = Asset<AudioClip>("Impact"), decal = Prefab("Decal") } };
        // The weapon names match items 0, 6 and 7; damage is 15, 25 and 30.
        controller.weapons = new Weapon[]
        {
            NewWeapon("Hammer", arms, tpsChild, true, 15, impacts),
            NewWeapon("Knife", arms, tpsChild, true, 25, impacts),
            NewWeapon("Rifle", arms, tpsChild, false, 30, impacts)
        };
    }

    static Weapon NewWeapon(string name, Transform arms, Transform tpsChild, bool melee, int damage, Impact[] impacts)
    {
        // Melee weapons reach 2 units, ranged ones 20.
        Weapon weapon = new Weapon { weaponName = name, isMelee = melee, hitDamage = damage, impacts = impacts, hitDistance = melee ? 2 : 20 };
        weapon.fpsWeapon = Make("Fps" + name, arms);
        weapon.tpsWeapon = Make("Tps" + name, tpsChild);
        weapon.fpsWeapon.SetActive(false);
        weapon.tpsWeapon.SetActive(false);
        // Both models start hidden, and the muzzle flash spawns at each model's own transform.
        weapon.fpsMuzzleFlashSpawn = weapon.fpsWeapon.transform;
        weapon.tpsMuzzleFlashSpawn = weapon.tpsWeapon.transform;
        weapon.muzzleFlush = Prefab("MuzzleFlash");
        weapon.bullet = Prefab("Bullet");
        weapon.crosshair = Asset<Sprite>(name + "Crosshair");
        weapon.shootSFX = Asset<AudioClip>(name + "Shoot");
        weapon.reloadSFX = Asset<AudioClip>(name + "Reload");
        weapon.outOfAmmoSFX = Asset<AudioClip>(name + "OutOfAmmo");
        // Ranged weapons start with 30 rounds and melee ones with 0; the ammo name matches item 3.
        weapon.ammo = new Ammo { name = "Ammo", currentAmmo = melee ? 0 : 30 };
        weapon.aimPosition = new Vector3(0, -0.1f, 0.3f);
        return weapon;
    }

    static void BuildMenu()
    {
        Transform camera = Make("Main Camera", null, typeof(Camera), typeof(EnableCameraDepthInForward), typeof(Limit60FPS), typeof(AudioListener)).transform;
        // The camera is tagged MainCamera and placed 5 up and 5 back, tilted 45 degrees down.
        camera.tag = "MainCamera";
        camera.position = new Vector3(0, 5, -5);
        camera.rotation = Quaternion.Euler(45, 0, 0);
        Make("Head", null, typeof(headlook)).GetComponent<headlook>().speed = 5;
        GameObject sky = Make("Sky", null, typeof(MeshRenderer), typeof(scroll));
        sky.GetComponent<scroll>().scrollSpeed = 0.1f;
        sky.GetComponent<MeshRenderer>().material = Asset<Material>("Clouds");
        Make("AdmobManager", null, typeof(AdmobManager));
        Make("PhotonCloudEntitiesManager", null, typeof(PhotonCloudEntitiesManager));

        MainMenu menu = Ui("MainMenu", null, typeof(MainMenu)).GetComponent<MainMenu>();
        Transform root = menu.transform;
        // Of the three panels only the server list starts visible; loading and create-server are
        // hidden.
        menu.loadingPanel = Ui("LoadingPanel", root);
        menu.loadingPanel.SetActive(false);
        menu.serverListPanel = Ui("ServerListPanel", root);
        menu.serversParent = Ui("Servers", menu.serverListPanel.transform).transform;
        menu.createServerPanel = Ui("CreateServerPanel", root);
        menu.createServerPanel.SetActive(false);
        Transform create = menu.createServerPanel.transform;
        menu.serverNameInputField = Add<InputField>("NameField", create);
        menu.serverPasswordInputField = Add<InputField>("PasswordField", create);
        menu.playersCountInputField = Add<InputField>("PlayersCountField", create);
        menu.playersCountSlider = Add<Slider>("PlayersSlider", create);
        menu.playersCountSlider.value = 10;
        // The listener truncates the slider's float to an int, so 7.8 gives 7; the slider starts
        // at 10.
        menu.playersCountSlider.onValueChanged.AddListener(value => menu.OnPlayersCountValueChanged((int)value));
        menu.instuctionsPanel = Ui("InstructionsPanel", root);
        menu.instuctionsPanel.SetActive(false);
        menu.errorText = Add<Text>("ErrorText", root);
        Dropdown region = Add<Dropdown>("RegionDropdown", root);
        // Both dropdown handlers get the dropdown itself, not the new index.
        region.onValueChanged.AddListener(value => menu.OnRegionChanged(region));
        Dropdown language = Add<Dropdown>("LanguageDropdown", root);
        language.onValueChanged.AddListener(value => menu.OnLanguageChanged(language));

        // An inactive template for server rows, with a join button, a password field and name and
        // count texts.
        GameObject server = Ui("ServerEntry", root);
        server.SetActive(false);
        Ui("JoinButton", server.transform, typeof(Image), typeof(Button));
        Add<InputField>("ServerPasswordField", server.transform);
        Add<Text>("ServerNameText", server.transform);
        Add<Text>("PlayersCountText", server.transform);
        menu.serverPrefab = server.transform;

        Shop shop = Ui("ShopPanel", root, typeof(Shop)).GetComponent<Shop>();
        menu.shopPanel = shop.gameObject;
        shop.gameObject.SetActive(false);
        // The shop and the menu share the create panel's password field.
        shop.serverPasswordInputField = menu.serverPasswordInputField;
        shop.changeSkinText = Add<Text>("ChangeSkinText", shop.transform);
        shop.noAdsText = Add<Text>("NoAdsText", shop.transform);
        shop.serverPasswordsText = Add<Text>("ServerPasswordsText", shop.transform);
        shop.expandInventoryText = Add<Text>("ExpandInventoryText", shop.transform);
        shop.changeSkinPanel = Ui("ChangeSkinPanel", shop.transform);
        // Purchase events from the IAP manager go to the shop.
        Make("IAPManager", null, typeof(IAPManager)).GetComponent<IAPManager>().iapDelegate = shop;
    }

    static void BuildGame()
    {
        Make("Limit30FPS", null, typeof(Limit30FPS));
        Make("Ground", null).tag = "Ground";

        Loading loading = Ui("Loading", null, typeof(Loading)).GetComponent<Loading>();
        loading.loadingInfoText = Add<Text>("LoadingText", loading.transform);
        Make("ItemDatabase", null, typeof(ItemDatabase)).GetComponent<ItemDatabase>().database = items;
        // The crosshair image starts hidden and is a scene root.
        Add<Image>("Crosshair", null).enabled = false;

        GUIMaster gui = Ui("GUIMaster", null, typeof(GUIMaster)).GetComponent<GUIMaster>();
        gui.deathScreen = Add<Image>("DeathScreen", gui.transform);
        gui.deathScreen.enabled = false;
        gui.interactiveText = Add<Text>("InteractiveText", gui.transform);
        gui.healthText = Add<Text>("HealthText", gui.transform);
        gui.hungerText = Add<Text>("HungerText", gui.transform);

        Transform gathering = Make("Gathering", null).transform;
        // The tree at (10, 1.5, 0) gives 5 Wood (id 1) and names the Hammer as its weapon; the
        // rock at (-10, 1.5, 0) gives 2 Stone (id 2) and names no weapon.
        GatheringItem tree = Make("Tree", gathering, typeof(Collider), typeof(GatheringItem)).GetComponent<GatheringItem>();
        tree.transform.position = new Vector3(10, 1.5f, 0);
        tree.weaponName = "Hammer";
        tree.itemID = 1;
        tree.amount = 5;
        GatheringItem rock = Make("Rock", gathering, typeof(Collider), typeof(GatheringItem)).GetComponent<GatheringItem>();
        rock.transform.position = new Vector3(-10, 1.5f, 0);
        rock.itemID = 2;
        rock.amount = 2;

        NetworkMaster master = Make("NetworkMaster", null, typeof(PhotonView), typeof(NetworkMaster)).GetComponent<NetworkMaster>();
        master.playerPrefab = Prefab("Player");
        Transform spawn1 = Make("SpawnPoint1", master.transform).transform;
        Transform spawn2 = Make("SpawnPoint2", master.transform).transform;
        spawn2.position = new Vector3(0, 0, 20);
        Transform loot = Make("LootPoint", master.transform).transform;
        loot.position = new Vector3(0, 0, 40);
        // Players spawn at the origin or at (0, 0, 20); every loot entry uses the point at (0, 0,
        // 40).
        master.playerSpawnpoints = new Transform[] { spawn1, spawn2 };
        master.spawnItems = new SpawnItem[]
        {
            new SpawnItem { itemID = 4, spawnPoints = new Transform[] { loot }, spawnRate = 2, dropChance = 100 },
            new SpawnItem { itemID = 3, spawnPoints = new Transform[] { loot }, spawnRate = 1, dropChance = 50 },
            new SpawnItem { itemID = 5, spawnPoints = new Transform[] { loot }, spawnRate = 1, dropChance = 100 },
            new SpawnItem { itemID = -1, itemName = "Barrel", spawnPoints = new Transform[] { loot }, spawnRate = 1, dropChance = 100 }
        };

        BuildInventory();

        // Both planes start with their audio disabled.
        Make("Plane", null, typeof(Animation), typeof(AudioSource), typeof(planetest)).GetComponent<AudioSource>().enabled = false;
        Make("Plane1", null, typeof(Animation), typeof(AudioSource), typeof(planetest1)).GetComponent<AudioSource>().enabled = false;
    }

    static void BuildInventory()
    {
        Inventory inventory = Ui("InventoryCanvas", null, typeof(Inventory)).GetComponent<Inventory>();
        inventory.inventorySlot = Prefab("InventorySlot");
        inventory.equipmentSlot = Prefab("EquipmentSlot");
        inventory.quickAccessSlot = Prefab("QuickAccessSlot");
        inventory.lootingSlot = Prefab("LootingSlot");
        inventory.inventoryItem = Prefab("InventoryItem");
        inventory.craftingItem = Prefab("CraftingItem");
        inventory.craftingRequirement = Prefab("CraftingRequirement");
        Transform root = inventory.transform;

        // The four crafting tabs each hold a ScrollView/Viewport/Content chain under their button,
        // and only Tools is shown at first.
        Transform crafting = Ui("CraftingPanel", Ui("CraftingText", root).transform).transform;
        foreach (string tab in new string[] { "Tools", "Clothes", "Weapons", "Building" })
        {
            GameObject scrollView = Ui(tab + "ScrollView", Ui(tab + "Button", crafting, typeof(Button)).transform);
            Ui("Content", Ui("Viewport", scrollView.transform).transform);
            scrollView.SetActive(tab == "Tools");
        }
        // LootingText/LootingPanel/ScrollView/Viewport/Content, each the first child of the one
        // before, which the "loot/" shortcut in Find spells as four "#0" steps.
        Ui("Content", Ui("Viewport", Ui("ScrollView", Ui("LootingPanel", Ui("LootingText", root).transform).transform).transform).transform);
        Ui("Slots", Ui("InventoryText", root).transform);
        Ui("Slots", Ui("EquipmentText", root).transform);
        Ui("Slots", Ui("QuickAccessText", root).transform);
        foreach (Transform child in root)
        {
            // Of the five panels under the canvas, only the quick access bar stays active.
            child.gameObject.SetActive(child.name == "QuickAccessText");
        }
    }

    // An object by path from a scene root, inactive ones too; "#N" picks a child by index, and
    // inv/N, eq/N, qa/N and loot/N name the inventory's slots.
    public static Transform Find(string path)
    {
        // Prefix and expansion alternate. Example: "inv/3" becomes
        // "InventoryCanvas/InventoryText/Slots/#3", the fourth inventory slot.
        string[] shortcuts = { "inv/", "InventoryCanvas/InventoryText/Slots/#", "eq/", "InventoryCanvas/EquipmentText/Slots/#", "qa/", "InventoryCanvas/QuickAccessText/Slots/#", "loot/", "InventoryCanvas/LootingText/#0/#0/#0/#0/#" };
        for (int i = 0; i < shortcuts.Length; i += 2)
        {
            if (path.StartsWith(shortcuts[i]))
                path = shortcuts[i + 1] + path.Substring(shortcuts[i].Length);
        }
        string[] parts = path.Split('/');
        Transform found = null;
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            // If several roots share the name, the first returned is kept.
            if (found == null && root.parent == null && root.name == parts[0])
                found = root;
        }
        for (int i = 1; i < parts.Length && found != null; i++)
        {
            // "#N" takes the child at index N and throws if none exists; a name no child has
            // yields null, which ends the loop and makes Find return null.
            found = parts[i].StartsWith("#") ? found.GetChild(int.Parse(parts[i].Substring(1))) : found.Find(parts[i]);
        }
        return found;
    }
}
