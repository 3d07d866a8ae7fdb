/*
 * Shows in-app purchase state in the shop UI and unlocks the matching features. The IAP library
 * calls into this class as its delegate. On initialization every product runs through
 * HandlePruductPurchase with the receipt check, so owned products show SOLD and unowned ones show
 * BUY. A processed purchase runs the same routine without the check. The chosen skin color is
 * shared through PlayerController.skinColorIndex and the SkinColor key in ObscuredPrefs.
 */
using System.Collections.Generic;
using Digicrafts.IAP;
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour, IIAPDelegate
{
    public GameObject changeSkinPanel;

    public InputField serverPasswordInputField;
    public Text changeSkinText;
    public Text noAdsText;
    public Text serverPasswordsText;
    public Text expandInventoryText;


    /// <summary>
    /// Receives the product table, and passing true makes each product's owned state depend on its
    /// receipt.
    /// </summary>
    public void OnIAPInitialized(Dictionary<string, IAPProduct> products)
    {
        foreach (KeyValuePair<string, IAPProduct> product in products)
        {
            IAPProduct item = product.Value;
            HandlePruductPurchase(item, true);
        }
    }

    public void OnIAPInitializeFailed(string error)
    {
    }

    public void OnIAPPurchaseStart(IAPProduct product)
    {
    }

    /// <summary>
    /// A processed purchase counts as owned without a receipt check.
    /// </summary>
    public void OnIAPProcessPurchase(IAPProduct product, string transactionID, string receipt)
    {
        HandlePruductPurchase(product);
    }

    public void OnIAPPurchaseFailed(IAPProduct product, string failureReason)
    {
    }

    public void OnIAPProcessDeferred(IAPProduct product)
    {
    }

    public void OnIAPTransactionsRestored(bool success)
    {
    }

    /// <summary>
    /// Applies the chosen color now and stores it so that a later changeskin unlock can restore it.
    /// </summary>
    public void OnSkinColorTapped(int index)
    {
        PlayerController.skinColorIndex = index;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SkinColor", index);
    }

    /// <summary>
    /// With checkForReceipt false the owned branch always runs, and with true it runs only when
    /// product.hasReceipt is set. Ids that are not listed do nothing.
    /// </summary>
    void HandlePruductPurchase(IAPProduct product, bool checkForReceipt = false)
    {
        switch (product.id)
        {
            case "changeskin":
                if (!checkForReceipt || product.hasReceipt)
                {

                    if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("SkinColor"))
                    {
                        PlayerController.skinColorIndex = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SkinColor");
                    }

                    changeSkinPanel.SetActive(true);
                    changeSkinText.text = "SOLD";
                }
                else
                {
                    changeSkinPanel.SetActive(false);
                    changeSkinText.text = "BUY";
                }

                break;

            case "noads":
                if (!checkForReceipt || product.hasReceipt)
                {
                    noAdsText.text = "SOLD";
                }
                else
                {
                    // Without the no-ads product, an interstitial ad is requested.
                    Area730.Admob.AdmobManager.Instance.RequestInterstitial();
                    noAdsText.text = "BUY";
                }

                break;

            case "serverpasswords":
                if (!checkForReceipt || product.hasReceipt)
                {
                    serverPasswordInputField.interactable = true;
                    serverPasswordsText.text = "SOLD";
                }
                else
                {
                    serverPasswordInputField.interactable = false;
                    serverPasswordsText.text = "BUY";
                }

                break;

            case "expandinventory":
                if (!checkForReceipt || product.hasReceipt)
                {
                    // Runs on every owned pass, including each initialization that finds a
                    // receipt.
                    Inventory.ExpandInventory(24);
                    expandInventoryText.text = "SOLD";
                }
                else
                {
                    expandInventoryText.text = "BUY";
                }

                break;
        }
    }
}
