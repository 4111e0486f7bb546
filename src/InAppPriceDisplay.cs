using UnityEngine;

/// <summary>
/// Shows the store's price for ProductIdentifier on priceLabel once InAppPurchase knows it.
/// </summary>
public class InAppPriceDisplay : MonoBehaviour {
	public string ProductIdentifier;
	public UILabel priceLabel;

	void Update() {
		if (string.IsNullOrEmpty(ProductIdentifier) || InAppPurchase.instance == null) {
			return;
		}
		string price = InAppPurchase.instance.GetPrice(ProductIdentifier);
		if (price != string.Empty) {
			priceLabel.text = price;
		}
	}
}
