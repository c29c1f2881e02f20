using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using SmartLocalization;

/// <summary>
/// Shop screen and the store's listener: one non-consumable product that removes the ads. A purchase
/// that goes through, or the product found already owned when the store starts, turns the ads off.
/// </summary>
public class shopView : MonoBehaviour, IStoreListener {

	public Canvas holdingCanvas;
	public GameManager delegateReference;
	public Text TextTitle;
	public Text TextDescription;
	public Text TextMessage;
	public Button buttonBuy;
	public Button buttonBack;

	string productId = "noads";
	IStoreController controller;

	public void ShowMe(bool doShow)
	{
		holdingCanvas.gameObject.SetActive (doShow);
		buttonBuy.gameObject.SetActive (!delegateReference.isAppPaidFor);
		if (doShow) {
			refreshLanguage ();
			TextMessage.text = string.Empty;
		}
	}

	void refreshLanguage()
	{
		TextTitle.text = LanguageManager.Instance.GetTextValue ("L_Shop");
		TextDescription.text = LanguageManager.Instance.GetTextValue (delegateReference.isAppPaidFor ? "L_PaidVersion" : "L_NoAdsDescription");
		buttonBuy.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_BuyNoAds");
		buttonBack.GetComponentInChildren<Text> ().text = LanguageManager.Instance.GetTextValue ("B_Back");
	}

	public void InitializePurchasing()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		builder.AddProduct (productId, ProductType.NonConsumable);
		UnityPurchasing.Initialize (this, builder);
	}

	/// <summary>
	/// Nothing happens until the store has started.
	/// </summary>
	public void BuyNoAds()
	{
		delegateReference.playDefaultSound ();
		if (controller != null)
			controller.InitiatePurchase (productId);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		if (controller.products.WithID (productId).hasReceipt)
			delegateReference.enableAds (false);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		delegateReference.enableAds (false);
		// Back to the menu, shown again without its no-ads button.
		delegateReference.uiManager.ShowMainMenuSilently ();
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		TextMessage.text = LanguageManager.Instance.GetTextValue ("L_PurchaseFailed");
	}
}
