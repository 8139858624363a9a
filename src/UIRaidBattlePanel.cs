/*
 * Raid boss HUD that shows the turn count and the boss's current pattern skills in display slots.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;

public class UIRaidBattlePanel : MonoBehaviour 
{
	public Text bossName;
	public OverheadGauge bossHPGauge;
	public OverheadFxIcon bossFXIcon;

	public InfoUnitSkill[] patternSkills;

	public Text battleTurnCount;
	public GameObject deadHud;

	public void SetBattleTurnCount(int _turnCount)
	{
		if (battleTurnCount)
		{
			// Example: 5 shows "X5".
			battleTurnCount.text = "X" + _turnCount.ToString();
		}
	}

	/// <summary>
	/// Hides every slot, then fills them in order from the unit's current pattern index. It stops
	/// at the first missing skill, so the slots after it stay hidden.
	/// </summary>
	public void SetPatternInfoDisplayData( UnitBase _unit )
	{
		for (int i = 0; i < patternSkills.Length; i++)
		{
			patternSkills[i].gameObject.SetActive(false);
		}

		if (_unit.IsPatternSkill() == true)
		{
			SkillBase _skill = null;

			for (int i = 0; i < patternSkills.Length; i++)
			{
				// 디스플레이용 배열에서 가져온다.
				_skill = _unit.GetPatternSkillToIndex(_unit.Attack.currentPatternArrIdx, i);
				if(_skill)
				{
					patternSkills[i].SetSkillInfo(_skill, 0);
				}
				else
				{
					break;
				}
			}
		}
	}



}
