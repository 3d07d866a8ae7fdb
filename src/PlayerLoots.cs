/*
 * Holds a networked player's loot items, parsed from the first instantiation data entry on Awake
 * and emptied by RPC.
 */
using UnityEngine;
public class PlayerLoots : Photon.MonoBehaviour {
    public Item[] Items { get; set; }

    void Awake()
    {
        Items = Inventory.Instance.GetAllItemsFromString(photonView.instantiationData[0].ToString());
    }

    [PunRPC]
    public void ClearItems()
    {
        Items = new Item[0];
    }
}
