/// <summary>
/// Which container an item's slot belongs to; equipment drops set Equipment.
/// </summary>
public enum SlotContainer
{
    Inventory,
    Equipment,
    QuickAccess,
    Looting
}
