/*
 * Shows the PVP post-battle popup: result banner, score and score change, win/loss record, PVP
 * coin, team face icons and a first-league reward window. Start shows the battle-hiding background
 * and the menu buttons. It then moves the first-league and rank-up windows under BattleUI's second
 * popup parent and fills the face icons from the team. The record and reward texts are built from
 * localized format strings looked up through each Text's UGUILocalize key. A text stays unchanged
 * when its component or string is missing or empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// PVP 전투후 결과에 대한 보상 출력
/// </summary>
public class UIPvpPopupBattle : MonoBehaviour
{
	public Text battleResult;

	public Image rankImage;
	
	public Text score;
	public Text addScore;
	
	public Text record;
	
	public Text pvpCoin;
	
	public GameObject firstLeagueRewardWindow;
	public Text firstLeagueRewardContent;
	
	public GameObject rankUpWindow;
	public Image rankUpImage;
	public Text rankUpContent;

	public Text rankDownContent;

	public Image[] pvpUnitFace = new Image[5];

	/// <summary>
	/// Colour channels written as 0-255 over 255: win is (130, 233, 88) and lose is (255, 96, 66).
	/// </summary>
	Color WIN_COLOR = new Color( 130.0f / 255.0f, 233.0f / 255.0f, 88.0f / 255.0f );
	Color LOSE_COLOR = new Color( 1.0f, 96.0f / 255.0f, 66.0f / 255.0f );
	
	void Start()
	{
		BattleUI.Instance.bg_HideBattlePanel.SetActive(true);
		BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true);

		// worldPositionStays is false, so the windows keep their local layout under the new
		// parent.
		firstLeagueRewardWindow.transform.SetParent(BattleUI.Instance.battlePopupTransformParent2, false);
		rankUpWindow.transform.SetParent(BattleUI.Instance.battlePopupTransformParent2, false);

		UnitBase _unit = null;
		// A team slot with no unit keeps its existing face sprite.
		for (int i = 0; i < pvpUnitFace.Length; i++)
		{
			_unit = BattleController.GetBattleUnitToTeamArrayIdx(i, true);
			if (_unit != null)
			{
				pvpUnitFace[i].sprite = _unit.faceIcon;
			}
		}
	}

	public void OpenPvpPopup()
	{
		this.gameObject.SetActive(true);

		if (record)
		{
			{
				StringBuilder _sb = new StringBuilder();

				UGUILocalize _localizeTemp = record.GetComponent<UGUILocalize>();
				if (_localizeTemp)
				{					
					// The localized format receives wins as {0} and losses as {1}.
					int _win = ArenaManager.Win;
					int _lose = ArenaManager.Lose;

					string formatString = Localization.Get( _localizeTemp.LocalizeKey );

					if(formatString != null && formatString.Length > 0)
						record.text = _sb.AppendFormat( formatString, _win, _lose).ToString();		
				}
			}
		}
	}

	public void OpenFirstLeagueRewardWindow( sbyte _newTier , uint _reward )
	{
		// The new tier is stored in both AccountDataManager and ArenaManager before any UI work,
		// even when no content text is assigned.
		TypePVPTIER.PVP_TIER _tier = (TypePVPTIER.PVP_TIER)_newTier;

		AccountDataManager.LeagueTier = _tier;
		ArenaManager.LeagueTier = _tier;

		if( firstLeagueRewardContent )
		{
			// The popup canvas is switched on if it is inactive, so the reward window becomes
			// visible.
			if( BattleUI.Instance.battlePopupCanvas && !BattleUI.Instance.battlePopupCanvas.activeSelf)
			{
				BattleUI.Instance.battlePopupCanvas.SetActive(true);
			}

			firstLeagueRewardWindow.SetActive(true);
			
			StringBuilder _sbFirstLeagueRewardContent = new StringBuilder();

			UGUILocalize _localizeTemp = firstLeagueRewardContent.GetComponent<UGUILocalize>();
			
			if (_localizeTemp)
			{
				string formatString = Localization.Get( _localizeTemp.LocalizeKey );
				
				if(formatString != null && formatString.Length > 0)
					firstLeagueRewardContent.text = _sbFirstLeagueRewardContent.AppendFormat(formatString, _tier.ToString(), _reward ).ToString();
			}
		}
	}


	public void SetBattleResult( bool _isVictory )
	{
		if (battleResult)
		{
			if (_isVictory)
			{
				battleResult.color = WIN_COLOR;
				battleResult.text = "VICTORY";
			}
			else
			{
				battleResult.color = LOSE_COLOR;
				battleResult.text = "FAILED";
			}
		}
	}

	/// <summary>
	/// Example: _addScore 15 shows green "(+15)", and -8 shows red "(-8)". Zero hides the addScore
	/// object, and this method has no path that shows it again.
	/// </summary>
	public void SetScore( uint _score, int _addScore )
	{
		if (score)
		{
			score.text = _score.ToString();
		}

		if (addScore)
		{
			StringBuilder _sbaddScore = new StringBuilder();
			if ( _addScore > 0 )
			{
				addScore.color = WIN_COLOR;
				addScore.text = _sbaddScore.AppendFormat("(+{0})", _addScore).ToString();
			}
			else if ( _addScore < 0 )
			{
				addScore.color = LOSE_COLOR;
				addScore.text = _sbaddScore.AppendFormat("({0})", _addScore).ToString();
			}
			else
			{
				addScore.gameObject.SetActive(false);
			}
		}
	}

	public void SetPVPCoin( uint _getCoin )
	{
		if (pvpCoin)
		{
			pvpCoin.text = _getCoin.ToString();
		}
	}
}
