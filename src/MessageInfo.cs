/*
 * Defines a base message with title, content, dates and attached asset counts. Notice and gift
 * subtypes add their own identifiers.
 */
using System.Collections.Generic;
using LitJson;

public class NoticeInfo : MessageInfo
{
	public int mailId;
	public string url;
	public bool isNew;
}

public class GiftInfo : MessageInfo
{
	public int teamGiftId;
}

public class MessageInfo
{
	public string content;
	public string title;
	public long expireDate;
	public long recvDate;
	public List<AssetCnt> assetCnts;

	/// <summary>
	/// Uses the first attachment with this code, or zero when none matches.
	/// </summary>
	public int GetGiftAssetCnt(string assetCode)
	{
		var cnt = 0;
		var assetCnt = assetCnts.Find(obj => obj.assetCode == assetCode);
		if (assetCnt != null)
		{
			cnt = assetCnt.cnt;
		}
		return cnt;
	}
}
