/*
 * Holds a team's profile and its win, loss and draw record. OtherTeamInfo adds another team's deck
 * and owned assets, with a lookup that returns null when the assets are missing or none matches.
 */
using System.Collections.Generic;
using LitJson;

public class TeamInfo
{
	public string teamName;
	public int lv;
	public int teamId;
	public int duelPoint;
	public int winCnt;
	public int loseCnt;
	public int drawCnt;
	public string inviteId;
}

public class OtherTeamInfo : TeamInfo
{
	public List<DeckUnit> deckUnits;

	public List<InventoryAsset> ownAssets;
	
	public InventoryAsset GetOwnAsset(string assetCode)
	{
		if (ownAssets == null)
		{
			return null;
		}
		return ownAssets.Find(obj => obj.assetCode.Equals(assetCode));
	}
}
