/*
 * Shows an AP or cash pack that is bought with real money. It shows the amount given, taken from
 * the exchange's take list, and the store's localized price from Unity IAP. Buying is passed to
 * the ShopSlot.
 */
using UnityEngine;
using LitJson;
using UnityEngine.Purchasing;

public class PopupShopBuyApCash : UIFullScreenPopup
{
    [SerializeField] private UISprite _sprItem;

    [SerializeField] private UILabel _lbOutput;

    [SerializeField] private AceSwitch _switchBtnBuy;
    [SerializeField] private UILabel _lbPriceCash;
    [SerializeField] private UILabel _lbPriceAp;
    [SerializeField] private UILabel _lbPriceMoney;

    private ShopSlot _shopSlot;

    public static void Create(ShopSlot shopSlot, bool isAccumulate = false, bool hasDimmedLayer = true)
    {
        PopupManager.Instance.CreatePopup("PopupShopBuyApCash", isAccumulate, hasDimmedLayer, delegate (GameObject goPopup) {
            PopupShopBuyApCash popup = goPopup.GetComponent<PopupShopBuyApCash>();
            popup.SetInfo(shopSlot);
        });
    }

    public void SetInfo(ShopSlot shopSlot)
    {
        _shopSlot = shopSlot;
        _sprItem.spriteName = _shopSlot.ShopSlotExchange.imgName;

        // Any slot type other than CASH shows the AP amount.
        if (_shopSlot.SlotType == ShopSlot.SLOT_TYPE.CASH)
        {
            int cashCnt = _shopSlot.ShopSlotExchange.GetAssetCntInTakeList(GameConstant.cashAssetCode);
            _lbOutput.text = AceUtil.Instance.ConvertComma(cashCnt);
        }
        else
        {
            int apCnt = _shopSlot.ShopSlotExchange.GetAssetCntInTakeList(GameConstant.apAssetCode);
            _lbOutput.text = AceUtil.Instance.ConvertComma(apCnt);
        }

		// The exchange id leads to a meta product. That product's productId is looked up in the
		// IAP store controller's product collection to read its localized price string.
		MetaProduct product = MetaInfoManager.Instance.GetMetaInfoProduct().GetProduct(_shopSlot.ShopSlotExchange.exchangeId);
		Product sdkProduct = InAppPurchaser.StoreController.products.WithID(product.productId);

		// The button always uses the MONEY case, so the cash and AP price labels are not filled
		// here.
		_switchBtnBuy.SetCase("MONEY");
        _lbPriceMoney.text = sdkProduct.metadata.localizedPriceString;
    }

    public void OnClickBuy()
    {
        _shopSlot.RequestBuy();
    }
}
