/*
 * Describes owned assets and scheduled deliveries. An InventoryAsset splits its count into free
 * and paid parts and keeps attachment counts, one of which stores its level. GetCurrentCnt
 * subtracts the count that the asset's metadata requires for that level. Inventory finds assets
 * and schedules by code or tag, returning null when the list is missing or nothing matches.
 */
using System.Collections.Generic;

public class InventoryAsset
{
	public string assetCode;
	public int freeCnt;
	public int paidCnt;
	public List<AssetCnt> attachments;

	public int GetAttachmentCnt(string assetCode)
	{
		foreach (var assetCnt in attachments)
		{
			if (assetCnt.assetCode == assetCode)
			{
				return assetCnt.cnt;
			}
		}
		return 0;
	}

	public int GetLv()
	{
		foreach (var assetCnt in attachments)
		{
			if (assetCnt.assetCode == GameConstant.lvAssetCode)
			{
				return assetCnt.cnt;
			}
		}
		return 0;
	}

	public int GetTotalCnt()
	{
		return freeCnt + paidCnt;
	}

	/// <summary>
	/// Example: 3 free plus 4 paid is 7. At level 2, with metadata requiring 5, this returns 2.
	/// With no metadata the full total is returned, and the result can go negative.
	/// </summary>
	public int GetCurrentCnt()
	{
		var metaAsset = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(assetCode);
		var lv = GetLv();
		var reqCardCnt = metaAsset == null ? 0 : metaAsset.GetLvCnt(lv);
		
		return GetTotalCnt() - reqCardCnt;
	}
}

public class DeliverySchedule
{
	public long time;
	public List<AssetCnt> takeList;
	public string tag;

	/// <summary>
	/// Counts as expired from the moment server time equals the scheduled time.
	/// </summary>
	public bool IsExpired()
	{
		return GameContext.Instance.ServerTime >= time;
	}
}

public class Inventory
{
	public List<InventoryAsset> ownAssets;
	public List<DeliverySchedule> deliverySchedules;

	public InventoryAsset GetOwnAsset(string assetCode)
	{
		if (ownAssets == null)
		{
			return null;
		}
		return ownAssets.Find(obj => obj.assetCode.Equals(assetCode));
	}

	public DeliverySchedule GetDeliverySchedule(string takeAssetCode)
	{
		if (deliverySchedules == null)
		{
			return null;
		}
		// Returns the first schedule whose take list holds the code at all, whatever its count.
		return deliverySchedules.Find(obj => obj.takeList.Exists(assetCnt => assetCnt.assetCode.Equals(takeAssetCode)));
	}

	public DeliverySchedule GetDeliveryScheduleByTag(string tag)
	{
		if (deliverySchedules == null)
		{
			return null;
		}
		return deliverySchedules.Find(obj => obj.tag.Equals(tag));
	}
}
