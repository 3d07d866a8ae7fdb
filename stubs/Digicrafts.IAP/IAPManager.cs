// Stands in for Digicrafts IAP's billing service, placed in the menu scene.
// Plain stand-in: it never sells. On Start it reports every product to its delegate as unpaid.
// Nothing here makes a product paid.
using System.Collections.Generic;
using UnityEngine;

namespace Digicrafts.IAP
{
    public class IAPManager : MonoBehaviour
    {
        // A MonoBehaviour that implements IIAPDelegate, e.g. the Shop.
        public MonoBehaviour iapDelegate;
        public string[] productIds = { "changeskin", "noads", "serverpasswords", "expandinventory" };

        void Start()
        {
            Dictionary<string, IAPProduct> products = new Dictionary<string, IAPProduct>();
            foreach (string productId in productIds)
            {
                products[productId] = new IAPProduct() { id = productId, hasReceipt = false };
            }

            IIAPDelegate target = iapDelegate as IIAPDelegate;
            if (target != null)
            {
                target.OnIAPInitialized(products);
            }
        }
    }
}
