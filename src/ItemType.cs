/// <summary>
/// The first seven kinds are the equipment slots, in slot order: an item goes into the equipment
/// slot whose index is its kind, and clothes are worn from the player's equipment child of that name.
/// </summary>
public enum ItemType
{
    Head,
    Face,
    Body,
    Legs,
    Feet,
    Equip,
    Back,
    Use,
    Crafting
}
