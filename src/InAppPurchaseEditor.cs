/*
 * Completes purchases without any store. StartPurchase reports success at once with an empty
 * receipt and no signed data. ReportPurchase does nothing, and CanMakePurchase is always true.
 */
using UnityEngine;

public class InAppPurchaseEditor : InAppPurchaseProvider
{

    public override void StartPurchase(StoreItem storeItem)
    {
        InAppPurchase.instance.PurchaseSuccessful(storeItem, string.Empty, null);
    }
    public override bool DoConsumeBeforeAdding(StoreItem product)
    {
        return false;
    }
    public override void ReportPurchase(System.Collections.Generic.Dictionary<string, int> productValues, StoreItem product, string receipt, string signedData)
    {
    }

    #region Interface implementation
    public override bool CanMakePurchase()
    {
        return true;
    }

    public override void ShowErrorDialog(string title, string body, string ok)
    {
        Dialog.Instance.ShowOk(title, body, ok, null, true);
    }

    public override void RequestProductList()
    {
        // Nothing is fetched, so listeners see whatever productToPrice already holds.
        InAppPurchase.instance.NotifyPriceUpdateDelegates();
    }
    #endregion

}
