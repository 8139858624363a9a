/*
 * Runs turns for AI-controlled units outside network mode. UpdateAI starts the Thinking coroutine
 * on the unit's turn, and Thinking asks the battle core for either a move path or a skill, then
 * passes the result to SelectAIBehavior.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossAI : UnitAI 
{
	public override void Init(UnitBase _me)
	{
		me = _me;
	}

	protected override void UpdateAI()
	{
		if(BattleController.NetworkMode == true)
		{
			StopAI();
			return;
		}

		if(me.onTurn == false)
			return;

		//오토모드일경우 또는 플레이어가 아닌 경우
		if(BattleController.autoMode || me.ObjectType != ClientGameDefine.ObjectType.Player)
		{
			// The startThinking flag stops repeated updates from starting a second Thinking
			// coroutine.
			if(me.IsAction == false  && startThinking == false)
			{
				startThinking = true;
				StartCoroutine(Thinking());
			}
		}
	}

	protected override IEnumerator Thinking()
	{
		int _distance = 0;
		int _TargetPos = 0;

		int _battleID = me.battleId;

		DllBattleCore.Core.UpdateAI(_battleID);

		// When there is no move, a skill id of -1 ends the turn. Any other id makes the unit act
		// in place, with both distance and target set to 0.
		if(DllBattleCore.Core.GetUpdateAIMove(_battleID) == false)
		{
			int iAttackSkillId = DllBattleCore.Core.GetUpdateAIAttackSkillId(_battleID);
			if(iAttackSkillId == -1)
			{
				StartCoroutine(me.EndTurn(true));
			}
			else
			{
				me.SelectAIBehavior(_distance, _TargetPos);
			}
		}
		else
		{
			_distance = DllBattleCore.Core.GetAIMovePathCount(_battleID);
			List<int> path = new List<int>();

			for(int i = 0; i < _distance; ++i)
			{
				int iAiPath = DllBattleCore.Core.GetAIMovePathIndex(_battleID, i);
				path.Add(iAiPath);
				// The target is the last path index. For example, a path of 12, 13, 21 gives
				// distance 3 and target 21.
				_TargetPos = iAiPath;
			}			
			me.SelectAIBehavior(_distance, _TargetPos);
		}
		yield return null;
	}
}
