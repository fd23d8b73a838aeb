using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shop page: a slot for each pack, cash and AP exchange that the shop sells, under the shop tab
/// of the same name, and the login reward slot. Cash and AP are sold for money through the store.
/// </summary>
public class UIShop : MonoBehaviour
{
	[SerializeField] private GameObject _goTopUI;
	[SerializeField] private UIScrollView _scrollView;
	[SerializeField] private GameObject _goShopSlot;
	[SerializeField] private UIGrid _gridPack;
	[SerializeField] private UIGrid _gridCash;
	[SerializeField] private UIGrid _gridAp;
	[SerializeField] private ShopRewardSlot _shopRewardSlot;
	[SerializeField] private ShopController _shopController;

	private Shop _shop;
	private List<ShopSlot> _listShopSlot = new List<ShopSlot>();

	/// <summary>
	/// Starts the store with the products of the cash and AP exchanges; callback runs once the
	/// store is ready, or could not start.
	/// </summary>
	public void InitInApp(Shop shop, InAppPurchaser.InitializedCallback callback)
	{
		_shop = shop;

		List<string> productIds = new List<string>();
		foreach (string exchangeId in GetExchangeIds(ShopSlot.SLOT_TYPE.CASH).Concat(GetExchangeIds(ShopSlot.SLOT_TYPE.AP)))
		{
			MetaProduct product = MetaInfoManager.Instance.GetMetaInfoProduct().GetProduct(exchangeId);
			if (product != null)
				productIds.Add(product.productId);
		}

		_shopController.InAppStart(productIds, callback);
	}

	public void SetInfo()
	{
		ClearList();

		GenerateShopSlots(ShopSlot.SLOT_TYPE.PACK, _gridPack);
		GenerateShopSlots(ShopSlot.SLOT_TYPE.CASH, _gridCash);
		GenerateShopSlots(ShopSlot.SLOT_TYPE.AP, _gridAp);

		_shopRewardSlot.SetInfo(SetInfo);

		ResetUI();
	}

	private List<string> GetExchangeIds(ShopSlot.SLOT_TYPE slotType)
	{
		ShopItem shopItem = _shop.GetShopItem(slotType.ToString());
		return shopItem != null ? shopItem.exchangeIds : new List<string>();
	}

	private void GenerateShopSlots(ShopSlot.SLOT_TYPE slotType, UIGrid grid)
	{
		foreach (string exchangeId in GetExchangeIds(slotType))
		{
			MetaExchange exchange = MetaInfoManager.Instance.GetMetaInfoExchange().GetExchange(exchangeId);
			if (exchange == null)
				continue;

			GameObject goSlot = Instantiate(_goShopSlot);
			goSlot.transform.parent = grid.transform;
			goSlot.transform.localPosition = Vector3.zero;
			goSlot.transform.localScale = Vector3.one;
			ShopSlot shopSlot = goSlot.GetComponent<ShopSlot>();
			shopSlot.SetInfo(_shopController, exchange, slotType);
			_listShopSlot.Add(shopSlot);
		}

		grid.Reposition();
	}

	public void ClearList()
	{
		foreach (ShopSlot shopSlot in _listShopSlot)
		{
			DestroyImmediate(shopSlot.gameObject);
		}
		_listShopSlot.Clear();
	}

	public IEnumerator ResetForUINotch()
	{
		Vector3 vPos = _goTopUI.transform.localPosition;
		vPos.y -= 40;
		_goTopUI.transform.localPosition = vPos;

		yield return StartCoroutine(ResetScrollView());
	}

	/// <summary>
	/// Waits one frame so the grids are laid out before the scroll view measures its content.
	/// </summary>
	public IEnumerator ResetScrollView()
	{
		yield return null;

		_scrollView.contentPivot = UIWidget.Pivot.Top;
		_scrollView.ResetPosition();
	}

	public void ResetUI()
	{
		StartCoroutine(ResetScrollView());
	}
}
