using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Finds a match through the matchmaking service: a ticket is asked for, then followed until it is
/// matched, times out or is cancelled. On a match the game server's address and the player
/// session go to CNetworkManager; each step is reported to the lobby.
/// </summary>
public class GameLiftManager : MonoBehaviour
{
	public enum MatchType
	{
		NORMAL,
		BOT,
	}

	private const string MATCHMAKING_URL = "https://matchmaking.example/matchmaking";
	private const float POLL_INTERVAL = 1.0f;
	private const int TIME_OUT = 10;

	private static GameLiftManager _instance;

	public static GameLiftManager Instance
	{
		get { return _instance; }
	}

	private bool _isInitialized;
	private string _ticketId;

	public string PlayerSessionId { get; private set; }

	public void InitSDK()
	{
		_isInitialized = true;
	}

	public void StartMatchmaking(MatchType matchType)
	{
		if (!_isInitialized)
			InitSDK();

		StopMatchmaking();
		PlayerSessionId = string.Empty;
		StartCoroutine(Matchmaking(matchType));
	}

	/// <summary>
	/// Asks the service to cancel the open ticket; the lobby hears of it when the ticket reads
	/// cancelled.
	/// </summary>
	public void StopMatchmaking()
	{
		if (string.IsNullOrEmpty(_ticketId))
			return;

		UnityWebRequest www = UnityWebRequest.Post(MATCHMAKING_URL + "/" + _ticketId + "/stop", new List<IMultipartFormSection> {
			new MultipartFormDataSection("teamId", GameContext.Instance.TeamInfo.teamId.ToString())
		});
		www.timeout = TIME_OUT;
		www.SendWebRequest();
	}

	private IEnumerator Matchmaking(MatchType matchType)
	{
		UnityWebRequest www = UnityWebRequest.Post(MATCHMAKING_URL, new List<IMultipartFormSection> {
			new MultipartFormDataSection("teamId", GameContext.Instance.TeamInfo.teamId.ToString()),
			new MultipartFormDataSection("duelToken", PelveVio.Instance.GetDuelToken()),
			new MultipartFormDataSection("matchType", matchType.ToString())
		});
		www.timeout = TIME_OUT;
		yield return www.SendWebRequest();

		if (www.isHttpError || www.isNetworkError)
		{
			if (UILobby.Instance != null) UILobby.Instance.OnMatchTimeOut();
			yield break;
		}

		string ticketId = (string)JsonMapper.ToObject(www.downloadHandler.text)["ticketId"];
		_ticketId = ticketId;
		if (UILobby.Instance != null) UILobby.Instance.OnMatchStartResult();

		while (_ticketId == ticketId)
		{
			yield return new WaitForSeconds(POLL_INTERVAL);

			UnityWebRequest poll = UnityWebRequest.Get(MATCHMAKING_URL + "/" + ticketId);
			poll.timeout = TIME_OUT;
			yield return poll.SendWebRequest();

			if (poll.isHttpError || poll.isNetworkError)
				continue;

			JsonData ticket = JsonMapper.ToObject(poll.downloadHandler.text);
			switch ((string)ticket["status"])
			{
				case "COMPLETED":
					_ticketId = null;
					PlayerSessionId = (string)ticket["playerSessionId"];
					if (UILobby.Instance != null) UILobby.Instance.OnMatchSuccess();
					CNetworkManager.Instance.ConnectServer((string)ticket["ipAddress"], (int)ticket["port"]);
					break;
				case "TIMED_OUT":
				case "FAILED":
					_ticketId = null;
					if (UILobby.Instance != null) UILobby.Instance.OnMatchTimeOut();
					break;
				case "CANCELLED":
					_ticketId = null;
					if (UILobby.Instance != null) UILobby.Instance.OnMatchCancel();
					break;
			}
		}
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
	}
}
