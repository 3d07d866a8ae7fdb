/*
 * An inventory slot is locked when its index is at or above Inventory.MaxSlots. Locked slots are
 * drawn gray and ignore drops, and any drop they accept marks the item as in the inventory
 * container.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventorySlot : Slot
{
    private Image myImage;

    public bool IsLocked
    {
        get
        {
            return Index >= Inventory.MaxSlots;
        }
    }

    public override void Initialize(int index, RectTransform parent)
    {
        base.Initialize(index, parent);
        myImage = GetComponent<Image>();
        UpdateSlot();
    }

    public override void OnDrop(PointerEventData eventData)
    {
        if (!IsLocked)
        {           
                base.OnDrop(eventData);
                ItemData.Container = SlotContainer.Inventory;            
        }
    }

    public void UpdateSlot()
    {
        myImage.color = IsLocked ? Color.gray : Color.white;
    }
}
