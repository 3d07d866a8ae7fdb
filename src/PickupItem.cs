/*
 * A pickup in the world: its Item comes from ItemDatabase by itemID. When the object was created
 * at runtime through PhotonNetwork.Instantiate, the stack, value and armor sent as instantiation
 * data replace the item's own values in GetItem.
 */
using UnityEngine;

public class PickupItem : Photon.MonoBehaviour
{
    public int itemID;
    public Item[] Items { get; set; }

    private int lastItemStack, lastItemValue, lastItemArmor;
    private Item item;

    private void Awake()
    {
        if (photonView.isRuntimeInstantiated)
        {
            // The indices follow the order NetworkMaster.SpawnItems packs them, and each entry
            // must be a boxed int for the cast to work.
            lastItemStack = (int)photonView.instantiationData[0];
            lastItemValue = (int)photonView.instantiationData[1];
            lastItemArmor = (int)photonView.instantiationData[2];
        }
    }

    // Use this for initialization
    private void Start()
    {
        item = ItemDatabase.Instance.GetItemByID(itemID);
        name = item.name;
    }

    /// <summary>
    /// Leaves the object in place: it only makes the rigidbody kinematic and turns the collider
    /// off.
    /// </summary>
    public void Destroy()
    {
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        if (rigidbody != null)
        {
            rigidbody.isKinematic = true;
        }
        GetComponent<Collider>().enabled = false;
    }

    public Item GetItem()
    {
        if (photonView.isRuntimeInstantiated)
        {
            item.stack = lastItemStack;
            item.value = lastItemValue;
            item.armor = lastItemArmor;
        }

        return item;
    }
}
