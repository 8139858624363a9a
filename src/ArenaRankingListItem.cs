/*
 * One row of an arena ranking list. Set chooses a tier for the entry, then writes rank, nickname,
 * score, tier name, leader hero icon, tier icon and rank frame.
 */
using UnityEngine;

public class ArenaRankingListItem : MonoBehaviour
{
	public UILabel rankLabel;
	public UITexture profileIcon;
	public UILabel nameLabel;
	public UILabel guildLabel;
	public UILabel tierLabel;
	public UILabel scoreLabel;
	public UISprite tierIcon;
	public UISprite rankSprite;

	private void Awake()
	{
        ClientUtilityDefine.SetLayerRecursive(gameObject.transform, LayerMask.NameToLayer("UI_Popup"));
	}

	public void Set(int _ranking, RankingInfo _rankInfo)
	{
		var leagueTier = TypePVPTIER.PVP_TIER.BRONZE;
		int tierLevel = 1;

		// Rank 1 with a score of 5000 or more is shown as challenger. Every other row gets its
		// tier and level from the tier table by score; before that lookup they start at bronze
		// level 1.
		if (_ranking == 1 && _rankInfo.score >= 5000)
		{
			leagueTier = TypePVPTIER.PVP_TIER.CHALLENGER;
		}
		else
		{
			ClientTableDataBaseDefine.PVP_TIER_INFO.GetTierByScore((uint)_rankInfo.score, ref leagueTier, ref tierLevel);
		}

		rankLabel.text = _ranking.ToString();
		nameLabel.text = _rankInfo.userNickname;
		scoreLabel.text = _rankInfo.score.ToString();
		tierLabel.text = ArenaManager.GetTierString(leagueTier);

		ClientGameDefine.GetHeroIcon((int)_rankInfo.leaderHeroID, profileIcon);
		ArenaManager.GetTierSprite(leagueTier, tierLevel, tierIcon);
		// Ranks 1 to 3 each get their own frame sprite, and every other rank uses the fourth
		// frame.
		if(1 <= _ranking && _ranking <= 3)
			rankSprite.spriteName = "Lobby_frame_rank_" + _ranking.ToString();
		else
			rankSprite.spriteName = "Lobby_frame_rank_4";
	}

	public void OnClickVisit()
	{
	}
}
