/*
 * Tracks turns and decides the winner from the hero states held by _currentHero, which must be set
 * before UpdateTurn or ProcessBattleResult runs. Teams are registered once each through SetTeam,
 * and the win checks skip heroes of the rescue monster type. RestartRuleData resets the result and
 * the turn counters but keeps the teams and the max turn, while Destroy also drops the teams.
 */
using System;
using System.Collections.Generic;

namespace BattleCoreDll
{	
	internal class RuleCore
	{
		public HeroCore 	_currentHero;
		public MapCore		_currentMap;
		public ErrorLog		_errorLog;

		private byte		_maxTurn;
		private byte		_currentTurn;
		private byte 		_heroTurn;
		private List<int>	_lstTeam = new List<int>();

		public int			_victoryTeam = -1;
		public int			_achievement = 3;
			
		public RuleCore()
		{
			
		}
			
		public void SetTeam(int team)
		{
			if(_lstTeam.Contains(team))
				return;
			
			_lstTeam.Add(team);
		}
		
		public void SetGameMaxTurn(byte maxTurn)
		{
			_maxTurn = maxTurn;
		}
		
		public byte GetCurrentGameTurn()
		{
			return _currentTurn;
		}
		
		public void UpdateTurn(int currentTurnHeroUniqueId)
		{
			// A byte is never negative, so this returns only when no max turn was set, and the
			// counters stay untouched.
			if(_maxTurn <= 0)
				return;
			
			++_heroTurn;
			int liveHeroCount = _currentHero.GetLiveHeroCount();
			// A round ends once as many hero turns have passed as there are live heroes; with 3
			// alive, every third call bumps _currentTurn.
			if(_heroTurn >= liveHeroCount)
			{
				++_currentTurn;
				_heroTurn = 0;
			}
		}
		
		public void ProcessBattleResult()
		{
			// The first registered team that still has a live member while no other team does
			// wins; if no team qualifies, the result stays unchanged.
			foreach(int team in _lstTeam)
			{
				if(IsTeamAllDead(team))
					continue;
				if(IsOtherTeam(team))
					continue;
				
				_victoryTeam = team;
				_achievement = 3 - GetDeadCount(_victoryTeam);
				// 0 dead gives 3, 1 dead gives 2, and 2 or more dead give 1.
				if(_achievement < 2)
					_achievement = 1;
				return;
			}
		}
		
		public int VictoryTeam()
		{
			return _victoryTeam;
		}
		
		public int VictoryAchievement()
		{
			return _achievement;
		}
		
		public void RestartRuleData()
		{
			_victoryTeam = -1;
			_achievement = 3;
				
			_currentTurn = 0;
			_heroTurn = 0;
		}
		
		public void Destroy()
		{
			_lstTeam.Clear();
				
			_victoryTeam = -1;
			_achievement = 3;
				
			_currentTurn = 0;
			_heroTurn = 0;
		}
		
	
		
		private bool IsTeamAllDead(int team)
		{												  
			foreach(KeyValuePair<int, HeroCore.HeroCoreData> kvp in _currentHero.GetHeroCoreIter())
			{
				if(kvp.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE_RESCUE)
					continue;
				
				if(kvp.Value._heroInfo._team_index != team)
					continue;
				
				if(kvp.Value._heroInfo.isDead() == false)
					return false;
			}
			return true;
		}
		
		private bool IsOtherTeam(int team)
		{
			foreach(KeyValuePair<int, HeroCore.HeroCoreData> kvp in _currentHero.GetHeroCoreIter())
			{
				if(kvp.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE_RESCUE)
					continue;
				
				if(kvp.Value._heroInfo._team_index == team)
					continue;
				
				if(kvp.Value._heroInfo.isDead() == false)
					return true;
			}
			return false;
		}
		
		private int GetDeadCount(int team)
		{												  
			int nDeadCount = 0;
			foreach(KeyValuePair<int, HeroCore.HeroCoreData> kvp in _currentHero.GetHeroCoreIter())
			{
				if(kvp.Value._heroInfo._monster_type == TypeMONSTERTYPE.MONSTER_TYPE_RESCUE)
					continue;
				
				if(kvp.Value._heroInfo._team_index != team)
					continue;
				
				if(kvp.Value._heroInfo.isDead() == true)
					++nDeadCount;
			}
			return nDeadCount;
		}
			
			
	}
}
