/*
 * Rebuilds the postbox from a JSON object. It clears the message list, maps each mails element to
 * a NoticeInfo and each gifts element to a GiftInfo, then sorts the combined list by receive date.
 * SetMailData and SetGiftData append without clearing, so calling them directly adds to what is
 * already there.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PostBoxInfo
{
	public List<MessageInfo> listMessage = new List<MessageInfo>();
	
	public void SetData(JsonData data)
	{
		listMessage.Clear();
		
		IDictionary jd = data;

		var mailsArray = AceUtil.Instance.GetArrayJsonData(data, jd, "mails");
		if (mailsArray != null)
		{
			SetMailData(mailsArray);
		}
		var giftsArray = AceUtil.Instance.GetArrayJsonData(data, jd, "gifts");
		if (giftsArray != null)
		{
			SetGiftData(giftsArray);
		}

		SortListByRecvDate();
	}

	public void SetMailData(JsonData data)
	{
		for (var i = 0; i < data.Count; i++)
		{
			IDictionary jd = data[i];

			var para = JsonMapper.ToObject<NoticeInfo>(data[i].ToJson());

			if (para != null)
			{
				listMessage.Add(para);
			}
		}
	}

	public void SetGiftData(JsonData data)
	{
		for (var i = 0; i < data.Count; i++)
		{
			IDictionary jd = data[i];

			var para = JsonMapper.ToObject<GiftInfo>(data[i].ToJson());

			if (para != null)
			{
				listMessage.Add(para);
			}
		}
	}

	public void SortListByRecvDate()
	{
		// Puts the oldest message first. List.Sort is not stable, so messages with equal dates may
		// change order.
		listMessage.Sort((a,b) => a.recvDate.CompareTo(b.recvDate));
	}
}
