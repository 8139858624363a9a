/*
 * One row of the tier reward table. Set draws the tier icon, then fills a description and two
 * reward amounts from row _uniqueID of the PVP tier table. Weekly rows describe the tier's score
 * band, while first-reach rows only name the tier. Each reward type reads its own pair of reward
 * columns.
 */
using UnityEngine;

public class ArenaTierRewardListItem : MonoBehaviour
{
	public UISprite tierIcon;
	public UILabel descLabel;
	public UILabel rewardLabel1st;
	public UILabel rewardLabel2nd;

	private void Awake()
	{
        ClientUtilityDefine.SetLayerRecursive(gameObject.transform, LayerMask.NameToLayer("UI_Popup"));
    }

	public void Set(int _uniqueID, TypePVPTIER.PVP_TIER _tier, int _tierLevel, ArenaRewardType _rewardType)
	{
		int rewardCount = 0;

		ArenaManager.GetTierSprite(_tier, _tierLevel, tierIcon);

		if (_rewardType == ArenaRewardType.Weekly)
		{
			// The next row's threshold closes this row's score band.
			var tierRankCount = (int)ClientTableDataBaseDefine.PVP_TIER_INFO.GetCount();
			var startScore = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(_uniqueID, FieldPVPTIERINFO.FIELD.ScoreThreshold);
			int endScore = 0;

			// 리그 1위
			if (_uniqueID + 1 > tierRankCount)
			{
				// The last row has no next row, so 5000 closes its band.
				endScore = 5000;
			}
			else
			{
				endScore = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(_uniqueID + 1, FieldPVPTIERINFO.FIELD.ScoreThreshold);
			}

			if (_tier == TypePVPTIER.PVP_TIER.BRONZE
				|| _tier == TypePVPTIER.PVP_TIER.SILVER
				|| _tier == TypePVPTIER.PVP_TIER.GOLD
				|| _tier == TypePVPTIER.PVP_TIER.PLATINUM
				|| _tier == TypePVPTIER.PVP_TIER.DIAMOND
				|| _tier == TypePVPTIER.PVP_TIER.MASTER)
			{
				// The band ends one below the next threshold. For example, thresholds 1200 and
				// 1400 give "1200 ~ 1399".
				descLabel.text = startScore.ToString() + " ~ " + (endScore - 1).ToString();
			}
			else if (_tier == TypePVPTIER.PVP_TIER.GRAND_MASTER)
			{
				// Grand master level 1 has no upper end and shows its threshold followed by the
				// MoreThan text.
				if (_tierLevel == 1)
				{
					descLabel.text = startScore.ToString() + " " + Localization.Get("MoreThan");
				}
				else
				{
					descLabel.text = startScore.ToString() + " ~ " + (endScore - 1).ToString();
				}

			}
			else if (_tier == TypePVPTIER.PVP_TIER.CHALLENGER)
			{
				// Challenger has no score band and is labelled as first place in the league.
				descLabel.text = Localization.Get("League1stRank");
			}

			// Weekly rewards are read from the NormalReward1 and NormalReward3 columns, and
			// first-reach rewards from FirstReward1 and FirstReward3.
			rewardLabel1st.text = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(_uniqueID, FieldPVPTIERINFO.FIELD.NormalReward1).ToString();
			rewardLabel2nd.text = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(_uniqueID, FieldPVPTIERINFO.FIELD.NormalReward3).ToString();
		}
		else if (_rewardType == ArenaRewardType.First)
		{
			descLabel.text = ArenaManager.GetTierString(_tier);
			rewardLabel1st.text = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(_uniqueID, FieldPVPTIERINFO.FIELD.FirstReward1).ToString();
			rewardLabel2nd.text = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(_uniqueID, FieldPVPTIERINFO.FIELD.FirstReward3).ToString();
		}
	}
}
