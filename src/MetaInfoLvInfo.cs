/*
 * Maps level-table ids to lists of level and count pairs parsed from the info array. Each query
 * finds a table by id and scans its pairs linearly, so the order of entries does not matter. An
 * unknown id behaves like an empty table. A repeated id makes Add throw during construction.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class MetaLvInfo
{
	public string lvInfoId;
	public List<LvCnt> lvCnts;
}

public class MetaInfoLvInfo : MetaInfo
{
	public Dictionary<string, MetaLvInfo> dictLvInfo = new Dictionary<string, MetaLvInfo>();

	public MetaInfoLvInfo(JsonData data) : base(data)
	{
		IDictionary jd = data;

		const string key = "info";
		if (AceUtil.Instance.IsArrayJsonData(data, jd, key))
		{
			var objJsonData = AceUtil.Instance.GetArrayJsonData(data, jd, key);
			for (var i = 0; i < objJsonData.Count; ++ i)
			{
				var lvInfo = JsonMapper.ToObject<MetaLvInfo>(objJsonData[i].ToJson());
				if (lvInfo != null && !string.IsNullOrEmpty(lvInfo.lvInfoId))
				{
					dictLvInfo.Add(lvInfo.lvInfoId, lvInfo);
				}
			}
		}
	}

	/// <summary>
	/// The max level is the largest lv in the table, starting from zero. So for an unknown id or an
	/// empty table, only currentLv 0 counts as max.
	/// </summary>
	public bool IsMaxLv(string lvInfoId, int currentLv)
	{
		MetaLvInfo metaLvInfo;
		dictLvInfo.TryGetValue(lvInfoId, out metaLvInfo);

		var maxLv = 0;
		if (metaLvInfo != null)
		{
			foreach (var lvCnt in metaLvInfo.lvCnts)
			{
				if (lvCnt.lv > maxLv)
				{
					maxLv = lvCnt.lv;
				}
			}
		}
		return currentLv == maxLv;
	}

	/// <summary>
	/// Returns the count of the first pair with exactly this level, or zero.
	/// </summary>
	public int GetLvCnt(string lvInfoId, int lv)
	{
		MetaLvInfo metaLvInfo;
		dictLvInfo.TryGetValue(lvInfoId, out metaLvInfo);

		if (metaLvInfo != null)
		{
			foreach (var lvCnt in metaLvInfo.lvCnts)
			{
				if (lvCnt.lv == lv)
				{
					return lvCnt.cnt;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the next level's count minus the current level's count. Example: counts 2 at level 1
	/// and 5 at level 2 give 3 for currentLv 1. A missing level counts as zero, so at the top level
	/// this returns the negative of the current count.
	/// </summary>
	public int GetNextLvCnt(string lvInfoId, int currentLv)
	{
		MetaLvInfo metaLvInfo;
		dictLvInfo.TryGetValue(lvInfoId, out metaLvInfo);

		var nextLv = currentLv + 1;
		var currentLvCnt = 0;
		var nextLvCnt = 0;
		if (metaLvInfo != null)
		{
			foreach (var lvCnt in metaLvInfo.lvCnts)
			{
				if (lvCnt.lv == currentLv)
				{
					currentLvCnt = lvCnt.cnt;
				}
				else if (lvCnt.lv == nextLv)
				{
					nextLvCnt = lvCnt.cnt;
				}
			}
		}

		return nextLvCnt - currentLvCnt;
	}
}
