/*
 * Models friends and pending friend requests read from LitJson data. SetFriends and
 * SetFriendRequests each take one array from the given object and map every element to a Friend.
 * Each appends the results to its list without clearing it first, so repeated calls accumulate.
 * Friends compare equal by team id alone.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class Friend
{
	public string teamName;
	public int teamId;
	public int lv;
	public int duelPoint;
	public long date;
	public string inviteId;
	
	/// <summary>
	/// Two entries with the same teamId count as equal even if their name, level or points differ.
	/// </summary>
	public override bool Equals(object obj)
     {
		if (obj == null)
		{
			return false;
		}
		var otherItem = obj as Friend;
		if (otherItem == null)
		{
			return false;
		}
		return otherItem.teamId == teamId;
 	}
}

public class FriendList 
{
	public List<Friend> friends = new List<Friend>();
	public List<Friend> requests = new List<Friend>();

	public FriendList()
	{
		friends = new List<Friend>();
		requests = new List<Friend>();
	}
	/// <summary>
	/// An element that throws JsonException is logged and skipped, so one bad entry does not drop
	/// the others.
	/// </summary>
	public void SetFriends(JsonData data)
	{
		IDictionary jd = data;
		var friendJsonData = AceUtil.Instance.GetArrayJsonData(data, jd, "friends");
		if (friendJsonData != null && friendJsonData.IsArray)
		{
			for (var i = 0; i < friendJsonData.Count; i ++)
			{
				try
				{
					var item = JsonMapper.ToObject<Friend>(friendJsonData[i].ToJson());
				
					if (item != null)
					{
						friends.Add(item);
					}
				}
				catch (JsonException)
				{
					UnityEngine.Debug.Log("Friend Parse Error");
				}
			}
		}
	}

	public void SetFriendRequests(JsonData data)
	{
		IDictionary jd = data;
		var friendJsonData = AceUtil.Instance.GetArrayJsonData(data, jd, "requests");
		if (friendJsonData != null && friendJsonData.IsArray)
		{
			for (var i = 0; i < friendJsonData.Count; i ++)
			{
				try
				{
					var item = JsonMapper.ToObject<Friend>(friendJsonData[i].ToJson());
				
					if (item != null)
					{
						requests.Add(item);
					}
				}
				catch (JsonException)
				{
					UnityEngine.Debug.Log("Friend Request Parse Error");
				}
			}
		}
	}

	public bool IsFriend(int friendId)
	{
		if (friends == null)
		{
			return false;
		}
		return friends.Exists(obj => obj.teamId == friendId);
	}

	/// <summary>
	/// If no friend matches, Find yields null and Remove changes nothing. Otherwise only the first
	/// matching friend is removed.
	/// </summary>
	public void RemoveFriend(int friendId)
	{
		friends.Remove(friends.Find(obj => obj.teamId == friendId));
	}
}
