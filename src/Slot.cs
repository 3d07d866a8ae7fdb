/*
 * Base class for inventory UI slots that accept dragged items. A drop either places the item into
 * an empty slot, merges it into a matching stackable stack, or swaps it with the item already
 * held. In each case the ItemData's Slot and the slot's ItemData are kept pointing at each other,
 * and then the local inventory is saved. Initialize must run before any drop because it sets
 * RectTransform.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Slot : MonoBehaviour, IDropHandler
{
    public ItemData ItemData { get; set; }

    public RectTransform RectTransform { get; private set; }

    public int Index { get; private set; }

    public bool IsEmpty { get { return ItemData == null; } }


    public virtual void Initialize(int index, RectTransform parent)
    {
        RectTransform = transform as RectTransform;
        RectTransform.SetParent(parent, false);
        Index = index;
    }

    public virtual void OnDrop(PointerEventData eventData)
    {
        ItemData itemData = eventData.pointerDrag.GetComponent<ItemData>();

        if (itemData == null)
        {
            return;
        }

        itemData.HasBeenDropped = true;

        //This Slot is empty
        if (IsEmpty)
        {
            itemData.RectTransform.SetParent(RectTransform);
            itemData.RectTransform.position = RectTransform.position;
            itemData.Slot = this;

            ItemData = itemData;
        }
        else if (itemData.Item.IsStackable && itemData.Item.name == ItemData.name)
        {
            // Example: a target stack of 7 with a max of 10 leaves freeSpace 3, so dragging 5
            // moves 3 and leaves 10 and 2.
            int freeSpace = ItemData.Item.maxStack - ItemData.Item.stack;

            if (itemData.Item.stack > freeSpace)
            {
                ItemData.Item.stack += freeSpace;
                itemData.Item.stack -= freeSpace;

                ItemData.UpdateItemCountText();
                itemData.UpdateItemCountText();

                // The remainder goes back to its original slot.
                itemData.RectTransform.SetParent(itemData.Slot.RectTransform);
                itemData.RectTransform.position = itemData.Slot.RectTransform.position;
                itemData.Slot.ItemData = itemData;
            }
            else
            {
                // The whole dragged stack fits, so its ItemData is destroyed after merging.
                ItemData.Item.stack += itemData.Item.stack;
                ItemData.UpdateItemCountText();
                itemData.Destroy();
            }
        }
        else
        {
            //Item is different, so swap items
            itemData.RectTransform.SetParent(RectTransform);
            itemData.RectTransform.position = RectTransform.position;

            ItemData.RectTransform.SetParent(itemData.Slot.RectTransform);
            ItemData.RectTransform.position = itemData.Slot.RectTransform.position;


            // The old slot is held first because itemData.Slot is overwritten next, and the
            // displaced item also takes on the dragged item's container.
            Slot tempSlot = itemData.Slot;
            itemData.Slot = this;
            ItemData.Slot = tempSlot;
            tempSlot.ItemData = ItemData;
            ItemData.Container = itemData.Container;
            ItemData = itemData;
        }

        Inventory.Instance.SaveLocalInventoryItems();
    }
}
