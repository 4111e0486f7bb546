using UnityEngine;

/// <summary>
/// One offerwall network under BrinerexOfferwallManager; earned currency goes to HandlerReceivedCurrency.
/// </summary>
public abstract class AbstractOfferwallHandler : MonoBehaviour
{
	public abstract bool ApiKeysConfigured { get; }

	public abstract void ShowOffers();

	public abstract void CheckForCurrency();
}
