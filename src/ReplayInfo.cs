/*
 * Holds replay metadata whose events and decks arrive as JSON strings. ConvertData deserializes
 * them with Newtonsoft.Json into typed fields, which stay null until it is called. ReplayTotalData
 * also carries the full event stream, while ReplayInfo converts only the deck.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class ReplayDeckData
{
	public List<TacticCard> HomeTacticCardDeck;
	public List<TacticCard> AwayTacticCardDeck;
	
	public int HomeTeamLv;
	public int AwayTeamLv;
}

public class ReplayTotalData
{
	public string replayData;
	
	public int gameReplayId;
	public string deckData;
	public string homeTeamName;
	public string awayTeamName;
	public long crtDate;
	
	public List<ReplayEvent> convertedReplayData;
	public ReplayDeckData convertedDeckData;
	/// <summary>
	/// Expects replayData to hold a JSON array; each event of type SC_PlayResult has its message
	/// written to the error log. The deck is converted after the events.
	/// </summary>
	public void ConvertData()
	{
		convertedReplayData = JsonConvert.DeserializeObject<List<ReplayEvent>>(replayData);
		foreach (var item in convertedReplayData)
		{
			if (item.MsgType == NetMsgType.SC_PlayResult)
			{
				UnityEngine.Debug.LogError(item.ReplayMsg);
			}
		}
		convertedDeckData = JsonConvert.DeserializeObject<ReplayDeckData>(deckData);
	}
}
public class ReplayInfo
{
	public int gameReplayId;
	public string deckData;
	public string homeTeamName;
	public string awayTeamName;
	public long crtDate;

	public ReplayDeckData convertedDeckData;
	/// <summary>
	/// Fills only the deck; a null or malformed deckData follows JsonConvert's own behavior.
	/// </summary>
	public void ConvertData()
	{
		convertedDeckData = JsonConvert.DeserializeObject<ReplayDeckData>(deckData);
	}
}

public class ReplayListInfo
{
	public List<ReplayInfo> replays;
}
