/*
 * Builds a hero's skill effect sets as a coroutine. The base skill comes first, flagged true, then
 * the extra-motion set if one is listed, then each remaining active skill. Each skill's level is
 * read from the skill table using the unit's attribute type. In network mode the IDs come from
 * networkSkillInfos, with slot 0 as the base. Offline they come from the hero table's BASE_SKILL
 * and four fields starting at ACTIVE_SKILL1. Every set finishes loading before the next starts.
 * The SkillContainer then creates all prefabs, net skill info is set up, and crowd-control effects
 * are created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroAttack : UnitAttack
{
	public override IEnumerator CreateSkillPrefabs()
	{
		currentSkill = null;
		
		HeroController _hero = me.GetComponent<HeroController>();
		if(_hero != null)
		{
			if(BattleController.NetworkMode)
			{
				int _skillLevel = 1;
				uint _skillID = networkSkillInfos[0].wSkillIndex;
				_skillLevel = ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, me.AttributeType, TypeSKILL.SKILL.LEVEL);
				yield return StartCoroutine(CreateSkillFxSet(_skillID, _skillLevel, true));
				
				uint _extraMotionSkillID = ClientTableDataBaseDefine.Hero.GetUINTColumn(me.uniqueId, FieldHero.FIELD.EXTRAMOTION_SKILL);
				if(_extraMotionSkillID > 0)
				{
					yield return StartCoroutine(CreateExtraMotionFXSet(_extraMotionSkillID, _skillID));
				}

				for(int i = 1; i < networkSkillInfos.Length; ++i)
				{
					_skillID = networkSkillInfos[i].wSkillIndex;
					// An ID of zero marks an empty slot; since the ID is unsigned, the check only
					// catches zero.
					if(_skillID <= 0)
						continue;

					_skillLevel = ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, me.AttributeType, TypeSKILL.SKILL.LEVEL);
					yield return StartCoroutine(CreateSkillFxSet(_skillID, _skillLevel, false));
				}
			}
			else
			{
				int _skillLevel = 1;
				uint _skillID = ClientTableDataBaseDefine.Hero.GetUINTColumn(me.uniqueId, FieldHero.FIELD.BASE_SKILL);
				_skillLevel = ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, me.AttributeType, TypeSKILL.SKILL.LEVEL);
				yield return StartCoroutine(CreateSkillFxSet(_skillID, _skillLevel, true));
				
				uint _extraMotionSkillID = ClientTableDataBaseDefine.Hero.GetUINTColumn(me.uniqueId, FieldHero.FIELD.EXTRAMOTION_SKILL);
				if(_extraMotionSkillID > 0)
				{
					yield return StartCoroutine(CreateExtraMotionFXSet(_extraMotionSkillID, _skillID));
				}

				for(int i = 0; i < 4; ++i)
				{
					// Adding i to ACTIVE_SKILL1 assumes the four active skill fields are
					// consecutive in the enum.
					_skillID = ClientTableDataBaseDefine.Hero.GetUINTColumn(me.uniqueId, FieldHero.FIELD.ACTIVE_SKILL1 + i);
					if(_skillID <= 0)
						continue;
					
					_skillLevel = ClientTableDataBaseDefine.Skill.GetIntColumn(_skillID, me.AttributeType, TypeSKILL.SKILL.LEVEL);
					yield return StartCoroutine(CreateSkillFxSet(_skillID, _skillLevel, false));
				}
			}

			// Cleared again after the loads, so no skill is current when setup ends.
			currentSkill = null;

			SkillContainer _skillContainer = gameObject.GetComponent<SkillContainer>();
			
			if (_skillContainer)
			{
				_skillContainer.CreateAllFXPrefab();
			}
			
			InitNetSkillInfo();

			CrowdControlFXManager.Instance.CreateAllFxSet(me);
		}
	}
}
