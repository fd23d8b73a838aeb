/*
 * Holds one team's ranking row, and the list of rows for a daily ranking.
 */
using System.Collections.Generic;

public class RankInfo
{
	public int rank;
	public int teamId;
	public int duelPoint;
	public int lv;
	public string teamName;
}

public class DailyRanksInfo
{
	public List<RankInfo> ranks;
}
