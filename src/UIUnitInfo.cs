/*
 * Provides the widgets of a unit information panel. InfoUnitSkill fills one skill slot from a
 * SkillBase, InfoUnitPattern shows one boss phase condition and holds that phase's skill slots,
 * and InfoUnitStatus shows one localized status line. UIPatternInfo and UISkillInfo each build
 * five slots on first use and refill them from a unit. Patterns come from the boss pattern columns
 * of the Monster table, and skills come from the unit's skills in a fixed flag order. Each refill
 * hides every slot first and reactivates only the slots it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class InfoUnitPattern : MonoBehaviour 
{
     
    public Text phaseCondition;
    public Text phaseConditionValue;
    public InfoUnitSkill[] patternSkills;

    /// <summary>
    /// Only HP and Enemy patterns change the texts; any other type leaves both labels as they were.
    /// Example: HP with _max 70 and _min 40 shows "HP" and "70%~40%", and Enemy with _max 3 shows
    /// "EnemyDeath" and "3".
    /// </summary>
    public void SetPhaseCondition(TypePATTERNTYPE.PATTERN_TYPE _patternType,int _max,int _min =0)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder(20);
        if (_patternType ==TypePATTERNTYPE.PATTERN_TYPE.HP)
        {
            phaseCondition.text = "HP";
            sb.AppendFormat("{0}%~{1}%",_max, _min);
            phaseConditionValue.text = sb.ToString();
        }
        else if (_patternType == TypePATTERNTYPE.PATTERN_TYPE.Enemy)
        {
            phaseCondition.text = "EnemyDeath";
            sb.AppendFormat("{0}", _max);
            phaseConditionValue.text = sb.ToString();
        }
    }
}
public class InfoUnitSkill : MonoBehaviour 
{
	public Image skillIcon;
	public Text skillLV;
	public Image[] skillLearnStarRank;
	public Image skillType;
    public Text skillCoolTurn;
	public Text skillName;
	public Image slotDisableHUD;
	public Sprite[] skillTypeIcon = new Sprite[2];
	
	/**
	 * 설정 하고자 하는 스킬이 있으면 SetSkill Display Data 호출을 하면된다. 
	 * 
	 * **/
	public SkillBase currentSkill{get;set;}
    public bool displayRemainTurn = false;
	/// <summary>
	/// A null skill leaves the slot untouched, including its active state. Most text and image
	/// fields are checked before use.
	/// </summary>
	public void SetSkillInfo(SkillBase _skill,int _starCount = 0)
	{
		
		if(_skill == null)
		{
			return;
		}
		this.gameObject.SetActive(true);
		currentSkill = _skill;
        if (skillLV)
        {
            skillLV.text = currentSkill.skillLevel.ToString();
        }

        if (slotDisableHUD)
        {
            // A skill below level 1 hides its level, shows the disable overlay and shows
            // _starCount stars, while a learned skill hides the stars. Stars are updated only when
            // slotDisableHUD is assigned.
            if (currentSkill.skillLevel < 1)
            {
                if (skillLV)
                {
                    skillLV.gameObject.SetActive(false);
                }
                slotDisableHUD.gameObject.SetActive(true);
                SetStarRank(_starCount);
            }
            else
            {
                if (skillLV)
                {
                    skillLV.gameObject.SetActive(true);
                }
                slotDisableHUD.gameObject.SetActive(false);
                SetStarRank(0);
            }
        }
		
        if (skillType)
        {
            if (currentSkill.skillType == TypeSKILLSKILL.SKILL_SKILL.Active)
            {
                skillType.sprite = skillTypeIcon[0];
            }
            else if (currentSkill.skillType == TypeSKILLSKILL.SKILL_SKILL.Passive)
            {
                skillType.sprite = skillTypeIcon[1];
            }
        }

		// Without an icon the previous sprite stays, which can be another skill's icon when slots
		// are refilled.
		if(currentSkill.SkillIcon)
		{
			skillIcon.sprite = currentSkill.SkillIcon;
		}
		if(skillCoolTurn)
		{
            // With displayRemainTurn set, the label shows the remaining cooldown, or stays blank
            // at 0 or less. Otherwise it shows the skill's maximum cooldown.
            if (displayRemainTurn)
            {
                if (currentSkill.remainSkillCoolTurn > 0)
                {
                    skillCoolTurn.text = currentSkill.remainSkillCoolTurn.ToString();
                }
                else
                {
                    skillCoolTurn.text = string.Empty;
                }
            }
            else 
            {
                skillCoolTurn.text = currentSkill.maxSkillCoolTurn.ToString();
            }
		}
        if (skillName)
        {
            skillName.text = currentSkill.skillName;
        }
	}
	/// <summary>
	/// All stars are hidden first, then the first _rank stars are shown, or none when _rank exceeds
	/// the star count. Example: with 4 star images, rank 2 shows stars 0 and 1, and rank 5 shows
	/// none.
	/// </summary>
	public void SetStarRank(int _rank)
	{
		for (int i = 0; i < skillLearnStarRank.Length; i++)
		{
			skillLearnStarRank[i].gameObject.SetActive(false);
		}
		if(_rank > skillLearnStarRank.Length)
		{
			return;
		}
		for (int i = 0; i < _rank; i++)
		{
			skillLearnStarRank[i].gameObject.SetActive(true);
		}
	}
}

