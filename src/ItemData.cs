/*
 * Runs one item icon in the inventory UI. Initialize binds the icon to a Slot and an Item, links
 * the slot back to it and starts it in the Inventory container. The drag handlers detach it from
 * its slot and move it with the pointer, then snap it back unless HasBeenDropped was set during
 * the drag. Clicks in the QuickAccess container equip, use or wear the item through
 * PlayerController, and UseItem saves the inventory afterwards. Hovering swaps between the item's
 * two icons.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemData : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Slot Slot { get; set; }
    public Item Item { get; set; }
    public SlotContainer Container { get; set; }
    /// <summary>
    /// When this is true at the end of a drag, the icon stays where it landed instead of returning
    /// to Slot. OnEndDrag sets it back to false after every drag.
    /// </summary>
    public bool HasBeenDropped { get; set; }
    public RectTransform RectTransform { get; private set; }

    /// <summary>
    /// This is the parent the icon moves under while it is dragged, taken from Inventory.Instance
    /// in Initialize.
    /// </summary>
    RectTransform attachToRectTransform;
    Image myImage;
    Text itemCountText;
    CanvasGroup myCanvasGroup;

    Vector2 offsetPosition;
    
    /// <summary>
    /// Call this before any handler runs, because it caches the RectTransform, the Image and the
    /// count Text. The Text must be on the first child.
    /// </summary>
    public void Initialize(Slot slot, Item newItem)
    {
        RectTransform = transform as RectTransform;
        myImage = GetComponent<Image>();
        itemCountText = RectTransform.GetChild(0).GetComponent<Text>();

        this.Slot = slot;
        this.Item = newItem;
        // Gives the slot a back-link to this icon. Destroy and OnBeginDrag clear it, and OnEndDrag
        // restores it.
        this.Slot.ItemData = this;

        Container = SlotContainer.Inventory;
        attachToRectTransform = Inventory.Instance.inventoryRectTransform;

        UpdateItemCountText();
    }

    public void UseItem()
    {
        print(Item.name + " has been used!");
        // Ammo is destroyed only if Item.stack is 0 after Reload, so a partly used stack stays in
        // the inventory. Food, Medicine and any other tag are always destroyed.
        bool destroy = true;
        switch (Item.tag)
        {
            case "Ammo":
                PlayerController.Instance.Reload(this);
                destroy = Item.stack == 0;
                break;
            case "Food":
                PlayerController.Instance.IncreaseHunger(Item.value);
                break;
            case "Medicine":
                PlayerController.Instance.ModifyHealth(Item.value, true);
                break;
        }

        if (destroy)
            Destroy();

        // The save runs whether or not the item was destroyed.
        Inventory.Instance.SaveLocalInventoryItems();
    }

    public void DropItem()
    {
        // The drop point is dropDistance units along the player's forward vector. For example, a
        // player at (0,0,0) facing +z with dropDistance 2 drops at (0,0,2).
        Vector3 dropPosition = PlayerController.Instance.myTransform.position + (PlayerController.Instance.myTransform.forward * PlayerController.Instance.dropDistance);
        // The RPC is buffered through the server, so late joiners also spawn the model by name.
        // Stack, value and armor travel as instantiation data.
        NetworkMaster.Instance.photonView.RPC("InstantiateOwned", PhotonTargets.AllBufferedViaServer, 
            Item.model.name, 
            dropPosition, 
            Quaternion.identity, 
            0, 
            new object[] { Item.stack, Item.value, Item.armor });
        Destroy(gameObject);
    }

    public void Destroy()
    {
        // The slot link is cleared first so the slot reads as empty once the GameObject is gone.
        Slot.ItemData = null;
        Destroy(gameObject);
    }

    public void UpdateItemCountText()
    {
        // A stack of 0 shows a blank label instead of "0".
        itemCountText.text = Item.stack == 0 ? string.Empty : Item.stack.ToString();
    }

    #region DRAG AND DROP
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Passing false keeps the local layout values, so the icon can move freely over other
        // slots.
        RectTransform.SetParent(attachToRectTransform, false);

        // Dragging an item out of Equipment undoes its effect. A Build-type Equip item calls
        // Equip(-1, -1), and any other Equip item calls Equip with an empty string. Use and
        // Crafting items do nothing, and every other type is unworn using its type as an int slot.
        if (Container == SlotContainer.Equipment)
        {
            switch (Item.type)
            {
                case ItemType.Equip:
                    if (Item.craftingType == CraftingType.Build)
                        PlayerController.Instance.Equip(-1, -1);
                    else
                        PlayerController.Instance.Equip(string.Empty);
                    break;
                case ItemType.Use:
                    break;
                case ItemType.Crafting:
                    break;
                default:
                    PlayerController.Instance.Wear(string.Empty, (int)Item.type);
                    break;
            }
        }

        Slot.ItemData = null;
        // With raycastTarget off, the pointer reaches the slot underneath, so that slot can
        // receive the drop.
        myImage.raycastTarget = false;
    }
    public void OnDrag(PointerEventData eventData)
    {
        print("DRAG!!");
        RectTransform.position = eventData.position;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        print("ENDDRAG");
        // If nothing accepted the drop, the slot link is restored and the icon snaps back to the
        // slot's position.
        if (!HasBeenDropped)
        {
            Slot.ItemData = this;
            RectTransform.SetParent(Slot.RectTransform, false);
            RectTransform.position = Slot.RectTransform.position;
        }
        myImage.raycastTarget = true;
        HasBeenDropped = false;
    }
    #endregion

    #region CLICK
    public void OnPointerClick(PointerEventData eventData)
    {
        // Only QuickAccess items react to clicks. Equip items are equipped by name, Use items are
        // consumed, and all other types are worn in the slot given by their type.
        if (Container == SlotContainer.QuickAccess)
        {
            switch (Item.type)
            {
                case ItemType.Equip:
                    PlayerController.Instance.Equip(Item.name);
                    break;
                case ItemType.Use:
                    UseItem();
                    break;
                default:
                    PlayerController.Instance.Wear(Item.name, (int)Item.type);
                    break;
            }
        }
    }
    #endregion

    #region CLICK_DOWN_UP
    public void OnPointerDown(PointerEventData eventData)
    {
    }
    public void OnPointerUp(PointerEventData eventData)
    {
    }
    #endregion

    #region HOVER
    public void OnPointerEnter(PointerEventData eventData)
    {
        myImage.sprite = Item.hoveredIcon;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        myImage.sprite = Item.normalIcon;
    }
    #endregion

    /// <summary>
    /// Checks only the first touch and also requires the selected object to be tagged "DropPanel".
    /// With no touches it returns false.
    /// </summary>
    bool IsOverUIObject()
    {
        if (Input.touchCount > 0)
        {
            return (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) &&
                EventSystem.current.currentSelectedGameObject.tag == "DropPanel");
        }

        else
            return false;
    }
}
