using LitJson;
using UnityEngine;

/// <summary>
/// The signed-in team's state as the backend last gave it: sign-in, team, inventory, deck,
/// friends, postbox and ranks, and the server's time.
/// </summary>
public class GameContext : MonoBehaviour
{
	public enum AUTH_TYPE
	{
		AUTH_TYPE_GUEST,
		AUTH_TYPE_USER,
	}

	private static GameContext _instance;

	public static GameContext Instance
	{
		get { return _instance; }
	}

	public AUTH_TYPE AuthType { get; set; }
	public FirebaseManager.LOGIN_METHOD LastLoginMethod { get; set; }
	public string FId { get; set; }

	private long _serverTime;
	private float _serverTimeSetAt;

	/// <summary>
	/// Milliseconds: the latest reply's time plus the time that has passed since that reply.
	/// </summary>
	public long ServerTime
	{
		get { return _serverTime + (long)((Time.realtimeSinceStartup - _serverTimeSetAt) * 1000); }
		set { _serverTime = value; _serverTimeSetAt = Time.realtimeSinceStartup; }
	}

	public TeamInfo TeamInfo { get; private set; }
	public Inventory Inventory { get; private set; }
	public Deck EquippedDeck { get; private set; }
	public FriendList FriendList { get; private set; }
	public PostBoxInfo PostBoxInfo { get; private set; }
	public DailyRanksInfo DailyRanksInfo { get; private set; }

	public void SetTeamInfo(JsonData data)
	{
		TeamInfo = JsonMapper.ToObject<TeamInfo>(data.ToJson());
	}

	/// <summary>
	/// data holds ownAssets and deliverySchedules, as /inventory gives them.
	/// </summary>
	public void SetApiInventory(JsonData data)
	{
		Inventory = JsonMapper.ToObject<Inventory>(data.ToJson());
	}

	/// <summary>
	/// data holds the deck's deckUnits.
	/// </summary>
	public void SetEquippedDeck(JsonData data)
	{
		EquippedDeck = JsonMapper.ToObject<Deck>(data.ToJson());
	}

	public void ResetFriendList()
	{
		FriendList = new FriendList();
	}

	public void SetFriends(JsonData data)
	{
		FriendList.SetFriends(data);
	}

	public void SetFriendRequests(JsonData data)
	{
		FriendList.SetFriendRequests(data);
	}

	public void RemoveFriend(int teamId)
	{
		FriendList.RemoveFriend(teamId);
	}

	/// <summary>
	/// data holds the mails and gifts.
	/// </summary>
	public void SetPostBoxInfo(JsonData data)
	{
		PostBoxInfo = new PostBoxInfo();
		PostBoxInfo.SetData(data);
	}

	/// <summary>
	/// data holds the ranks.
	/// </summary>
	public void SetDailyRanksInfo(JsonData data)
	{
		DailyRanksInfo = JsonMapper.ToObject<DailyRanksInfo>(data.ToJson());
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		FriendList = new FriendList();
		PostBoxInfo = new PostBoxInfo();
	}
}
