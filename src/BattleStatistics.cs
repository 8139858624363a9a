/*
 * Keeps per-unit battle totals keyed by battle id: damage dealt, damage taken and healing. Add
 * registers an id with zeroed totals, AccumulateData adds to one total of a registered id,
 * SortingData reorders the entries by one total, and GetGaugeMaxPoint returns a scale for drawing
 * the totals as bars.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StatisticsInfo
{
    public int giveDmg;
    public int takeDmg;
    public int heal;
}

public class BattleStatistics
{
	public Dictionary<int, StatisticsInfo> statisticsInfos = new Dictionary<int, StatisticsInfo>();

	public void Clear()
	{
		statisticsInfos.Clear();
	}

	/// <summary>
	/// Ids that are already present are ignored, so calling this twice keeps the existing totals.
	/// </summary>
	public void Add(int _charBattleID)
	{
		if(statisticsInfos.ContainsKey(_charBattleID) == false)
		{
			StatisticsInfo _information = new StatisticsInfo();
			
			statisticsInfos.Add(_charBattleID, _information);
		}
	}

	/// <summary>
	/// Values for ids never passed to Add are dropped without error, and a negative _dataVal lowers
	/// the total.
	/// </summary>
	public void AccumulateData(int _battleID, BattleStatisticsType _type, int _dataVal)
	{
		if( statisticsInfos.ContainsKey(_battleID) )
		{
			if(_type == BattleStatisticsType.GiveDmg)
			{
				statisticsInfos[_battleID].giveDmg += _dataVal;
			}
			else if(_type == BattleStatisticsType.TakeDmg)
			{
				statisticsInfos[_battleID].takeDmg += _dataVal;
			}
			else if(_type == BattleStatisticsType.Heal)
			{
				statisticsInfos[_battleID].heal += _dataVal;
			}
		}
	}

	/// <summary>
	/// Heal and TakeDmg sort by their own totals, and every other type sorts by giveDmg.
	/// OrderByDescending is stable, so ties keep their previous order. The old dictionary is
	/// cleared before it is replaced, so anyone still holding it sees it empty.
	/// </summary>
	public void SortingData(BattleStatisticsType _type)
	{
		IOrderedEnumerable<KeyValuePair<int, StatisticsInfo>> _orderedList;

		if(_type == BattleStatisticsType.Heal)
		{
			_orderedList = statisticsInfos.OrderByDescending(val => val.Value.heal);
		}
		else if(_type == BattleStatisticsType.TakeDmg)
		{
			_orderedList = statisticsInfos.OrderByDescending(val => val.Value.takeDmg);
		}
		else
		{
			_orderedList = statisticsInfos.OrderByDescending(val => val.Value.giveDmg);
		}

		Dictionary<int, StatisticsInfo> _resultData = new Dictionary<int, StatisticsInfo>();

		foreach (var _info in _orderedList)
		{
		   _resultData.Add(_info.Key, _info.Value);
		}
		statisticsInfos.Clear();
		statisticsInfos = _resultData;
	}

	/// <summary>
	/// Returns 1.25 times the largest single total across all units and all three types, with 100
	/// as the floor. For example, a top giveDmg of 800 gives 1000, and an empty table gives 125.
	/// </summary>
	public int GetGaugeMaxPoint()
	{
		int _maxpoint = 100;
		
		Dictionary<int, StatisticsInfo>.Enumerator _iter = statisticsInfos.GetEnumerator();
		
		while(_iter.MoveNext())
		{
			
			if(_maxpoint < _iter.Current.Value.giveDmg)
			{
				_maxpoint = _iter.Current.Value.giveDmg;
			}
			
			if(_maxpoint < _iter.Current.Value.takeDmg)
			{
				_maxpoint = _iter.Current.Value.takeDmg;
			}
			
			if(_maxpoint < _iter.Current.Value.heal)
			{
				_maxpoint = _iter.Current.Value.heal;
			}
		}
		
		return (int)( ((float)_maxpoint) * 1.25f);
	}
}