public class InfoUnitStatus : MonoBehaviour
{
    public TypeUNITSTATUS.UNIT_STATUS type;
    public Text statusName;
    public Text statusValue;
    public void Reset()
    {
        // The localization key is the enum member's name.
        statusName.text = Localization.Get(type.ToString());
    }
    public void SetValue(UnitBase _selectUnit)
    {
        // A null unit leaves the displayed value unchanged.
        if (_selectUnit)
        {
            SetValue(_selectUnit.GetStatusValue(type));
        }
    }
    public void SetFloatValue(UnitBase _selectUnit)
    {
        if (_selectUnit)
        {
            SetFloatValue((float)_selectUnit.GetStatusValue(type));
        }
    }
    public void SetValue(int _value)
    {
        statusValue.text = _value.ToString();
    }
    public void SetFloatValue(float _value)
    {
        statusValue.text = _value.ToString();
    }
}
public class UIPatternInfo : MonoBehaviour 
{
    bool createElement = false;
    public GameObject patternSlotPrefab;
    List<InfoUnitPattern> infoUnitPatternSlot = new List<InfoUnitPattern>(5);

    public void CreateElement()
    {
        // Runs once per component; later calls reuse the same five slots.
        if (!createElement)
        {
            createElement = true;
            GameObject temp = null;
            ScrollRect tmpScr = this.transform.GetComponentInChildren<ScrollRect>();
            for (int i = 0; i < 5; i++)
            {
                temp = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(patternSlotPrefab,SafeInstantiater.InstantiateType.None) as GameObject;
                // Slots are placed under the ScrollRect's content without keeping world position;
                // if there is no ScrollRect child, they are not reparented here.
                if (tmpScr)
                {
                    temp.transform.SetParent(tmpScr.content, false);
                }
                InfoUnitPattern newInfo = temp.GetComponent<InfoUnitPattern>();

                infoUnitPatternSlot.Add(newInfo);
            }
        }
    }
    /**
     * 유닛 패턴 정보 표시
     * _unit 을 넘겨 주면 슬롯을 표시한다.
     * **/
    public void SetPatternInfoDisplayData(UnitBase _unit)
    {
        CreateElement();

        for (int i = 0; i < infoUnitPatternSlot.Count; i++)
        {
            // Every slot and every skill in it is hidden first, so data from a previous unit
            // cannot stay visible.
            infoUnitPatternSlot[i].gameObject.SetActive(false);
            for (int j = 0; j < infoUnitPatternSlot[i].patternSkills.Length; j++)
            {
                infoUnitPatternSlot[i].patternSkills[j].gameObject.SetActive(false);
            }

        }
        SkillBase tempSkill = null;
        int tmpBossPatternCode = 0;
        int patternConditionValue = 0;
        int patternConditionValue2 = 0;
        TypePATTERNTYPE.PATTERN_TYPE tmpCondition = TypePATTERNTYPE.PATTERN_TYPE.Enemy;
        FieldMonster.FIELD monsterPatternField = FieldMonster.FIELD.BossPattern1;


        for (int i = 0; i < infoUnitPatternSlot.Count; i++)
        {
            // Slot i reads the Monster table column BossPattern1 + i for this unit, which treats
            // the pattern columns as consecutive enum values.
            monsterPatternField = FieldMonster.FIELD.BossPattern1 + i;
            tmpBossPatternCode = ClientTableDataBaseDefine.Monster.GetintColumn(_unit.uniqueId, monsterPatternField);
            if (tmpBossPatternCode > 0)
            {
                tmpCondition = (TypePATTERNTYPE.PATTERN_TYPE)ClientTableDataBaseDefine.MONSTER_TYPEMonster_Boss_Pattern.GetIntColumn(tmpBossPatternCode, FieldBossPattern.FIELD.boss_pattern_type);
                patternConditionValue = ClientTableDataBaseDefine.MONSTER_TYPEMonster_Boss_Pattern.GetIntColumn(tmpBossPatternCode, FieldBossPattern.FIELD.prm1);

                // The lower bound shown for this phase is prm1 of the next pattern. It stays 0
                // when the next column would pass BossPattern5 or its code is not positive.
                // Example: patterns with prm1 100 and 50 give slot 0 the text "100%~50%".
                monsterPatternField = FieldMonster.FIELD.BossPattern1 + (i + 1);
                patternConditionValue2 = 0;
                if (monsterPatternField <= FieldMonster.FIELD.BossPattern5)
                {
                    tmpBossPatternCode = ClientTableDataBaseDefine.Monster.GetintColumn(_unit.uniqueId, monsterPatternField);
                    if (tmpBossPatternCode > 0)
                    {
                        patternConditionValue2 = ClientTableDataBaseDefine.MONSTER_TYPEMonster_Boss_Pattern.GetIntColumn(tmpBossPatternCode, FieldBossPattern.FIELD.prm1);
                    }
                }
                infoUnitPatternSlot[i].SetPhaseCondition(tmpCondition, patternConditionValue,patternConditionValue2);
            }
            // Skills are filled from index 0 up to the first missing one. A slot becomes visible
            // only when its skill 0 exists, so a phase condition written above can remain hidden.
            for (int s = 0; s < infoUnitPatternSlot[i].patternSkills.Length; s++)
            {
                tempSkill = _unit.GetPatternSkillToIndex(i, s);
                if (tempSkill)
                {
                    if (s == 0)
                    {
                        infoUnitPatternSlot[i].gameObject.SetActive(true);
                    }
                    infoUnitPatternSlot[i].patternSkills[s].SetSkillInfo(tempSkill);
                }
                else 
                {
                    break;
                }
            }
        }

    }
}
public class UISkillInfo : MonoBehaviour
{
    bool createElement = false;
    public Transform skillSlotPrefab;
    List<InfoUnitSkill> infoSkillSlot = new List<InfoUnitSkill>(4);
    public float slotGap = 90;
    public void CreateElement()
    {
        if (!createElement)
        {
            createElement = true;
            Transform temp = null;

            // Slot i is placed slotGap below the prefab's local position; for example, with the
            // default gap of 90, slot 3 sits 270 units lower.
            for (int i = 0; i < 5; i++)
            {
                temp = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(skillSlotPrefab, SafeInstantiater.InstantiateType.None) as Transform;
                temp.SetParent(this.transform, false);
                Vector3 pos = skillSlotPrefab.transform.localPosition;
                pos.y -= slotGap * i;
                temp.transform.localPosition = pos;
                InfoUnitSkill newInfo = temp.GetComponent<InfoUnitSkill>();

                infoSkillSlot.Add(newInfo);
            }
        }
    }
    /**
    * 유닛 스킬 정보 표시
    * _unit 을 넘겨 주면 슬롯을 표시한다.
    * **/
    public void SetSkillInfoDisplayData(UnitBase _unit)
    {
        if (_unit == null)
        {
            return;
        }
        CreateElement();

        for (int i = 0; i < infoSkillSlot.Count; i++)
        {
            infoSkillSlot[i].gameObject.SetActive(false);
        }
        int curIndex = 0;

        // Skills fill the slots in a fixed order and are packed from slot 0, so a missing skill
        // leaves no gap; for example, without a MAX skill, ACTIVE01 goes into slot 0. The second
        // argument is the star count SetSkillInfo shows when the skill is below level 1. With five
        // lookups and five slots, curIndex stays within the list.
        SkillBase skill = _unit.GetSkill(Hero_Skill.FLAG.MAX);
        if (skill)
        {
            infoSkillSlot[curIndex++].SetSkillInfo(skill, 1);
        }
        skill = _unit.GetSkill(Hero_Skill.FLAG.ACTIVE01);
        if (skill)
        {
            infoSkillSlot[curIndex++].SetSkillInfo(skill, 1);
        }
        skill = _unit.GetSkill(Hero_Skill.FLAG.PASSIVE01);
        if (skill)
        {
            infoSkillSlot[curIndex++].SetSkillInfo(skill, 2);
        }
        skill = _unit.GetSkill(Hero_Skill.FLAG.ACTIVE02);
        if (skill)
        {
            infoSkillSlot[curIndex++].SetSkillInfo(skill, 3);
        }
        skill = _unit.GetSkill(Hero_Skill.FLAG.PASSIVE02);
        if (skill)
        {
            infoSkillSlot[curIndex++].SetSkillInfo(skill, 4);
        }
    }
}
