using UnityEngine;

/// <summary>
/// A resource under the scene's "Gathering" object. Each fitting hit gives amount of the item
/// itemID; after hits of them it is removed for everyone by its sibling index.
/// </summary>
public class GatheringItem : MonoBehaviour
{
    // The weapon that gathers this; empty means any hit does.
    public string weaponName;
    public int itemID;
    public int amount = 1;
    public int hits = 3;

    public void Gather(string weaponName)
    {
        if (!string.IsNullOrEmpty(this.weaponName) && this.weaponName != weaponName)
        {
            print("You need " + this.weaponName + " to gather " + name);
            return;
        }

        if (Inventory.Instance.IsFull())
        {
            print("Inventory is full!");
            return;
        }

        Item item = ItemDatabase.Instance.GetItemByID(itemID);
        item.stack = amount;
        Inventory.Instance.AddItem(item);

        hits--;

        if (hits <= 0)
        {
            NetworkMaster.Instance.photonView.RPC("DestroyGathering", PhotonTargets.AllBuffered, transform.GetSiblingIndex());
        }
    }
}
