/*
 * Base MonoBehaviour for the store providers. Each virtual method gives a default: purchases do
 * nothing, nothing is consumed first, purchases are always allowed, init happens on awake, and
 * product-list requests only notify price listeners. Subclasses override the subset their store
 * needs.
 */
using UnityEngine;

public class InAppPurchaseProvider : MonoBehaviour
{
    protected float purchaseTimeOut = 20.0f;

    public virtual bool InitOnAwake()
    {
        return true;
    }


    public virtual void StartPurchase(StoreItem storeItem)
    {
    }
    public virtual bool DoConsumeBeforeAdding(StoreItem product)
    {
        return false;
    }
    public virtual void ReportPurchase(System.Collections.Generic.Dictionary<string, int> productValues, StoreItem product, string receipt, string signedData)
    {
    }
    /// <summary>
    /// Parameterless overload, separate from the StoreItem version that subclasses override.
    /// </summary>
    public virtual bool DoConsumeBeforeAdding()
    {
        return false;
    }
    public virtual bool CanMakePurchase()
    {
        return true;
    }


    public virtual void ShowErrorDialog(string title, string body, string ok)
    {
        Dialog.Instance.ShowOk(title, body, ok, null, true);
    }

    /// <summary>
    /// The default fetches nothing and just notifies price listeners.
    /// </summary>
    public virtual void RequestProductList()
    {
        InAppPurchase.instance.NotifyPriceUpdateDelegates();
    }

    public virtual void Init()
    {
    }


    public virtual bool IsIniting() { return false; }
}
