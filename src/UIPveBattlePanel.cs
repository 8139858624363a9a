/*
 * Drives the PVE battle scoreboard: stage name, gold, and book, bag and treasure box counts, and
 * wraps a BattleTimer to start, pause, resume and read the shown time. Every setter does nothing
 * when its Text field is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

/// <summary>
/// 전투 점수판 PVE용 
/// </summary>
public class UIPveBattlePanel : MonoBehaviour 
{
	public Text stageName;
	public BattleTimer battleTimer;

	public Text goldText;
	public Text getBookText;
	public Text getBagText;
	public Text getTreasureBoxText;

	/// <summary>
	/// 스테이지 이름 설정.
	/// </summary>
	/// <param name="_stageName">스테이지 이름.</param>
	public void SetStageName(string _stageName)
	{
		if(stageName != null)
			stageName.text = _stageName;
	}

	public void SetGold( int _goldValue )
	{
		if(goldText != null)
			goldText.text = _goldValue.ToString();
	}

	/// <summary>
	/// Only a positive count updates the label and reveals its parent group; zero or less leaves
	/// the previous text and visibility as they were.
	/// </summary>
	public void SetBookCount( int _getCount )
	{
		if(getBookText == null)
			return;

		if (_getCount > 0)
		{
			if (getBookText.transform.parent.gameObject.activeSelf == false)
			{
				getBookText.transform.parent.gameObject.SetActive(true);
			}

			string _getCountStr = _getCount.ToString();
			
			getBookText.text = _getCountStr;
		}
	}

	public void SetBagCount( int _getCount )
	{
		if(getBagText == null)
			return;

		if (_getCount > 0)
		{
			if (getBagText.transform.parent.gameObject.activeSelf == false)
			{
				getBagText.transform.parent.gameObject.SetActive(true);
			}

			string _getCountStr = _getCount.ToString();
			
			getBagText.text = _getCountStr;
		}
	}

	/// <summary>
	/// Unlike books and bags, a zero or negative count hides the parent group. A count of 3 shows
	/// "X 3".
	/// </summary>
	public void SetTreasureBoxCount( int _getCount )
	{
		if(getTreasureBoxText == null)
			return;

		if (_getCount > 0)
		{
			if (getTreasureBoxText.transform.parent.gameObject.activeSelf == false)
			{
				getTreasureBoxText.transform.parent.gameObject.SetActive(true);
			}

			string _getCountStr = "X " + _getCount.ToString();

			getTreasureBoxText.text = _getCountStr;
		}
		else
		{
			getTreasureBoxText.transform.parent.gameObject.SetActive(false);
		}
	}


	public void StartBattleTimer()
	{
		if(battleTimer != null)
			battleTimer.OnStart();
	}

	/// <summary>
	/// true pauses the timer and false resumes it.
	/// </summary>
	public void OnEnableBattleTimer(bool _pause)
	{
		if(battleTimer != null)
		{
			if(_pause)
				battleTimer.Pause();
			else
				battleTimer.Resume();
		}
	}

	/// <summary>
	/// Returns the timer's current label text, or an empty string when no timer is assigned.
	/// </summary>
	public string GetCurrentBattleTime()
	{
		if(battleTimer != null)
		{
			return battleTimer.GetTimeText.text;
		}
		return string.Empty;
	}
}
