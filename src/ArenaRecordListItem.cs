/*
 * One row of the battle record list. Set shows win or defeat text and its frame, the opponent's
 * name, both scores, the signed score change and the opponent's tier. The tier is looked up from
 * the opponent's score.
 */
using UnityEngine;

public class ArenaRecordListItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel winLoseLabel;
	public UILabel myScoreLabel;
	public UILabel tierLabel;
	public UILabel deltaScoreLabel;
	public UILabel opponentScoreLabel;
	public UISprite tierSprite;
	public UISprite winLossSprite;

	private void Awake()
	{
        ClientUtilityDefine.SetLayerRecursive(gameObject.transform, LayerMask.NameToLayer("UI_Popup"));
    }

	public void Set(RecordInfo _recordInfo)
	{
		if (_recordInfo == null)
			return;

		// Only an isWin value of 1 counts as a win; any other value shows defeat.
		if (_recordInfo.isWin == 1)
		{
			winLoseLabel.text = Localization.Get("win");
			winLossSprite.spriteName = "Lobby_frame_pvp_win";
		}
		else
		{
			winLoseLabel.text = Localization.Get("defeat");
			winLossSprite.spriteName = "Lobby_frame_pvp_defeat";
		}
		nameLabel.text = _recordInfo.opponentNickname;
		myScoreLabel.text = _recordInfo.myScore.ToString();
		opponentScoreLabel.text = _recordInfo.opponentScore.ToString();

		// A positive change is shown in green with an explicit plus, as in (+15). Zero or a
		// negative change is shown in red, as in (0) or (-12).
		if (_recordInfo.deltaScore > 0)
		{
			deltaScoreLabel.color = new Color(198f/255, 1, 0);
			deltaScoreLabel.text = "(+" + _recordInfo.deltaScore + ")";
		}
		else
		{
			deltaScoreLabel.color = Color.red;
			deltaScoreLabel.text = "(" + _recordInfo.deltaScore + ")";
		}

		TypePVPTIER.PVP_TIER leagueTier = TypePVPTIER.PVP_TIER.BRONZE;
		int tierLevel = 0;
		ClientTableDataBaseDefine.PVP_TIER_INFO.GetTierByScore((uint)_recordInfo.opponentScore, ref leagueTier, ref tierLevel);

		ArenaManager.GetTierSprite(leagueTier, tierLevel, tierSprite);
		tierLabel.text = ArenaManager.GetTierString(leagueTier);
	}

	public void OnClickVisit()
	{
	}
}
