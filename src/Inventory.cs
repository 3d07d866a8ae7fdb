/*
 * Builds and runs the player's slot-based item panel. Start looks up child UI objects by name,
 * creates fixed numbers of inventory, equipment and quick-access slots, and fills four crafting
 * tabs from ItemDatabase. Items enter a slot through AddItem, which spawns an item object under
 * that slot and binds it with ItemData. The overload without an index first merges into existing
 * stacks, then uses the first empty inventory slot and saves. SaveLocalInventoryItems and
 * LoadLocalInventoryItems write and read the three containers in ObscuredPrefs as four text lines
 * per item. Crafting checks the requirements, takes stacks from inventory slots, then adds a clone
 * of the crafted item; other code reaches the panel through the static Instance.
 */
using ControlFreak2;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Prime31;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Attach to the root panel's RectTransform. Start expects children named CraftingText,
/// LootingText, InventoryText, EquipmentText and QuickAccessText directly under it.
/// </summary>
public class Inventory : MonoBehaviour
{
    /// <summary>
    /// ObscuredPrefs keys for the three saved containers. Save, Load and Delete must use the same
    /// keys, or the saved items are not found again.
    /// </summary>
    const string INVENTORYITEMS = "InventoryItems";
    const string EQUIPMENTITEMS = "EquipmentItems";
    const string QUICKACCESSITEMS = "QuickAccessItems";

    public int hammerID;
    /// <summary>
    /// Prefabs cloned at run time. Each must carry the component that is fetched from it:
    /// InventorySlot, EquipmentSlot, QuickAccessSlot or LootingSlot, and ItemData plus Image for
    /// inventoryItem.
    /// </summary>
    public GameObject inventorySlot;
    public GameObject equipmentSlot;
    public GameObject quickAccessSlot;
    public GameObject lootingSlot;
    public GameObject inventoryItem;
    /// <summary>
    /// craftingItem needs children IconImage, Requirements and CraftButton. craftingRequirement
    /// needs an Image on its root and a Text on its first child.
    /// </summary>
    public GameObject craftingItem;
    public GameObject craftingRequirement;
    /// <summary>
    /// After any tab handler runs, exactly one of these four scroll views is active.
    /// </summary>
    GameObject craftingToolsScrollView;
    GameObject craftingClothesScrollView;
    GameObject craftingWeaponsScrollView;
    GameObject craftingBuildingScrollView;
    GameObject craftingCanvas;
    GameObject lootingCanvas;
    /// <summary>
    /// Each is the grandchild of its scroll view, and the crafting entries for that tab are
    /// parented to it.
    /// </summary>
    RectTransform craftingToolsContent;
    RectTransform craftingClothesContent;
    RectTransform craftingWeaponsContent;
    RectTransform craftingBuildingContent;
    /// <summary>
    /// First child of InventoryText. Every inventory slot is parented here in index order.
    /// </summary>
    internal RectTransform inventoryRectTransform;
    RectTransform equipmentRectTransform;
    RectTransform quickAccessRectTransform;
    /// <summary>
    /// Looting slots are parented here, and ClearLootingItems destroys every child of it.
    /// </summary>
    RectTransform lootingRectTransform;

    /// <summary>
    /// Count of unlocked inventory slots, shared by all instances. InventorySlot.IsLocked compares
    /// each slot's Index with it, so with 24 slots and a value of 12, indexes 12 to 23 are locked.
    /// IsFull indexes InventorySlots up to this value, so it has to stay at or below allSlots.
    /// </summary>
    public static int MaxSlots = 12;

    /// <summary>
    /// These counts are read once, in Start. Changing them later adds or removes no slots.
    /// </summary>
    public int allSlots = 24;
    public int equipementSlots = 7;
    public int quickAccessSlots = 6;

