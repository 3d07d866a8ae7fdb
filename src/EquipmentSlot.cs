using UnityEngine.EventSystems;

/// <summary>
/// Equipment slot for one item kind: the slot at Index takes only items whose (int)type is Index.
/// What lies here is held, worn or chosen for building.
/// </summary>
public class EquipmentSlot : Slot
{
    public override void OnDrop(PointerEventData eventData)
    {
        ItemData itemData = eventData.pointerDrag.GetComponent<ItemData>();

        // Another kind is refused: the drop is left alone, so the item returns to its slot.
        if (itemData == null || (int)itemData.Item.type != Index)
        {
            return;
        }

        base.OnDrop(eventData);

        ItemData.Container = SlotContainer.Equipment;
        Equip(ItemData);
    }

    /// <summary>
    /// The reverse of what ItemData.OnBeginDrag undoes when an item leaves an equipment slot.
    /// </summary>
    public void Equip(ItemData data)
    {
        Item item = data.Item;

        switch (item.type)
        {
            case ItemType.Equip:
                if (item.craftingType == CraftingType.Build)
                    PlayerController.Instance.Equip(item.buildingSlot, item.buildingID);
                else
                    PlayerController.Instance.Equip(item.name);
                break;
            case ItemType.Use:
                break;
            case ItemType.Crafting:
                break;
            default:
                PlayerController.Instance.Wear(item.name, (int)item.type);
                break;
        }
    }
}
