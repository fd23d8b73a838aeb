using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a match in the game scene, live or replayed. A live match sends turn ready and the chosen
/// card to the match server and plays out its turn starts, results and chat; a replay walks the
/// recorded events in time and plays them out the same way.
/// </summary>
public class GamePlayManager : MonoBehaviour
{
	public enum PLAY_TYPE
	{
		MATCH,
		REPLAY,
	}

	/// <summary>
	/// The four runners, one for each base a runner can stand on, in batting order.
	/// </summary>
	private const int RUNNER_COUNT = 4;

	private static GamePlayManager _instance;

	public static GamePlayManager Instance
	{
		get { return _instance; }
	}

	[SerializeField] private PLAY_TYPE _playType;
	[SerializeField] private UIMainGame _uiMainGame;
	[SerializeField] private CurveManager _curveManager;

	private List<RunnerInfo> _listRunnerInfo = new List<RunnerInfo>();

	public PLAY_TYPE PlayType
	{
		get { return _playType; }
	}

	public UIMainGame UIMainGame
	{
		get { return _uiMainGame; }
	}

	public CurveManager CurveManager
	{
		get { return _curveManager; }
	}

	/// <summary>
	/// The latest result; before the first one it holds the opening count, score and inning.
	/// </summary>
	public SCPlayResult PlayResultMsg { get; private set; }

	public SCTurnStart TurnStartMsg { get; private set; }

	public List<RunnerInfo> ListRunnerInfo
	{
		get { return _listRunnerInfo; }
	}

	/// <summary>
	/// The home team bats in the bottom of an inning and the away team in the top. In a replay the
	/// home team is shown as this side.
	/// </summary>
	public bool IsOffense()
	{
		bool isHome = _playType == PLAY_TYPE.REPLAY || GlobalData.Instance.MatchSuccess.HomeAway == TeamType.HOME;
		return (PlayResultMsg.InningMode == InningMode.BOTTOM) == isHome;
	}

	#region Live

	public void SendTurnReady()
	{
		if (_playType != PLAY_TYPE.MATCH)
			return;

		CNetworkSendMsg.TurnReady();
		_uiMainGame.OnSendTurnReady();
	}

	public void SendPlay(TacticCard tacticCard)
	{
		CNetworkSendMsg.Play(tacticCard);
		_uiMainGame.OnSendPlay();
	}

	public void OnTurnReady(SCTurnStart msg)
	{
		TurnStartMsg = msg;
		_uiMainGame.OnTurnReady();
	}

	/// <summary>
	/// Keeps the result and the runners it moves, then shows both sides' cards and moves them to
	/// the field; the boards go on to the pitch.
	/// </summary>
	public void OnPlayResult(SCPlayResult msg)
	{
		PlayResultMsg = msg;
		SetRunners(msg.Runners);

		_uiMainGame.SetResultTacticCard();
		_uiMainGame.MoveResultCard();
	}

	public void OnChat(SCChat msg)
	{
		_uiMainGame.ShowEmoticonAway(msg.EmoticonIndex);
	}

	/// <summary>
	/// A runner put out on a base shows the out there; OutType names the bases as BaseType does.
	/// </summary>
	public void OnRunnerOut(BaseType baseType)
	{
		if (baseType != BaseType.NONE)
			_uiMainGame.ShowBaseOut((UIMainGame.OutType)(baseType - BaseType.B1));
	}

	private void SetRunners(RunnerInfo[] runners)
	{
		if (runners == null)
			return;

		for (int i = 0; i < runners.Length && i < _listRunnerInfo.Count; i++)
			_listRunnerInfo[i] = runners[i];
	}

	#endregion

	#region Replay

	/// <summary>
	/// Hands each recorded event to its handler when the replay's clock reaches its time.
	/// </summary>
	public IEnumerator SendNextReplayEvent()
	{
		List<ReplayEvent> events = GlobalData.Instance.ReplayTotalData.convertedReplayData;
		long startTime = events.Count > 0 ? events[0].Time : 0;
		float replayStart = Time.time;

		foreach (ReplayEvent replayEvent in events)
		{
			while ((Time.time - replayStart) * 1000f < replayEvent.Time - startTime)
				yield return null;

			replayEvent.DeserializeMsg();
		}
	}

	public void OnSendTurnReadyReplay(ReplayCSTurnReady msg)
	{
		_uiMainGame.OnSendTurnReady();
	}

	/// <summary>
	/// The side's board picks the card it played, as the player did.
	/// </summary>
	public void OnSendPlayReplay(ReplayCSPlay msg, TeamType homeAway)
	{
		CardDeckBoard board = homeAway == TeamType.HOME ? _uiMainGame.DeckBoardHome : _uiMainGame.DeckBoardAway;
		board.OnSelectCard(msg.UseTacticCard);
	}

	public void OnSendChatReplay(ReplayCSChat msg)
	{
		_uiMainGame.ShowEmoticonHome(msg.EmoticonIndex);
	}

	public void OnTurnReadyReplay(ReplaySCTurnStart msg, TeamType homeAway)
	{
		TurnStartMsg = msg;
		CardDeckBoard board = homeAway == TeamType.HOME ? _uiMainGame.DeckBoardHome : _uiMainGame.DeckBoardAway;
		_uiMainGame.OnTurnReady();
		board.OnTurnReady(msg);
	}

	/// <summary>
	/// Each side's record holds the result from that side; the home side's is played out.
	/// </summary>
	public void OnPlayResultReplay(ReplaySCPlayResult msg, TeamType homeAway)
	{
		if (homeAway != TeamType.HOME)
			return;

		msg.ConvertData();
		PlayResultMsg = msg;
		SetRunners(msg.Runners);

		_uiMainGame.DeckBoardHome.SetResultTacticCard(msg.MyUseTacticCard);
		_uiMainGame.DeckBoardAway.SetResultTacticCard(msg.OpponentUseTacticCard);
		_uiMainGame.MoveResultCard();
	}

	public void OnChatReplay(ReplaySCChat msg, TeamType homeAway)
	{
		if (homeAway == TeamType.HOME)
			_uiMainGame.ShowEmoticonAway(msg.EmoticonIndex);
	}

	#endregion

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

		PlayResultMsg = new SCPlayResult();
		PlayResultMsg.Inning = 1;
		PlayResultMsg.InningMode = InningMode.TOP;

		for (int i = 0; i < RUNNER_COUNT; i++)
		{
			RunnerInfo runnerInfo = new RunnerInfo();
			runnerInfo.BattingOrder = i;
			_listRunnerInfo.Add(runnerInfo);
		}
	}
}
