/*
 * Represents one tactic card as level, cost, cooldown and state properties, and derives its
 * description, image name and cost from the metadata entry found by Name. Each lookup returns an
 * empty string or 0 when MetaInfoManager has no instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TacticCard {
	public string Name				{ get; set; }
	public TacticCardTarget Target	{ get; set; }
	public TacticCardUseType UseType	{ get; set; }
	public string Script			{ get; set; }
	public int Lv					{ get; set; }
	public int Cost					{ get; set; }

	public int DrawCool				{ get; set; }
	public int DrawDelay			{ get; set; }
	public int Endure				{ get; set; }

	public int RunnerLv				{ get; set; }
	public int BatterRunnerLv		{ get; set; }

	public int PF1					{ get; set; }
	public int PF2					{ get; set; }

	public bool IsDraw				{ get; set; }
	public bool IsAvailable			{ get; set; }
	public bool IsShown				{ get; set; }
	public bool IsActivateEffect	{ get; set; }
	public bool IsDestroy			{ get; set; }

	public int RemainDrawCool		{ get; set; }
	public int RemainUseCool		{ get; set; }

	public int UseCount				{ get; set; }

	public string GetDescription() {
		if(MetaInfoManager.Instance != null) {
			MetaAsset cardMetaInfo = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(this.Name);
			string desc = DataParser.Instance.GetStringById(cardMetaInfo.descr);
			List<DuelCardStatFeature> descrStats = cardMetaInfo.GetStatFeatures();
			// Features are ordered by descrOrder ascending, and those with descrOrder 0 or below
			// are skipped. The rest fill the placeholders {0}, {1} and onward in that order:
			// orders 2, 0 and 1 give {0} from order 1 and {1} from order 2.
			descrStats.Sort((DuelCardStatFeature x, DuelCardStatFeature y) => { return x.descrOrder.CompareTo(y.descrOrder); });
			List<string> descrStatStrs = new List<string>();
			for(int i = 0; i < descrStats.Count; i++) {
				if(descrStats[i].descrOrder > 0) {
					// Lv is treated as 1-based: level 1 reads stats[0].
					descrStatStrs.Add(descrStats[i].stats[this.Lv - 1].ToString());
				}
			}

			if(descrStatStrs.Count > 0) {
				// Any exception from formatting, such as the text not matching the stat count,
				// blanks the description instead of propagating.
				try {
					desc = string.Format(desc, descrStatStrs.ToArray());
				} catch(Exception) {
					desc = string.Empty;
				}
			}
			return desc;
		}
		return string.Empty;
	}
	
	public string GetImageName() {
		if(MetaInfoManager.Instance != null) {
			MetaAsset cardMetaInfo = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(this.Name);
			return cardMetaInfo.imgName;
		}
		return string.Empty;
	}

	public int GetCost() {
		if(MetaInfoManager.Instance != null) {
			MetaAsset cardMetaInfo = MetaInfoManager.Instance.GetMetaInfoAsset().GetAsset(this.Name);
			return cardMetaInfo.GetStat(GameConstant.costStatAttr, this.Lv);
		}
		return 0;
	}
}
