/*
 * Builds a lookup from exchange id to MetaExchange out of the info array, after the base class has
 * read key and hash.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MetaInfoExchange : MetaInfo
{
	public Dictionary<string, MetaExchange> dictExchange = new Dictionary<string, MetaExchange>();

	public MetaInfoExchange(JsonData data) : base(data)
	{
		IDictionary jd = data;

		const string key = "info";
		if (AceUtil.Instance.IsArrayJsonData(data, jd, key))
		{
			var objJsonData = AceUtil.Instance.GetArrayJsonData(data, jd, key);
			for (var i = 0; i < objJsonData.Count; ++ i)
			{
				var exchange = JsonMapper.ToObject<MetaExchange>(objJsonData[i].ToJson());
				// Entries without an id are skipped. A repeated id makes Dictionary.Add throw,
				// which ends construction.
				if (exchange != null && !string.IsNullOrEmpty(exchange.exchangeId))
				{
					dictExchange.Add(exchange.exchangeId, exchange);
				}
			}
		}
	}

	/// <summary>
	/// Returns null rather than throwing for an unknown id.
	/// </summary>
	public MetaExchange GetExchange(string exchangeId)
	{
		return dictExchange.ContainsKey(exchangeId)
			? dictExchange[exchangeId]
			: null;
	}
}
