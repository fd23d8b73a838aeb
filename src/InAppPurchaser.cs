using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Purchasing;

/// <summary>
/// Buys products through the device's store. Init lists the products and calls back once the store
/// is ready or could not start; a purchase ends in the success or the error callback; FinishBuy
/// tells the store that the game has given the product.
/// </summary>
public class InAppPurchaser : IStoreListener
{
	public delegate void InitializedCallback();
	public delegate void SuccessCallback(PurchaseEvent purchaseEvent);
	public delegate void ErrorCallback(InAppPurchaserError error);

	private static IStoreController _storeController;

	private InitializedCallback _initializedCallback;
	private SuccessCallback _successCallback;
	private ErrorCallback _errorCallback;
	private Product _pendingProduct;

	public static IStoreController StoreController
	{
		get { return _storeController; }
	}

	public static bool IsInitialized()
	{
		return _storeController != null;
	}

	public void Init(List<string> productIds, InitializedCallback initializedCallback, SuccessCallback successCallback, ErrorCallback errorCallback)
	{
		_initializedCallback = initializedCallback;
		_successCallback = successCallback;
		_errorCallback = errorCallback;

		ConfigurationBuilder builder = ConfigurationBuilder.Instance();
		foreach (string productId in productIds)
			builder.AddProduct(productId, ProductType.Consumable);
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyProductID(string productId)
	{
		if (!IsInitialized())
		{
			OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
			return;
		}
		_storeController.InitiatePurchase(productId);
	}

	public void FinishBuy()
	{
		if (_pendingProduct != null)
		{
			_storeController.ConfirmPendingPurchase(_pendingProduct);
			_pendingProduct = null;
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_storeController = controller;
		if (_initializedCallback != null)
			_initializedCallback();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		if (_initializedCallback != null)
			_initializedCallback();
	}

	/// <summary>
	/// The purchase stays pending until FinishBuy, after the backend has given the product.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product product = e.purchasedProduct;
		_pendingProduct = product;

		PurchaseEvent purchaseEvent = new PurchaseEvent();
		purchaseEvent.productId = product.definition.id;
		purchaseEvent.name = product.definition.id;
		purchaseEvent.receipt = product.receipt;
		purchaseEvent.transactionID = product.transactionID;
		purchaseEvent.payload = product.receipt;
		purchaseEvent.signature = string.Empty;
		purchaseEvent.price = product.metadata.localizedPriceString;
		purchaseEvent.priceNumber = product.metadata.localizedPrice.ToString(CultureInfo.InvariantCulture);
		purchaseEvent.isoCurrencyCode = product.metadata.isoCurrencyCode;
		_successCallback(purchaseEvent);

		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		InAppPurchaserError error = new InAppPurchaserError(product, failureReason);
		error.errorCode = failureReason.ToString();
		_errorCallback(error);
	}
}
