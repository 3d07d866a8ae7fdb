// Stands in for Digicrafts IAP's delegate interface and product record (in-app purchases).
// Plain stand-in: the callbacks src/Shop.cs implements, and a product with its id and receipt flag.
using System.Collections.Generic;

namespace Digicrafts.IAP
{
    public interface IIAPDelegate
    {
        void OnIAPInitialized(Dictionary<string, IAPProduct> products);
        void OnIAPInitializeFailed(string error);
        void OnIAPPurchaseStart(IAPProduct product);
        void OnIAPProcessPurchase(IAPProduct product, string transactionID, string receipt);
        void OnIAPPurchaseFailed(IAPProduct product, string failureReason);
        void OnIAPProcessDeferred(IAPProduct product);
        void OnIAPTransactionsRestored(bool success);
    }

    public class IAPProduct
    {
        public string id;
        public bool hasReceipt;
    }
}
