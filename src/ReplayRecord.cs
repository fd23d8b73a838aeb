/*
 * Holds one replay: the names and tactic card decks of both sides, plus the ReplayEvent list that
 * DeserializeMsg plays back.
 */
using System.Collections.Generic;

public class ReplayRecord
{
    public int ReplayIndex;

    public string HomeNickname;
    public string AwayNickname;   
    public List<TacticCard> HomeTacticCardDeck = new List<TacticCard>();
    public List<TacticCard> AwayTacticCardDeck = new List<TacticCard>();
     
    public List<ReplayEvent> EventList = new List<ReplayEvent>();
    public long PlayTime;
    public long PastTime;
}
