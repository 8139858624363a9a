/*
 * After the base skill handling, resets an active pattern skill's cooldown to its maximum and
 * refreshes the raid panel's pattern display.
 */
using UnityEngine;

public class BossAttack : MonsterAttack
{
	public override void OnSkill()
	{
		base.OnSkill();

        if (me.IsPatternSkill() && currentSkill != null)
        {
            if(currentSkill.skillType == TypeSKILLSKILL.SKILL_SKILL.ACTIVE)
            {
                currentSkill.remainSkillCoolTurn = currentSkill.maxSkillCoolTurn;
            }

            // 레이드 보스는 스킬 사용 후 패턴 창 갱신
            RAIDBattleController battleController = BattleController.Instance.GetComponent<RAIDBattleController>();
            // The refresh is skipped when the battle controller has no RAIDBattleController
            // component.
            if (battleController != null)
            {
                battleController.raidBattlePanel.SetPatternInfoDisplayData(me);
            }
        }
	}
}
