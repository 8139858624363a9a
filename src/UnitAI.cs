/*
 * Runs turn-based AI for one unit. Init stores the unit and starts polling UpdateAI every 0.2
 * seconds, but only in Test battles. UpdateAI does nothing without BattleUI and stops itself in
 * network mode. When the unit is on its turn, idle, and in auto mode or not a player, it launches
 * Thinking once, guarded by startThinking. Thinking asks DllBattleCore to either move along a path
 * or use an attack skill, and it ends the turn when there is none. IsAttack and GetDestTile
 * measure path distance to a target and report the chosen tile through the static
 * BattleController.skillTargetTile.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitAI : MonoBehaviour
{
    protected UnitBase me;
    public bool startThinking = false;

    public virtual void Init(UnitBase _me)
    {
        me = _me;
		
		if (StageManager.BattleType == ClientGameDefine.BattleType.Test)
		{
			InvokeRepeating("UpdateAI", 0, 0.2f);
		}
    }
	

    public void StopAI()
    {
        CancelInvoke("UpdateAI");
    }
	
    protected virtual void UpdateAI()
    {
		
		if(BattleUI.Instance == null)
		{
			return;
		}
		
		if(BattleController.NetworkMode)
		{
			StopAI();
			return;
		}
		
        if (!me.onTurn)
            return;
		
		
		if (BattleController.autoMode || me.ObjectType != ClientGameDefine.ObjectType.Player)
		{
		    // startThinking blocks a second Thinking coroutine while one decision is pending.
		    if (!me.IsAction && !startThinking)
		    {
		        startThinking = true;
		        StartCoroutine(Thinking());
		    }
        }
    }


    protected virtual IEnumerator Thinking()
    {
        int _distance = 0;
        int _TargetPos = 0;
        int _battleID = me.battleId;
       
        if (me.Attack)
            me.Attack.DllCheckTarget();
		
		
		// The core must run UpdateAI for this battle id before the Get calls below return its
		// decision.
		DllBattleCore.Core.UpdateAI( _battleID);
		
		bool AI_Move = DllBattleCore.Core.GetUpdateAIMove(_battleID);
		
		if(!AI_Move)
		{
			int iAttackSkillId = DllBattleCore.Core.GetUpdateAIAttackSkillId(_battleID);
			// A skill id of -1 means the unit has no attack to use, so its turn ends.
			if(iAttackSkillId == -1)
			{
				StartCoroutine(me.EndTurn(true));
			}
			else
			{
						
				me.SelectAIBehavior( _distance,  _TargetPos);
			}

		}
		else
		{
			_distance = DllBattleCore.Core.GetAIMovePathCount( _battleID);
			List<int> _path = new List<int>();	
			for (int i = 0; i <  _distance; i++ )
			{
				int iAiPath = DllBattleCore.Core.GetAIMovePathIndex(_battleID, i);
				_path.Add(iAiPath);
				// _TargetPos ends as the last index: for path [4,5,6], _distance is 3 and
				// _TargetPos is 6.
				_TargetPos = iAiPath;
			}

			if (_path.Count > 0)
			{
				if (me.Movement)
				{
					me.Movement.SetFollowPath(_path);
					me.Movement.SetFollowMaxmoves();
					me.actionQueue.Enqueue(UnitBase.UnitState.Move);
				}
			    
				// After the move, an Attack state is queued when startThinking is set; otherwise
				// an Idle state is queued.
				if (startThinking)
				{
					me.actionQueue.Enqueue(UnitBase.UnitState.Attack);
				}
				else
				{
					me.actionQueue.Enqueue(UnitBase.UnitState.Idle);
				}
			}
			me.CheckEndAction(0f);
		}
		
       // The single yield lets the whole decision run in the frame it started.
       yield return null;

    }
	
	public int IsAttack(MapNavTile _targetTile)
	{
		// The tile is stored first and cleared on failure, so callers read the result from
		// BattleController.skillTargetTile.
		BattleController.skillTargetTile = _targetTile;
		
		if (me == _targetTile.tileOnUnit)
		{
			return 0;
		}
		
		// A unit already in the skill's target list needs no move, so the method returns 0.
		for (int i = 0; i < BattleController.skillTargetLists.Count; i++)
		{
			if(BattleController.skillTargetLists[i] == _targetTile.tileOnUnit)
			{
				BattleController.skillTargetTile = _targetTile;
				return 0;
			}
		}
		
		
		MapNavTile targetTile = GetDestTile(_targetTile.tileOnUnit);
		
		List<int> _path = new List<int>();
		DllBattleCore.Core.GetMovePathA(me.battleId, targetTile.idx, ref _path);
		
		
		int distance = _path.Count;
		
		if(distance == 0)
		{
			BattleController.skillTargetTile = null;
			return -1;
			
		}

		if(me.Movement)
		{
			
			if(me.Movement.applyMoveRange == 0)
			{
				BattleController.skillTargetTile = null;
				return -1;
			}
			
			
		}

		// The result is the path count minus one: a path of 4 entries gives 3.
		return distance - 1;
	
	}	

		
	
	public MapNavTile GetDestTile(UnitBase _attackTarget)
	{
		if (_attackTarget)
		{
			if(_attackTarget.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS)
			{
				
				int bestIndex = 0;
		        // A boss covers several tiles, and the code picks the tile with the shortest
		        // non-empty path. Paths of 100 or more are never chosen. If none qualifies, the
		        // first tile is returned.
		        int bestDist = 100;
				
				List<int> _path = new List<int>();
				
				BossController _boss = (BossController) _attackTarget;
				
				for (int i = 0; i < _boss.CurrentTiles.Length; i++)
				{
					if (_boss.CurrentTiles[i] == null)
				        continue;
					
					_path.Clear();
			        DllBattleCore.Core.GetMovePathA(me.battleId, _boss.CurrentTiles[i].idx, ref _path);
			        if (bestDist > _path.Count )
			        {
			            if (_path.Count != 0)
			            {
			                bestIndex = i;
			                bestDist = _path.Count;
			            }
			        }
				}
				
					
				return _boss.CurrentTiles[bestIndex];
			}
			else
				return _attackTarget.currentTile;
		}

		return null;
	}
}
