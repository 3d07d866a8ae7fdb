/*
 * Drives the example's scenes for the tests by text command lines, then reads back what they show.
 * Menu starts the scenes and runs two frames, Create types a server name and taps create, and Play
 * chains both and waits five frames for the player to spawn. Put and Items work on the inventory
 * containers. Items renders each slot as the item name, followed by x and the stack when the stack
 * is above zero, or as an empty string when the slot is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scenes through the stand-in engine, as a player at the keyboard would.
public static class Game
{
    public static void Menu()
    {
        Scenes.Start();
        EngineHost.Step(2);
    }

    public static void Create()
    {
        Run("type MainMenu/CreateServerPanel/NameField Test", "tap MainMenu OnCreateTapped");
    }

    public static PlayerController Play()
    {
        Menu();
        Create();
        EngineHost.Step(5);
        return PlayerController.Instance;
    }

    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    public static T Get<T>(string path)
    {
        return Scenes.Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<UnityEngine.UI.Text>(path).text;
    }

    public static bool Shown(string path)
    {
        return Scenes.Find(path).gameObject.activeSelf;
    }

    // Puts a database item into slot N of inv, eq, qa or loot; slot -1 is the first free inventory slot.
    public static void Put(string container, int slot, string name, int stack = 0)
    {
        Item item = ItemDatabase.Instance.GetItemByName(name);
        // A stack of 0 is the default, so Items shows such an item by its name alone.
        item.stack = stack;
        if (slot < 0)
            Inventory.Instance.AddItem(item);
        else
            Inventory.Instance.AddItem(item, slot, container == "inv" ? SlotContainer.Inventory : container == "eq" ? SlotContainer.Equipment : container == "qa" ? SlotContainer.QuickAccess : SlotContainer.Looting);
    }

    public static List<string> Items(string container, int count)
    {
        List<string> items = new List<string>();
        for (int i = 0; i < count; i++)
        {
            Slot slot = Get<Slot>(container + "/" + i);
            items.Add(slot.IsEmpty ? "" : slot.ItemData.Item.name + (slot.ItemData.Item.stack > 0 ? "x" + slot.ItemData.Item.stack : ""));
        }
        return items;
    }
}
