/*
 * Fills the end-of-battle result window: account level and EXP gauge, play time, gold and item
 * counts, and per-hero portraits with EXP gains. The account and hero setters read the old values
 * from AccountDataManager or the hero's ServerStat. They configure a gauge animation from old to
 * new, then write the new values back. Each should therefore run once per result, because a second
 * call would animate from values that are already updated. Methods that take a portrait index
 * first check it against heroPortrait.Length and ignore out-of-range indexes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIPopupResultInfoWindow : MonoBehaviour 
{
	public Text accountLV;
	public Text playTime;

	public Text getGold;
	public Text gainedBook;
	public Text gainedBag;
	public Text gainedTresureBox;

	public UIGaugeAnimation accountLvGauge;
	public Text getExp;

	/// <summary>
	/// Starts with five slots, but the index checks use Length, so a serialized array of another
	/// size still works.
	/// </summary>
	public HeroFaceIcon[] heroPortrait = new HeroFaceIcon[5];

	/// <summary>
	/// Example: _addExp 120 shows "+ 120 EXP" on that portrait.
	/// </summary>
	public void SetAddExpValue( int _arrIdx, uint _addExp)
	{
		if(_arrIdx >= heroPortrait.Length || _arrIdx < 0)
			return;

		StringBuilder _sbAddExp = new StringBuilder(); 
		_sbAddExp.AppendFormat("+ {0} EXP",_addExp);
		heroPortrait[_arrIdx].addExpPoint.text = _sbAddExp.ToString();
	}

	/// <summary>
	/// Returns true only when the new level is above AccountDataManager.level. Example: old level
	/// 5, new level 7 gives diffLevel 2 and takes maxExp from the table row for level 7. With an
	/// unchanged level, maxExp equals startExp.
	/// </summary>
	public bool SetResultAccountInfo ( int _accountNewLv ,uint _accountNewExp, uint _accountAddExp)
	{
		bool isLevelUp = false;

		int accountlevel = AccountDataManager.level;
		uint accumulateExp = AccountDataManager.exp;
		int diffLevel = _accountNewLv - accountlevel;
		// startExp is the TOTAL column of the account EXP table at the old level.
		uint startExp = ClientTableDataBaseDefine.AccountExp.GetintColumn( accountlevel , FieldAccountExp.FIELD.TOTAL);
		uint endExp = _accountNewExp;
		uint maxExp = 0;
		if ( diffLevel > 0 )
		{
			isLevelUp = true;
			maxExp = ClientTableDataBaseDefine.AccountExp.GetintColumn( _accountNewLv , FieldAccountExp.FIELD.TOTAL);
		}
		else
		{
			maxExp = startExp;		
		}

		// The gauge gets the old cumulative EXP, the old level's total, the new EXP and maxExp,
		// plus the number of levels gained.
		if(accountLvGauge)		
			accountLvGauge.SetGaugeInfo(accumulateExp, startExp, endExp, maxExp, diffLevel, 1, true);
		

		// The write-back comes after the gauge setup so the gauge still animates from the old
		// values; content unlocks are then checked against the new level.
		AccountDataManager.level = _accountNewLv;
		AccountDataManager.exp = _accountNewExp;
		ContentsManager.CheckOpenableContentsByAccountLevel(_accountNewLv);

		StringBuilder _sb = new StringBuilder();
		_sb.AppendFormat("{0}",_accountNewLv);
		accountLV.text = _sb.ToString();

		// 획득 경험치
		if (getExp)
		{
			// The same builder is reused, so it is cleared before the gained-EXP text is built.
			_sb.Remove(0, _sb.Length);
			_sb.AppendFormat("+ {0}",_accountAddExp);
			getExp.text = _sb.ToString();
		}

		return isLevelUp;
	}

	public void SetResultAccountGold( uint _gold )
	{
		StringBuilder _sb = new StringBuilder();
		// The n0 format adds group separators from the current culture and drops decimals, for
		// example 1234567 becomes "1,234,567" under a comma culture.
		_sb.AppendFormat("{0:n0}", _gold);
		getGold.text = _sb.ToString();
	}

	public void SetResultGainedBook( int _count )
	{
		gainedBook.text = _count.ToString();
	}

	public void SetResultGainedBag( int _count )
	{
		gainedBag.text = _count.ToString();
	}

	public void SetResultGainedTresureBox( int _count )
	{
		gainedTresureBox.text = _count.ToString();
	}
	public void SetResultPlayTime ()
	{
		// Needs BattleUI.Instance, which supplies the timer's text.
		playTime.text = BattleUI.Instance.GetCurrentBattleTime();
	}

	/// <summary>
	/// Overload keyed by unit ID. It returns false and leaves the portrait untouched when the index
	/// is out of range, the battle unit is missing or its ServerStat is missing. Example: server
	/// level 10 and new level 12 give diffLevel 2, which triggers HeroLevelUp and reads endMaxExp
	/// at level 12.
	/// </summary>
	public bool SetResultHeroesReward( int _arrIdx, long _unitlID, int _newHeroLv, uint _newheroExp)
	{
		if(_arrIdx >= heroPortrait.Length || _arrIdx < 0)
			return false;

		var _unit = BattleController.GetBattleUnitFromlID(_unitlID);
		if(_unit == null)
			return false;

		ServerStat _server = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(_unitlID);
		if(_server == null)
			return false;

		if( heroPortrait[_arrIdx].showGroup )
		{
			heroPortrait[_arrIdx].showGroup.SetActive(true);
			heroPortrait[_arrIdx].faceIcon.sprite = _unit.faceIcon;
			heroPortrait[_arrIdx].SetUnitAttribute((int)_unit.AttributeType);
			heroPortrait[_arrIdx].SetStarRank(_unit.starRank);
		}

		int startLevel = _server.level;
		int diffLevel = _newHeroLv - startLevel;

		uint startExp = _server.experience;
		uint maxExp = ClientTableDataBaseDefine.HeroExp.GetMaxHeroExp(startLevel, _server.starRank);
		uint endExp = _newheroExp;
		uint endMaxExp = 0;
		if ( diffLevel > 0 )
		{
			heroPortrait[_arrIdx].HeroLevelUp();
			endMaxExp = ClientTableDataBaseDefine.HeroExp.GetMaxHeroExp(_newHeroLv, _server.starRank);
		}
		else
			endMaxExp = maxExp;		

		// The ServerStat is updated only after the old level and EXP have been read for the gauge.
		_server.level = _newHeroLv;
		_server.experience = _newheroExp;

		if(heroPortrait[_arrIdx].animGauge)
			heroPortrait[_arrIdx].animGauge.SetGaugeInfo(startExp, maxExp, endExp, endMaxExp, diffLevel, 1, false);

		StringBuilder _sbunitLV = new StringBuilder();
		_sbunitLV.Remove(0, _sbunitLV.Length);
		_sbunitLV.AppendFormat("{0}",_server.level);
		heroPortrait[_arrIdx].heroLevel.gameObject.SetActive(true);
		heroPortrait[_arrIdx].heroLevel.text = _sbunitLV.ToString();

		return true;
	}

	/// <summary>
	/// Overload that takes the battle unit by team index and the ServerStat by hero ID. The gauge
	/// starts from maxExp. That value is the old experience when the level did not rise and the new
	/// level is above 1; otherwise it is 0.
	/// </summary>
	public void SetResultHeroesReward( int _arrIdx, int _heroID, int _newHeroLv, int _newheroExp)
	{
		if(_arrIdx >= heroPortrait.Length || _arrIdx < 0)
			return;
		var _unit = BattleController.GetBattleUnitToTeamArrayIdx( _arrIdx , true );
		if(_unit == null)
			return;
		ServerStat _server = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(_heroID);
		if(_server == null)
			return;

		if( heroPortrait[_arrIdx].showGroup )
		{
			heroPortrait[_arrIdx].showGroup.SetActive(true);
			heroPortrait[_arrIdx].faceIcon.sprite = _unit.faceIcon;
		}

		int startLevel = _server.level;			
		uint startExp = _server.experience;
		uint maxExp = 0;

		uint endExp = 0;

		uint endMaxExp = 0;
		int beforeLv	= _newHeroLv -1;
		//	전레벨까지 경험치
		uint totalExp = 0;
		if (beforeLv > 0) { totalExp = ClientTableDataBaseDefine.HeroExp.GetTotalHeroExp ( beforeLv , _server.starRank ) ; }
		if ( startLevel < _newHeroLv )
		{
			heroPortrait[_arrIdx].HeroLevelUp();
		}
		//	전레벨 경험치가 있다면 시작 경험치
		else if( beforeLv > 0) { maxExp = startExp; }

		//	현재 레벨 경험치
		endExp = (uint)_newheroExp;

		endMaxExp = ClientTableDataBaseDefine.HeroExp.GetMaxHeroExp( _newHeroLv , _server.starRank );
		
		_server.level = _newHeroLv;
		_server.experience = (uint)_newheroExp;
		
		if(heroPortrait[_arrIdx].animGauge)
		{
			// Example: maxExp 300 and endMaxExp 1000 give a gauge start of 0.3 and a percent text
			// of 30.
			float lastExp = (float)maxExp /(float)endMaxExp;
			heroPortrait[_arrIdx].animGauge.SetGauge(lastExp);
			heroPortrait[_arrIdx].animGauge.SetGaugeInfo(maxExp, endExp, endMaxExp, 1 );
			heroPortrait[_arrIdx].animGauge.SetPercentText( (int)(lastExp * 100) );
		}
		StringBuilder _sbunitLV = new StringBuilder();
		_sbunitLV.Remove(0, _sbunitLV.Length);
		_sbunitLV.AppendFormat("{0}",_server.level);
		heroPortrait[_arrIdx].heroLevel.gameObject.SetActive(true);
		heroPortrait[_arrIdx].heroLevel.text = _sbunitLV.ToString();
	}

	/// <summary>
	/// Subtracts the total EXP up to the previous level from the cumulative EXP, then divides by
	/// this level's max. Example: level 3, previous total 500, current 800 and level max 600 give
	/// 300/600 = 0.5. It returns 0 when the current EXP does not exceed the previous total; at
	/// level 1 nothing is subtracted.
	/// </summary>
	public float CalculateExpPercent( int _level ,int _starRank ,uint _currentTotalExp  )
	{
		uint _beforeLvMaxExp = 0;
		int beforeLv	= _level -1;
		//	전레벨까지 경험치
		if (beforeLv >= 1) { _beforeLvMaxExp = ClientTableDataBaseDefine.HeroExp.GetTotalHeroExp ( beforeLv , _starRank ) ; }

		uint _currentstartExp = 0;

		if ( _currentTotalExp > _beforeLvMaxExp ) { _currentstartExp = _currentTotalExp - _beforeLvMaxExp; }
		else return 0f;
		float _expPersent = (float)_currentstartExp / (float)ClientTableDataBaseDefine.HeroExp.GetMaxHeroExp ( _level , _starRank );
		return _expPersent;

	}
}
