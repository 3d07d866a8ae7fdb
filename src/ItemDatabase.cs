/*
 * Keeps the item definitions in a scene singleton and hands out copies, so callers can change
 * stack or value without touching the stored entries. Items are found by array index or by the
 * first matching name.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class ItemDatabase : MonoBehaviour
{
    public Item[] database;
    public static ItemDatabase Instance { get; private set; }

    private void Awake()
    {
        // Instance is set only in Awake, so lookups through it work only after this object has
        // woken.
        Instance = this;
    }

    public Item GetItemByID(int id)
    {
        // The id is used as a raw index, so an id outside the array throws
        // IndexOutOfRangeException.
        return database[id].Clone();
    }

    public Item GetItemByName(string name)
    {
        foreach (Item item in database)
        {
            if (item.name == name)
                return item.Clone();
        }

        // Returns null when no entry has this name.
        return null;
    }
}

[System.Serializable]
public class Item
{
    public string name;
    public string tag;
    public string description;
    public int value;
    public int stack;
    public int maxStack;
    public int armor;
    public int buildingSlot;
    public int buildingID;
    public Sprite normalIcon;
    public Sprite hoveredIcon;
    public ItemType type;
    public GameObject model;
    public CraftingType craftingType;
    public CraftingRequirement[] craftingRequirements;
    public bool IsStackable
    {
        get
        {
            // True only while stack is above 0, so an item whose stack runs out no longer counts
            // as stackable.
            return stack > 0;
        }
    }

    public Item Clone()
    {
        // MemberwiseClone copies shallowly. Sprites, the model and the requirements array stay
        // shared with the database entry, while the number fields are copied.
        return (Item)MemberwiseClone();
    }
}

[System.Serializable]
public class CraftingRequirement
{
    public Sprite icon;
    public string name;
    public int amount;
}
