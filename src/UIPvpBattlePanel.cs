/*
 * Updates the PVP battle header for the blue and red sides: total HP gauges and the warning icons
 * that count turn-time overruns. The side is chosen by the team enum for HP, or by comparing the
 * user UID with PVPBattleController's blue and red UIDs for warnings.
 */
using UnityEngine;
using UnityEngine.UI;
using EN_SERVER_COMMON;

public class UIPvpBattlePanel : MonoBehaviour 
{
	public Image blueTierIcon;
	public Text blueUserName;
	public Text blueUserGuild;
	public Image blueTotalHPGauge;
	public Slider blueTurnTimerGauge;
	public Image[] blueWarnImg;

	public Image redTierIcon;
	public Text redUserName;
	public Text redUserGuild;
	public Image redTotalHPGauge;
	public Slider redTurnTimerGauge;
	public Image[] redWarnImg;
	
	public Text turnTimerCount;
	public Transform pvpGiveUpWindow;

	/// <summary>
	/// Fill is hp over maxHp, for example 300 of 1200 gives 0.25; team values other than blue and
	/// red are ignored.
	/// </summary>
	public void UpdateTeamTotalHP( __PVP_TEAM__ _team , float _hp, float _maxHp )
	{
		if (_team == __PVP_TEAM__.PVP_TEMA_BLUE )
		{
			blueTotalHPGauge.fillAmount = _hp / _maxHp;
		}
		else if( _team == __PVP_TEAM__.PVP_TEMA_RED )
		{
			redTotalHPGauge.fillAmount = _hp / _maxHp;
		}
	}

	/// <summary>
	/// PVP 턴타임 오버 횟수를 갱신하는 처리 
	/// </summary>
	/// <param name="_userUID">User unique identifier.</param>
	/// <param name="_turnOverCount">Turn over count.</param>
	public void OnPvpWarnningTurnTimeOver( long _userUID, byte _turnOverCount )
	{
		// Turns on the first _turnOverCount icons and turns off the rest. Example: a count of 2
		// with 3 icons shows icons 0 and 1 and hides icon 2; a count above the length shows them
		// all.
		if ( PVPBattleController.n64BlueUID == _userUID )
		{
			int imgLength = blueWarnImg.Length;
			for (int i = 0; i < imgLength; i++ )
			{
				if ( i < _turnOverCount )
				{
					blueWarnImg[i].gameObject.SetActive(true);
				}
				else
				{
					blueWarnImg[i].gameObject.SetActive(false);
				}
			}
		}
		else if ( PVPBattleController.n64RedUID == _userUID )
		{
			int imgLength = redWarnImg.Length;
			for (int i = 0; i < imgLength; i++ )
			{
				if ( i < _turnOverCount )
				{
					redWarnImg[i].gameObject.SetActive(true);
				}
				else
				{
					redWarnImg[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// A UID that matches neither side only logs an error.
			DebugUtil.LogError("[ACK] WarnningTurnTimeOverAck 몬의 턴이 넘어왔다.");
		}
	}
}
