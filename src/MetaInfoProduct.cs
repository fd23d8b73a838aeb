/*
 * Builds a lookup of products keyed by exchange id, not product id, from the info array. Entries
 * that fail to parse are logged and skipped.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MetaProduct
{
	public string productId;
	public string exchangeId;
}

public class MetaInfoProduct : MetaInfo
{
	public Dictionary<string, MetaProduct> dictProduct = new Dictionary<string, MetaProduct>();

	public MetaInfoProduct(JsonData data) : base(data)
	{
		IDictionary jd = data;

		const string key = "info";
		if (AceUtil.Instance.IsArrayJsonData(data, jd, key))
		{
			var objJsonData = AceUtil.Instance.GetArrayJsonData(data, jd, key);
			for (var i = 0; i < objJsonData.Count; ++ i)
			{
				try
				{
					var product = JsonMapper.ToObject<MetaProduct>(objJsonData[i].ToJson());
					
					// Entries without an exchange id are dropped. A duplicate exchange id makes
					// Add throw ArgumentException, which the JsonException catch does not handle.
					if (product != null && !string.IsNullOrEmpty(product.exchangeId))
					{
						dictProduct.Add(product.exchangeId, product);
					}
				}
				catch (JsonException)
				{
					Debug.LogError("Product Parsing Error");
				}
			}
		}
	}

	/// <summary>
	/// Returns null for an unknown exchange id.
	/// </summary>
	public MetaProduct GetProduct(string exchangeId)
	{
		return dictProduct.ContainsKey(exchangeId)
			? dictProduct[exchangeId]
			: null;
	}
}