    /// <summary>
    /// Assigned in Start, so it is null until this component's Start has run.
    /// </summary>
    public static Inventory Instance { get; private set; }
    public RectTransform RectTransform { get; private set; }
    public List<InventorySlot> InventorySlots { get; private set; }
    public List<EquipmentSlot> EquipmentSlots { get; private set; }
    public List<QuickAccessSlot> QuickAccessSlots { get; private set; }
    public List<LootingSlot> LootingSlots { get; private set; }
    public List<Item> CraftingItems { get; private set; }
    /// <summary>
    /// Set only by SetActive. Hide(bool) leaves it unchanged.
    /// </summary>
    public bool IsOpen { get; private set; }
    float startWait = 15;

	/// <summary>
	/// The UI references are found before the slots are built, because each slot's Initialize is
	/// given its parent RectTransform. ItemDatabase.Instance must already exist when the crafting
	/// loop runs.
	/// </summary>
	void Start()
    {
        Instance = this;
        RectTransform = this.transform as RectTransform;

        craftingCanvas = RectTransform.FindChild("CraftingText").gameObject;
        lootingCanvas = RectTransform.FindChild("LootingText").gameObject;
        inventoryRectTransform = RectTransform.FindChild("InventoryText").GetChild(0) as RectTransform;
        equipmentRectTransform = RectTransform.FindChild("EquipmentText").GetChild(0) as RectTransform;
        quickAccessRectTransform = RectTransform.FindChild("QuickAccessText").GetChild(0) as RectTransform;
        // Content area four levels under the looting canvas, where AddLootingItems places its
        // slots.
        lootingRectTransform = lootingCanvas.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0) as RectTransform;
        Transform craftingTransform = craftingCanvas.transform.GetChild(0);
        craftingToolsScrollView = craftingTransform.FindChild("ToolsButton").FindChild("ToolsScrollView").gameObject;
        craftingClothesScrollView = craftingTransform.FindChild("ClothesButton").FindChild("ClothesScrollView").gameObject;
        craftingWeaponsScrollView = craftingTransform.FindChild("WeaponsButton").FindChild("WeaponsScrollView").gameObject;
        craftingBuildingScrollView = craftingTransform.FindChild("BuildingButton").FindChild("BuildingScrollView").gameObject;
        craftingToolsContent = craftingToolsScrollView.transform.GetChild(0).GetChild(0) as RectTransform;
        craftingClothesContent = craftingClothesScrollView.transform.GetChild(0).GetChild(0) as RectTransform;
        craftingWeaponsContent = craftingWeaponsScrollView.transform.GetChild(0).GetChild(0) as RectTransform;
        craftingBuildingContent = craftingBuildingScrollView.transform.GetChild(0).GetChild(0) as RectTransform;

        InventorySlots = new List<InventorySlot>();
        EquipmentSlots = new List<EquipmentSlot>();
        QuickAccessSlots = new List<QuickAccessSlot>();
        LootingSlots = new List<LootingSlot>();
        CraftingItems = new List<Item>();

        // Slots are created in index order, so a slot's position in its list equals the index
        // given to Initialize. AddItem and the save format rely on this to map a stored index back
        // to a slot.
        for (int i = 0; i < allSlots; i++)
        {
            InventorySlot slot = Instantiate(inventorySlot).GetComponent<InventorySlot>();
            slot.Initialize(i, inventoryRectTransform);
            InventorySlots.Add(slot);
        }

        for (int i = 0; i < equipementSlots; i++)
        {
            EquipmentSlot slot = Instantiate(equipmentSlot).GetComponent<EquipmentSlot>();
            slot.Initialize(i, equipmentRectTransform);
            EquipmentSlots.Add(slot);
        }

        for (int i = 0; i < quickAccessSlots; i++)
        {
            QuickAccessSlot slot = Instantiate(quickAccessSlot).GetComponent<QuickAccessSlot>();
            slot.Initialize(i, quickAccessRectTransform);
            QuickAccessSlots.Add(slot);
        }

