// Stands in for Digicrafts IAP's billing service, placed in the menu scene.
// Plain stand-in: it never sells. On Start it reports every product to its delegate as unpaid,
// and it answers every purchase as failed. Nothing here makes a product paid.
using System.Collections.Generic;
using UnityEngine;

namespace Digicrafts.IAP
{
    public class IAPManager : MonoBehaviour
    {
        // A MonoBehaviour that implements IIAPDelegate, e.g. the Shop.
        public MonoBehaviour iapDelegate;
        public string[] productIds = { "changeskin", "noads", "serverpasswords", "expandinventory" };

        private Dictionary<string, IAPProduct> products = new Dictionary<string, IAPProduct>();

        void Start()
        {
            products.Clear();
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

        public void Purchase(string productId)
        {
            IAPProduct product;
            if (!products.TryGetValue(productId, out product))
            {
                product = new IAPProduct() { id = productId, hasReceipt = false };
            }

            IIAPDelegate target = iapDelegate as IIAPDelegate;
            if (target != null)
            {
                target.OnIAPPurchaseFailed(product, "The billing service is not available.");
            }
        }
    }
}
