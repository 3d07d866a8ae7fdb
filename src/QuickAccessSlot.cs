/*
 * Slot that, after base drop handling, marks the item it now holds as quick-access.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class QuickAccessSlot : Slot
{
    public override void OnDrop(PointerEventData eventData)
    {
        base.OnDrop(eventData);

        if (ItemData != null)
        {
            ItemData.Container = SlotContainer.QuickAccess;
        }
    }
}
