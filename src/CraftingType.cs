/// <summary>
/// Crafting category of an item; a Build item equips a building rather than a named tool.
/// </summary>
public enum CraftingType
{
    None,
    Tool,
    Cloth,
    Weapon,
    Build
}
