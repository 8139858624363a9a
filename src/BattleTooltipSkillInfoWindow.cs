/*
 * Fills a skill tooltip and shows it. A null skill or an already visible window makes it do
 * nothing. Otherwise infoUnitSkill gets the skill, the description text is picked from one of two
 * tables by the owner's unit type, and the base class then places and sizes the window. When the
 * skill has no owner, the info is set but the window stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleTooltipSkillInfoWindow : BattleTooltipWindow
{
    public InfoUnitSkill infoUnitSkill;

    public override void ShowSkillInfoTooltip(Vector3 _uiLocalPosition, SkillBase _skill)
    {
        if (_skill == null)
        {
            return;
        }
        
        // An open tooltip keeps its current content and position until it has been hidden.
        if (gameObject.activeSelf)
        {
            return;
        }

        infoUnitSkill.SetSkillInfo(_skill);

        if (_skill)
        {
            if (_skill.Owner == null)
            {
                return;
            }

            // Boss skills look up text by skill ID and the owner's attribute type. Other owners
            // use the monster table, keyed by ID alone.
            if (_skill.Owner.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS)
            {
                content.text = ClientTableDataBaseDefine.Skill.GetStringColumn(_skill.uSkillID
                    , _skill.Owner.AttributeType
                    , TypeSKILL.SKILL.SKILL_TEXT);
            }
            else
            {
                content.text = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(_skill.uSkillID
                    , FieldSkillMonster.FIELD.SKILL_TEXT);
            }
        }

        // content.text must be set before this call, because the height is computed from the
        // text's preferred height.
        ShowTooltipWindow(_uiLocalPosition);
    }
}
