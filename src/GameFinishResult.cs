/*
 * Holds duel points before and after a match, and reports the count of the reward whose code is
 * GameConstant.apAssetCode. It returns zero when there are no rewards or none matches.
 */
using System.Collections.Generic;

public class GameFinishResult
{
	public int prevDuelPoint;
	public int currDuelPoint;
	public List<ExchangeResult> rewards;

	public int GetAPRewardCnt()
	{
		if (rewards == null)
		{
			return 0;
		}
		
		var reward = rewards.Find(obj => obj.assetCode == GameConstant.apAssetCode);
		if (reward != null)
		{
			return reward.cnt;
		}
		
		return 0;
	}
}