        // Every database entry with a crafting type other than None gets one entry in its tab, in
        // database order.
        for (int i = 0; i < ItemDatabase.Instance.database.Length; i++)
        {
            Item item = ItemDatabase.Instance.database[i];

            if (item.craftingType == CraftingType.None)
                continue;

            RectTransform contentTransform = null;

            switch (item.craftingType)
            {
                case CraftingType.Tool:
                    contentTransform = craftingToolsContent;
                    break;

                case CraftingType.Cloth:
                    contentTransform = craftingClothesContent;
                    break;

                case CraftingType.Weapon:
                    contentTransform = craftingWeaponsContent;
                    break;

                case CraftingType.Build:
                    contentTransform = craftingBuildingContent;
                    break;
            }

            RectTransform craftingTransformTemp = Instantiate(craftingItem).transform as RectTransform;
            // Builds one crafting entry: its icon, then a row of requirement badges, then the
            // click handler on CraftButton.
            craftingTransformTemp.FindChild("IconImage").GetComponent<Image>().sprite = item.normalIcon;
            RectTransform requireTransform = craftingTransformTemp.FindChild("Requirements") as RectTransform;
            Button craftButton = craftingTransformTemp.FindChild("CraftButton").GetComponent<Button>();

            // One badge per requirement, showing that ingredient's icon and a label such as "3x"
            // for an amount of 3.
            for (int j = 0; j < item.craftingRequirements.Length; j++)
            {
                CraftingRequirement craftingRequirement = item.craftingRequirements[j];
                RectTransform rqTempTrans = Instantiate(this.craftingRequirement).transform as RectTransform;
                Image rqImg = rqTempTrans.GetComponent<Image>();
                rqImg.sprite = craftingRequirement.icon;
                rqImg.transform.GetChild(0).GetComponent<Text>().text = craftingRequirement.amount + "x";
                rqTempTrans.SetParent(requireTransform, false);
            }

            // item and craftButton are declared inside the loop body, so each handler captures its
            // own pair instead of the last one in the loop.
            EventHelper.ListenToEvent(craftButton, EventTriggerType.PointerClick, delegate { OnCraftButtonClicked(craftButton, item); });
            // worldPositionStays is false, so the entry takes the layout of the tab content rather
            // than keeping its spawn position.
            craftingTransformTemp.SetParent(contentTransform, false);
            CraftingItems.Add(item);
        }
    }

    /// <summary>
    /// Only changes the shared limit. Slot colours change once UpdateSlots calls UpdateSlot on each
    /// slot.
    /// </summary>
    public static void ExpandInventory(int maxSlots)
    {
        MaxSlots = maxSlots;
    }

    public void OnInventoryCloseButtonClicked()
    {
        Instance.Toggle();
    }

    /// <summary>
    /// Each key holds lines in groups of four: slot index, item name, stack, value. Splitting on
    /// the newline characters with RemoveEmptyEntries accepts both \n and \r\n endings. A parse
    /// error or a short group stops only that container's loop. Items added before it stay in
    /// place, and the message is printed.
    /// </summary>
    public void LoadLocalInventoryItems()
    {
        //Load Inventory Items
        if (ObscuredPrefs.HasKey(INVENTORYITEMS))
        {
            try
            {
                string[] items = ObscuredPrefs.GetString(INVENTORYITEMS).Split(Environment.NewLine.ToCharArray()
                    , StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < items.Length; i += 4)
                {
                    int slotIndex = int.Parse(items[i + 0]);
                    print("Item Index : " + slotIndex + ":" + items[i + 0]);
                    string itemName = items[i + 1];
                    int stack = int.Parse(items[i + 2]);
                    int value = int.Parse(items[i + 3]);

                    Item item = ItemDatabase.Instance.GetItemByName(itemName);
                    // The stored stack and value replace whatever the database lookup returned.
                    item.stack = stack;
                    item.value = value;

                    // slotIndex must be below the container's slot count. Otherwise the list
                    // indexer in AddItem throws, and the catch above prints the error.
                    AddItem(item, slotIndex, SlotContainer.Inventory);
                }
            }
            catch (Exception e)
            {
                print("Error on loading items! " + e.Message);
            }
        }

        //Load Equipment Items
        if (ObscuredPrefs.HasKey(EQUIPMENTITEMS))
        {
            try
            {
                string[] items = ObscuredPrefs.GetString(EQUIPMENTITEMS).Split(Environment.NewLine.ToCharArray()
                    , StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < items.Length; i += 4)
                {
                    int slotIndex = int.Parse(items[i + 0]);

                    string itemName = items[i + 1];
                    int stack = int.Parse(items[i + 2]);
                    int value = int.Parse(items[i + 3]);

                    Item item = ItemDatabase.Instance.GetItemByName(itemName);
                    item.stack = stack;
                    item.value = value;

                    AddItem(item, slotIndex, SlotContainer.Equipment);
                    // AddItem runs first so the slot's ItemData exists. Equip then receives that
                    // same ItemData.
                    EquipmentSlots[slotIndex].Equip(EquipmentSlots[slotIndex].ItemData);
                    print("loading " + itemName);
                }
            }
            catch (Exception e)
            {
                print("Error on loading items! " + e.Message);
            }
        }

        //Load QuickAccess Items
        if (ObscuredPrefs.HasKey(QUICKACCESSITEMS))
        {
            try
            {
                string[] items = ObscuredPrefs.GetString(QUICKACCESSITEMS).Split(Environment.NewLine.ToCharArray()
                    , StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < items.Length; i += 4)
                {
                    int slotIndex = int.Parse(items[i + 0]);
                    string itemName = items[i + 1];
                    int stack = int.Parse(items[i + 2]);
                    int value = int.Parse(items[i + 3]);

                    Item item = ItemDatabase.Instance.GetItemByName(itemName);
                    item.stack = stack;
                    item.value = value;

                    AddItem(item, slotIndex, SlotContainer.QuickAccess);
                    print("loading " + itemName);
                }
            }
            catch (Exception e)
            {
                print("Error on loading items! " + e.Message);
            }
        }
    }

    /// <summary>
    /// Rebuilds all three keys from the current slot contents. An empty container writes an empty
    /// string, so its key exists but loads no items. AddItem(Item) calls this after every pickup or
    /// craft.
    /// </summary>
    public void SaveLocalInventoryItems()
    {
        print("saving");
        ItemData[] inventoryItemRawData = GetInventoryItemData();
        ItemData[] equipmentItemRawData = GetEquipmentItemData();
        ItemData[] quickAccessItemRawData = GetQuickAccessItemData();

        StringBuilder stringBuilder = new StringBuilder();

        for (int i = 0; i < inventoryItemRawData.Length; i++)
        {
            ItemData itemData = inventoryItemRawData[i];
            Item item = itemData.Item;
            // Writes the four lines in the order LoadLocalInventoryItems reads them. AppendLine
            // ends each one with Environment.NewLine, which is also what the loader splits on.
            stringBuilder.AppendLine(itemData.Slot.Index.ToString());
            stringBuilder.AppendLine(item.name);
            stringBuilder.AppendLine(item.stack.ToString());
            stringBuilder.AppendLine(item.value.ToString());
            print("Saving item " + item.name + "/" + itemData.Slot.Index + "/" + item.stack + "/" + item.value);
        }
        ObscuredPrefs.SetString(INVENTORYITEMS, stringBuilder.ToString());

        stringBuilder = new StringBuilder();
        for (int i = 0; i < equipmentItemRawData.Length; i++)
        {
            ItemData itemData = equipmentItemRawData[i];
            Item item = itemData.Item;
            stringBuilder.AppendLine(itemData.Slot.Index.ToString());
            stringBuilder.AppendLine(item.name);
            stringBuilder.AppendLine(item.stack.ToString());
            stringBuilder.AppendLine(item.value.ToString());
        }
        ObscuredPrefs.SetString(EQUIPMENTITEMS, stringBuilder.ToString());

        stringBuilder = new StringBuilder();
        for (int i = 0; i < quickAccessItemRawData.Length; i++)
        {
            ItemData itemData = quickAccessItemRawData[i];
            Item item = itemData.Item;
            stringBuilder.AppendLine(itemData.Slot.Index.ToString());
            stringBuilder.AppendLine(item.name);
            stringBuilder.AppendLine(item.stack.ToString());
            stringBuilder.AppendLine(item.value.ToString());
        }
        ObscuredPrefs.SetString(QUICKACCESSITEMS, stringBuilder.ToString());
    }

    /// <summary>
    /// Removes the three saved keys, then calls Destroy on every item in the inventory, equipment
    /// and quick-access slots. Looting slots are left as they are.
    /// </summary>
    public void DeleteLocalInventoryItems()
    {
        if (ObscuredPrefs.HasKey(INVENTORYITEMS))
        {
            ObscuredPrefs.DeleteKey(INVENTORYITEMS);
        }
        if (ObscuredPrefs.HasKey(EQUIPMENTITEMS))
        {
            ObscuredPrefs.DeleteKey(EQUIPMENTITEMS);
        }
        if (ObscuredPrefs.HasKey(QUICKACCESSITEMS))
        {
            ObscuredPrefs.DeleteKey(QUICKACCESSITEMS);
        }

        //Delete Current invenotry stuff
        ItemData[] inventoryItemRawData = GetInventoryItemData();
        ItemData[] equipmentItemRawData = GetEquipmentItemData();
        ItemData[] quickAccessItemRawData = GetQuickAccessItemData();

        foreach (ItemData item in inventoryItemRawData)
        {
            item.Destroy();
        }
        foreach (ItemData item in equipmentItemRawData)
        {
            item.Destroy();
        }
        foreach (ItemData item in quickAccessItemRawData)
        {
            item.Destroy();
        }
    }

    private void LoadInventoryItems()
    {
        GetUserInventoryRequest request = new GetUserInventoryRequest();
        Action<GetUserInventoryResult> onSuccess = delegate (GetUserInventoryResult result)
        {
            ItemInstance[] inventoryItems = result.Inventory.ToArray();

            foreach (ItemInstance itemInstance in inventoryItems)
            {
                Item item = new Item();
            }
        };

        Action<PlayFabError> onFailed = delegate (PlayFabError error)
        {

        };

        PlayFabClientAPI.GetUserInventory(request, onSuccess, onFailed, null);
    }

    /// <summary>
    /// Switches every direct child of the panel except QuickAccessText, so the quick-access bar
    /// stays visible while the panel is closed.
    /// </summary>
    void SetActive(bool active)
    {
        foreach (Transform child in RectTransform)
        {
            if (child.name=="QuickAccessText")
                continue;
            child.gameObject.SetActive(active);
        }

        IsOpen = active;
    }

    public void Hide()
    {
        SetActive(false);
    }

    /// <summary>
    /// Turns off only one canvas: crafting while looting, looting otherwise. Neither IsOpen nor the
    /// cursor changes.
    /// </summary>
    public void Hide(bool isLooting)
    {
        if (isLooting)
        {
            craftingCanvas.SetActive(false);
        }
        else
        {
            lootingCanvas.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the panel, then uses ControlFreak2's CFCursor: unlocked and visible while open, locked
    /// and hidden while closed. Returns the new IsOpen.
    /// </summary>
    public bool Toggle()
    {
        SetActive(!IsOpen);

        if (IsOpen)
        {
            CFCursor.lockState = CursorLockMode.None;
            CFCursor.visible = true;
        }
        else
        {
            CFCursor.lockState = CursorLockMode.Locked;
            CFCursor.visible = false;
        }

        return IsOpen;
    }

    /// <summary>
    /// Refreshes only the inventory slots' locked colouring. Call it after ExpandInventory.
    /// </summary>
    public void UpdateSlots()
    {
        foreach (var slot in InventorySlots)
        {
            slot.UpdateSlot();
        }
    }

    /// <summary>
    /// Places an item in a chosen slot with no stack merge and no save. Looting uses the slots last
    /// built by AddLootingItems.
    /// </summary>
    public void AddItem(Item newItem, int slotIndex, SlotContainer container)
    {
        Slot slot = null;

        switch (container)
        {
            case SlotContainer.Inventory:
                slot = InventorySlots[slotIndex];
                break;

            case SlotContainer.Equipment:
                slot = EquipmentSlots[slotIndex];
                break;

            case SlotContainer.QuickAccess:
                slot = QuickAccessSlots[slotIndex];
                break;

            case SlotContainer.Looting:
                slot = LootingSlots[slotIndex];
                break;

        }

        GameObject newItemGo = Instantiate(inventoryItem);
        newItemGo.name = newItem.name;
        newItemGo.GetComponent<Image>().sprite = newItem.normalIcon;
        // worldPositionStays is false, so the item object takes the slot's layout.
        newItemGo.transform.SetParent(slot.RectTransform, false);

        ItemData data = newItemGo.GetComponent<ItemData>();
        // Container is set after Initialize, so the value set here is the one that stays.
        data.Initialize(slot, newItem);
        data.Container = container;

    }

    /// <summary>
    /// Stackable items are first merged into every inventory slot holding an item of the same name,
    /// in slot order. Whatever is left goes into the first empty inventory slot. When no slot is
    /// empty, the remainder is not placed; OnCraftButtonClicked checks IsFull before calling this.
    /// </summary>
    public void AddItem(Item newItem)
    {
        bool stackAbsorbed = false;

        if (newItem.IsStackable)
        {
            //Check if there's already an itme of this kind.
            for (int i = 0; i < InventorySlots.Count; i++)
            {
                if (!InventorySlots[i].IsEmpty)
                {
                    Item item = InventorySlots[i].ItemData.Item;

                    if (item.name == newItem.name)
                    {
                        // Example: an existing stack of 8 with maxStack 10 gives space 2. An
                        // incoming 5 fills it to 10 and leaves 3 for later slots or a new slot. An
                        // incoming 2 is fully absorbed, and no new slot is used.
                        int space = item.maxStack - item.stack;
                        if (newItem.stack > space)
                        {
                            item.stack += space;
                            newItem.stack -= space;
                            InventorySlots[i].ItemData.UpdateItemCountText();
                        }
                        else
                        {
                            item.stack += newItem.stack;
                            newItem.stack = 0;
                            InventorySlots[i].ItemData.UpdateItemCountText();
                            stackAbsorbed = true;
                            break;
                        }
                    }
                }
            }
        }

        if (!stackAbsorbed)
        {
            //Add the item to the first empty slot.
            for (int i = 0; i < InventorySlots.Count; i++)
            {
                if (InventorySlots[i].IsEmpty)
                {
                    AddItem(newItem, i, SlotContainer.Inventory);
                    break;
                }
            }
        }


        // Saves after every call, even when nothing was placed.
        SaveLocalInventoryItems();
    }

    /// <summary>
    /// Rebuilds the looting slots from scratch. An itemsCount of 0 only clears them.
    /// </summary>
    public void AddLootingItems(int itemsCount)
    {
        ClearLootingItems();
        for (int i = 0; i < itemsCount; i++)
        {
            LootingSlot slot = Instantiate(lootingSlot).GetComponent<LootingSlot>();
            slot.Initialize(i, lootingRectTransform);
            LootingSlots.Add(slot);
        }
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the old children remain under
    /// lootingRectTransform for the rest of this frame while new slots are added.
    /// </summary>
    private void ClearLootingItems()
    {
        LootingSlots.Clear();
        foreach (Transform child in lootingRectTransform)
        {
            Destroy(child.gameObject);
        }
    }

    public EquipmentSlot GetEquipmentSlot(int index)
    {
        return EquipmentSlots[index];
    }

    /// <summary>
    /// This getter and the five like it skip empty slots and keep slot order. The Item versions
    /// return the items; the ItemData versions return the components that also know their slot.
    /// </summary>
    public Item[] GetInventoryItems()
    {
        List<Item> items = new List<Item>();

        for (int i = 0; i < InventorySlots.Count; i++)
        {
            if (!InventorySlots[i].IsEmpty)
            {
                items.Add(InventorySlots[i].ItemData.Item);
            }
        }
        return items.ToArray();
    }

    public ItemData[] GetInventoryItemData()
    {
        List<ItemData> items = new List<ItemData>();

        for (int i = 0; i < InventorySlots.Count; i++)
        {
            if (!InventorySlots[i].IsEmpty)
            {
                items.Add(InventorySlots[i].ItemData);
            }
        }
        return items.ToArray();
    }

    public Item[] GetEquipmentItems()
    {
        List<Item> items = new List<Item>();

        for (int i = 0; i < EquipmentSlots.Count; i++)
        {
            if (!EquipmentSlots[i].IsEmpty)
            {
                items.Add(EquipmentSlots[i].ItemData.Item);
            }
        }
        return items.ToArray();
    }

    public ItemData[] GetEquipmentItemData()
    {
        List<ItemData> items = new List<ItemData>();

        for (int i = 0; i < EquipmentSlots.Count; i++)
        {
            if (!EquipmentSlots[i].IsEmpty)
            {
                items.Add(EquipmentSlots[i].ItemData);
            }
        }
        return items.ToArray();
    }

    public Item[] GetQuickAccessItems()
    {
        List<Item> items = new List<Item>();

        for (int i = 0; i < QuickAccessSlots.Count; i++)
        {
            if (!QuickAccessSlots[i].IsEmpty)
            {
                items.Add(QuickAccessSlots[i].ItemData.Item);
            }
        }
        return items.ToArray();
    }

    public ItemData[] GetQuickAccessItemData()
    {
        List<ItemData> items = new List<ItemData>();

        for (int i = 0; i < QuickAccessSlots.Count; i++)
        {
            if (!QuickAccessSlots[i].IsEmpty)
            {
                items.Add(QuickAccessSlots[i].ItemData);
            }
        }
        return items.ToArray();
    }

    /// <summary>
    /// Concatenates inventory, equipment and quick-access items in that order. Slot positions are
    /// not kept.
    /// </summary>
    public Item[] GetAllItems()
    {
        List<Item> items = new List<Item>();

        items.AddRange(GetInventoryItems());
        items.AddRange(GetEquipmentItems());
        items.AddRange(GetQuickAccessItems());

        return items.ToArray();
    }

    /// <summary>
    /// Writes three lines per item (name, stack, value) with no slot index. This matches
    /// GetAllItemsFromString, not the four-line format of the local save.
    /// </summary>
    public string GetAllItemsToString()
    {
        Item[] items = GetAllItems();
        StringBuilder stringBuilder = new StringBuilder();

        foreach (Item item in items)
        {
            stringBuilder.AppendLine(item.name);
            stringBuilder.AppendLine(item.stack.ToString());
            stringBuilder.AppendLine(item.value.ToString());
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Reads groups of three lines. A trailing group with fewer than three lines, or a non-numeric
    /// stack or value, throws out of this method because nothing here catches it.
    /// </summary>
    public Item[] GetAllItemsFromString(string itemsString)
    {
        List<Item> items = new List<Item>();
        string[] itemsStringArray =
            itemsString.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < itemsStringArray.Length; i += 3)
        {
            string itemName = itemsStringArray[i];
            int stack = int.Parse(itemsStringArray[i + 1]);
            int value = int.Parse(itemsStringArray[i + 2]);

            Item item = ItemDatabase.Instance.GetItemByName(itemName);
            item.stack = stack;
            item.value = value;

            items.Add(item);
        }

        return items.ToArray();
    }

    /// <summary>
    /// Checks only the unlocked slots, 0 to MaxSlots - 1. Example: with MaxSlots 12 and slots 0 to
    /// 11 all filled, this returns true even if the locked slots 12 and above are empty.
    /// </summary>
    public bool IsFull()
    {
        for (int i = 0; i < MaxSlots; i++)
        {
            if (InventorySlots[i].IsEmpty)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Scans up to allSlots. It returns true at the first locked slot reached before any empty one,
    /// and false at the first empty slot.
    /// </summary>
    [Obsolete("Use IsFull instead")]
    public bool IsFullV2()
    {
        for (int i = 0; i < allSlots; i++)
        {
            if (InventorySlots[i].IsLocked)
                return true;

            if (InventorySlots[i].IsEmpty)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Each of the four tab handlers shows its own scroll view and hides the other three.
    /// </summary>
    public void OnToolsButtonClicked()
    {
        craftingToolsScrollView.SetActive(true);
        craftingClothesScrollView.SetActive(false);
        craftingWeaponsScrollView.SetActive(false);
        craftingBuildingScrollView.SetActive(false);
    }

    public void OnClothesButtonClicked()
    {
        craftingToolsScrollView.SetActive(false);
        craftingClothesScrollView.SetActive(true);
        craftingWeaponsScrollView.SetActive(false);
        craftingBuildingScrollView.SetActive(false);
    }

    public void OnWeaponsButtonClicked()
    {
        craftingToolsScrollView.SetActive(false);
        craftingClothesScrollView.SetActive(false);
        craftingWeaponsScrollView.SetActive(true);
        craftingBuildingScrollView.SetActive(false);
    }

    public void OnBuildingButtonClicked()
    {
        craftingToolsScrollView.SetActive(false);
        craftingClothesScrollView.SetActive(false);
        craftingWeaponsScrollView.SetActive(false);
        craftingBuildingScrollView.SetActive(true);
    }

    /// <summary>
    /// Runs only when every requirement is met and an unlocked slot is free. currentAmounts[i]
    /// counts how much of requirement i has been taken so far. Example: needing 5, with stacks of 3
    /// then 4: the first stack is destroyed (current 3), then the second drops to 2 and the loop
    /// stops.
    /// </summary>
    public void OnCraftButtonClicked(Button sender, Item craftingItem)
    {
        if (HasAllCraftingRequirements(craftingItem) && !Instance.IsFull())
        {
            int[] currentAmounts = new int[craftingItem.craftingRequirements.Length];
            for (int i = 0; i < craftingItem.craftingRequirements.Length; i++)
            {
                CraftingRequirement craftingRequirement = craftingItem.craftingRequirements[i];

                for (int j = 0; j < InventorySlots.Count; j++)
                {
                    if (!InventorySlots[j].IsEmpty)
                    {
                        Item item = InventorySlots[j].ItemData.Item;
                        if (item.name == craftingRequirement.name)
                        {
                            int neededAmount = craftingRequirement.amount - currentAmounts[i];
                            // The comparison is strict, so a stack exactly equal to the amount
                            // still needed goes to the else branch and its item is destroyed
                            // whole.
                            if (item.stack > neededAmount)
                            {

                                item.stack -= neededAmount;
                                InventorySlots[j].ItemData.UpdateItemCountText();
                                break;
                            }
                            else
                            {
                                currentAmounts[i] += item.stack;
                                InventorySlots[j].ItemData.Destroy();
                                if (currentAmounts[i] >= craftingRequirement.amount)
                                    break;
                            }
                        }
                    }
                }
            }

            // Adds a clone rather than the database item used as the recipe. AddItem then merges
            // it into existing stacks and saves.
            AddItem(craftingItem.Clone());
        }
        else
        {
            print("you don't have all the requirements to craft " + craftingItem.name);
        }
    }

    /// <summary>
    /// Per requirement, sums matching inventory items: the stack for stackable items, 1 for others.
    /// Returns false at the first requirement that falls short. An empty requirement list returns
    /// true.
    /// </summary>
    bool HasAllCraftingRequirements(Item craftingItem)
    {
        foreach (CraftingRequirement craftingRequirement in craftingItem.craftingRequirements)
        {
            int amount = 0;

            foreach (InventorySlot slot in InventorySlots)
            {
                if (!slot.IsEmpty && slot.ItemData.Item.name == craftingRequirement.name)
                    amount += slot.ItemData.Item.IsStackable ? slot.ItemData.Item.stack : 1;
            }

            if (amount < craftingRequirement.amount)
                return false;
        }

        return true;
    }



}
