/*
 * Shows one shop item and runs its purchase. SetInfo stores the controller, exchange and slot
 * type, then fills the name, image, price and output amount from them. PACK items are bought
 * through a server exchange whose results open a pack popup and reload the inventory. CASH and AP
 * items first ask the server whether the product can be bought, and RequestBuy then hands their
 * store product ID to the ShopController. Their price comes from the store's localized price
 * string once the purchaser is initialized.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;

using LitJson;
using BehaviorDesigner.Runtime;

public class ShopSlot : MonoBehaviour {

	public enum SLOT_TYPE {
		PACK,
		CASH,
		AP
	}

	[SerializeField] AceLabelParser			_lpName;
	[SerializeField] UISprite				_sprImage;
	[SerializeField] AceSwitch				_switchExchange;
	[SerializeField] UILabel				_lbPriceCash;
	[SerializeField] UILabel				_lbPriceMoney;
    [SerializeField] UILabel                _lbPriceAp;
	[SerializeField] UILabel				_lbOutputAp;
	[SerializeField] UILabel				_lbOutputCash;
    [SerializeField] GameObject             _goEffect;

	MetaExchange			_shopSlotExchange;

	SLOT_TYPE				_slotType;

	public ShopController _shopController;

	public MetaExchange ShopSlotExchange {
		get { return _shopSlotExchange; }
	}

	public SLOT_TYPE SlotType {
		get { return _slotType; }
	}

	/// <summary>
	/// SetInfo must run before any click or buy handler, because each handler reads the stored
	/// exchange and slot type.
	/// </summary>
	public void SetInfo(ShopController shopController, MetaExchange exchange, SLOT_TYPE slotType, bool isShowEffect = false) {
		_shopController = shopController;
		_shopSlotExchange = exchange;
		_slotType = slotType;

		_lpName.Id = _shopSlotExchange.GetName();
		_sprImage.spriteName = _shopSlotExchange.GetImgName ();

        if (slotType == SLOT_TYPE.AP || slotType == SLOT_TYPE.CASH) {
            if (InAppPurchaser.IsInitialized()) {
                // The exchange ID maps to a product meta entry, and its productId names the store
                // product.
                MetaProduct productInfo = MetaInfoManager.Instance.GetMetaInfoProduct().GetProduct(_shopSlotExchange.exchangeId);
                Product product = InAppPurchaser.StoreController.products.WithID(productInfo.productId);
                _switchExchange.SetCase("MONEY");
                _lbPriceMoney.text = product.metadata.localizedPriceString;
            } else {
                // Before the store is initialized, the price shows "-".
                _switchExchange.SetCase("MONEY");
                _lbPriceMoney.text = "-";
            }
        } else {
            if (_shopSlotExchange.giveList != null) {
                // For PACK slots the first give entry is the cost: its asset code selects the
                // switch case, and the same formatted count fills all three price labels.
                AssetCnt giveAssetCnt = _shopSlotExchange.giveList[0];
                if (giveAssetCnt != null) {
                    _switchExchange.SetCase(giveAssetCnt.assetCode);
                    _lbPriceCash.text = AceUtil.Instance.ConvertComma(giveAssetCnt.cnt);
                    _lbPriceMoney.text = "$ " + AceUtil.Instance.ConvertComma(giveAssetCnt.cnt);
                    _lbPriceAp.text = AceUtil.Instance.ConvertComma(giveAssetCnt.cnt);
                }
            } else {
                // With no give list the price shows "0".
                _switchExchange.SetCase("MONEY");
                _lbPriceMoney.text = "0";
            }
        }

		// Only the output label that matches the slot type is shown, and PACK shows neither. The
		// amount is the count of cash or AP in the take list.
		switch (_slotType) {
			case SLOT_TYPE.PACK:
				_lbOutputAp.gameObject.SetActive (false);
				_lbOutputCash.gameObject.SetActive (false);
				break;
			case SLOT_TYPE.CASH:
				int cashCnt = _shopSlotExchange.GetAssetCntInTakeList (GameConstant.cashAssetCode);
				_lbOutputCash.text = AceUtil.Instance.ConvertComma(cashCnt);
				_lbOutputAp.gameObject.SetActive (false);
				_lbOutputCash.gameObject.SetActive (true);
				break;
			case SLOT_TYPE.AP:
				int apCnt = _shopSlotExchange.GetAssetCntInTakeList (GameConstant.apAssetCode);
				_lbOutputAp.text = AceUtil.Instance.ConvertComma(apCnt);
				_lbOutputAp.gameObject.SetActive (true);
				_lbOutputCash.gameObject.SetActive (false);
				break;
		}

        _goEffect.SetActive(isShowEffect);
    }
	
	public void OnShopSlotClick()
	{
		switch (_slotType) {
			case SLOT_TYPE.PACK:
				bool isBuyAble = false;
				isBuyAble = IsBuyable();
				if( isBuyAble ) {
					// For PACK slots the info popup opens when IsBuyable returns true, and an
					// alert opens otherwise.
					PopupPackInfo.Create(this, false, true);
				} else {
					PopupCommonAlert.Create( "Can not buy", null, false, true );
				}
				break;
			case SLOT_TYPE.CASH:
			case SLOT_TYPE.AP:
                MetaProduct metaProduct = MetaInfoManager.Instance.GetMetaInfoProduct().GetProduct( _shopSlotExchange.exchangeId );
				// The buyable check runs on the server. IsBuyableCallback then opens the purchase
				// popup or an alert, based on the response's "buyable" flag.
				StartCoroutine( PelveVioCMD.Instance.CheckProductBuyable( metaProduct.productId, IsBuyableCallback ) );
                break;
		}
    }

    public void IsBuyableCallback (JsonData data)
    {
        bool isBuyAble = false;

        IDictionary dic = data;
        isBuyAble = AceUtil.Instance.GetBoolJsonData(data, dic, "buyable");

        if (isBuyAble) {
            PopupShopBuyApCash.Create(this, false, true);
        } else {
            PopupCommonAlert.Create("Can not buy", null, false, true);
        }
    }

	public bool IsBuyable() {
		return true;
	}

	/// <summary>
	/// PACK goes through a server exchange handled by ProcessBuy; the other types go to the store
	/// by product ID through the ShopController.
	/// </summary>
	public void RequestBuy() {
		if (_slotType == SLOT_TYPE.PACK)
        {
            StartCoroutine(PelveVioCMD.Instance.Exchange(_shopSlotExchange.exchangeId, ProcessBuy, ProcessError));
        } else {
			MetaProduct metaProduct = MetaInfoManager.Instance.GetMetaInfoProduct ().GetProduct (_shopSlotExchange.exchangeId);
			string productId = metaProduct.productId;
			_shopController.BuyProductID (productId);
		}
	}

	public void ProcessBuy(JsonData data) {
		IDictionary dic = data;

		List<ExchangeResult> listExchangeResult = new List<ExchangeResult>();
		
		JsonData retTakeResults = AceUtil.Instance.GetArrayJsonData(data, dic, "takeResults");
		if( retTakeResults != null && retTakeResults.IsArray ) {
			for( int i = 0; i < retTakeResults.Count; i++ ) {
				try {
					ExchangeResult exchangeResult = JsonMapper.ToObject<ExchangeResult>( retTakeResults[i].ToJson() );
					
					IDictionary dicTake = retTakeResults[ i ];
					JsonData retTakeFeatures = AceUtil.Instance.GetArrayJsonData(retTakeResults[i], dicTake, "useResults");
					if( retTakeFeatures != null && retTakeFeatures.IsArray )
					{
						exchangeResult.SetAssetFeatures( retTakeFeatures );
					}
					listExchangeResult.Add( exchangeResult );
				} catch( JsonException ) {
					
				}
			}
		}
		
		// This popup opens even when no take result was read. The inventory is then fetched again
		// and stored.
		PopupPack.Create( _shopSlotExchange.imgName, listExchangeResult, true, false);
		
		StartCoroutine( PelveVioCMD.Instance.GetInventory( ProcessInventory, false ) );
	}

	public void ProcessInventory( JsonData data ) {
		GameContext.Instance.SetApiInventory( data );
	}

	public bool ProcessError(string errorCode, JsonData errorParams) {
		return false;
	}
}
