// Stands in for Digicrafts IAP's delegate interface and product record (in-app purchases).
// Plain stand-in: the callback the billing stand-in makes, and a product with its id and receipt flag.
using System.Collections.Generic;

namespace Digicrafts.IAP
{
    public interface IIAPDelegate
    {
        void OnIAPInitialized(Dictionary<string, IAPProduct> products);
    }

    public class IAPProduct
    {
        public string id;
        public bool hasReceipt;
    }
}
