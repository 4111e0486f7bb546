/*
 * Abstract offerwall contract: platform check, setup, offer availability, showing the wall and
 * checking for earned currency.
 */
using UnityEngine;

public abstract class OfferwallProvider : MonoBehaviour
{
	public abstract bool SupportsPlatform(RuntimePlatform platform);
	
	// Actual Offerwalls Functionality
	public abstract void Initialize();
	public abstract bool HasOffers();
	public abstract void ShowOfferwall();
	public abstract void CheckForNewCurrency();
}
