/*
 * Describes one exchange entry: its display text plus what is given and what is taken, as
 * asset-count lists. The string getters return an empty string in place of null. The take-list
 * helpers count either one asset or the card total, using asset metadata.
 */
using System;
using System.Collections.Generic;

public class MetaExchange
{
	public string exchangeId;
	public string imgName;
	public string name;
	public string descr;
	public List<AssetCnt> giveList = new List<AssetCnt>();
	public List<AssetCnt> takeList = new List<AssetCnt>();

	/// <summary>
	/// Only null changes here; an empty id is returned as it is.
	/// </summary>
	public string GetExchangeId()
	{
		return string.IsNullOrEmpty(exchangeId)
			? string.Empty
			: exchangeId;
	}

	public string GetImgName()
	{
		return string.IsNullOrEmpty(imgName)
			? string.Empty
			: imgName;
	}

	public string GetName()
	{
		return string.IsNullOrEmpty(name)
			? string.Empty
			: name;
	}

	public string GetDescr()
	{
		return string.IsNullOrEmpty(descr)
			? string.Empty
			: descr;
	}

	public int GetAssetCntInTakeList(string assetCode)
	{
		if (takeList != null)
		{
			var assetCnt = takeList.Find(obj => obj.assetCode.Equals(assetCode));
			if (assetCnt != null)
			{
				return assetCnt.cnt;
			}
		}
		return 0;
	}

	/// <summary>
	/// Entries without metadata add nothing. For the rest, an entry adds its own count if the asset
	/// has the card attribute, and every entry also adds GetAssetProbCnt. Example: a card entry of
	/// 3 with prob count 0, plus a non-card entry with prob count 5, gives 8.
	/// </summary>
	public int GetCardCntInTakeList()
	{
		var cnt = 0;
		if (takeList != null)
		{
			foreach (var assetCnt in takeList)
			{
				var metaAsset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(assetCnt.assetCode);
				if (metaAsset != null)
				{
					if (metaAsset.HasAttribute(GameConstant.cardAssetAttr))
					{
						cnt += assetCnt.cnt;
					}
					cnt += metaAsset.GetAssetProbCnt();
				}
			}
		}
		return cnt;
	}
}
