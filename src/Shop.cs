/*
 * Groups exchange ids under shop ids. A shop item is found by id, and the lookup returns null when
 * the list is missing or no item matches.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class ShopItem
{
	public string shopId;
	public List<string> exchangeIds = new List<string>();
}

public class Shop
{
	public List<ShopItem> shopItems;

	public ShopItem GetShopItem(string shopId)
	{
		if (shopItems == null)
		{
			return null;
		}
		return shopItems.Find(obj => obj.shopId.Equals(shopId));
	}
}
