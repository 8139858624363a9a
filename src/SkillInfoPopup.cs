/*
 * Shows a hero or monster skill's name, description, turn, level and type next to the clicked
 * element. OpenWindow positions the directional sprite and displays the skill icon in a reused
 * slot. It then reads the texts from the hero or monster skill table, depending on the unit type,
 * and switches the active or passive mark.
 */
using UnityEngine;

public class SkillInfoPopup : LobbyDirectnalPopup
{
	public Transform skillPosition_;
	public GameObject skillPrefab_;
	public UILabel skillName_;
	public UILabel skillDesc_;
	public UILabel skillLV_;
	public UILabel skillMaxLV_;

	public UISprite activeType_;
	public UISprite passiveType_;

	public UILabel turnTime_;

	HeroSkillSlot skillSlot_;

	public void OpenWindow(Transform _transform, ClientGameDefine.UnitType _unitType, int _unitID, int _skillID, int _skillIndex, string _skillLevel = "" )
	{
        Vector3 currentPos = _transform.position;

        // Resetting to zero first makes the converted point, taken in the sprite's own space,
        // measure from the parent's origin, so offsets from earlier openings do not add up.
        directionalSprite_.transform.localPosition = Vector3.zero;

        Vector3 localPos = directionalSprite_.transform.InverseTransformPoint(currentPos);

        // Keeps the popup inside a fixed box of x from 255 to 1020 and y from -340 to 210 in local
        // units; a target at x 100 is placed at 255.
        localPos.x = Mathf.Clamp(localPos.x, 255f, 1020f);
        localPos.y = Mathf.Clamp(localPos.y, -340f, 210f);

        directionalSprite_.transform.localPosition = localPos;

		// The skill slot is made only on the first opening; every opening displays the current
		// skill's icon.
		if(skillPosition_ != null && skillSlot_ == null)
		{
			GameObject go = ClientGameDefine.CreateDynamicObject(skillPrefab_, skillPosition_, SafeInstantiater.InstantiateType.None);
			
			skillSlot_ = go.gameObject.GetComponent<HeroSkillSlot>();
		}

		if(skillSlot_ != null)
            skillSlot_.Display(_unitID, _skillIndex, false);

        TypeATTRIBUTE.ATTRIBUTE _type = TypeATTRIBUTE.ATTRIBUTE.NONE;
        TypeSKILLSKILL.SKILL_SKILL _skillType = TypeSKILLSKILL.SKILL_SKILL.NONE;

        if (_unitType == ClientGameDefine.UnitType.Hero)
        {
            _type = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn(_unitID, FieldHero.FIELD.ATTRIBUTE_TYPE);
            // Hero skill rows are looked up by skill ID together with the hero's attribute.
            _skillType = (TypeSKILLSKILL.SKILL_SKILL)ClientTableDataBaseDefine.Skill.GetIntColumn((uint)_skillID, _type, TypeSKILL.SKILL.TYPE);

            skillName_.text = ClientTableDataBaseDefine.Skill.GetStringColumn((uint)_skillID, _type, TypeSKILL.SKILL.NAME, true);
            skillDesc_.text = ClientTableDataBaseDefine.Skill.GetStringColumn((uint)_skillID, _type, TypeSKILL.SKILL.DESC, true);
			
			if(turnTime_)
				turnTime_.text = ClientTableDataBaseDefine.Skill.GetIntColumn((uint)_skillID, _type, TypeSKILL.SKILL.TURN).ToString();
		}
		else if(_unitType == ClientGameDefine.UnitType.Monster)
		{
			_type = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Monster.GetintColumn(_unitID, FieldMonster.FIELD.ATTRIBUTE_TYPE);
			_skillType = (TypeSKILLSKILL.SKILL_SKILL)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn((uint)_skillID, FieldSkillMonster.FIELD.TYPE);
			
			skillName_.text = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn((uint)_skillID, FieldSkillMonster.FIELD.NAME_TEXT_KEY, true);
			skillDesc_.text = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn((uint)_skillID, FieldSkillMonster.FIELD.DESC_TEXT_KEY, true);
			
			if(turnTime_)
				turnTime_.text = ClientTableDataBaseDefine.Skill_Monster.GetIntColumn((uint)_skillID, FieldSkillMonster.FIELD.TURN).ToString();
		}

        // The level text is shown as passed in, and it is empty by default.
        skillLV_.text = string.Format(_skillLevel);

		// Any other skill type leaves both marks as the last opening set them. This includes NONE,
		// which a unit type other than hero or monster produces.
		switch (_skillType)
		{
		case TypeSKILLSKILL.SKILL_SKILL.ACTIVE:
			activeType_.gameObject.SetActive(true);
			passiveType_.gameObject.SetActive(false);
			break;
		case TypeSKILLSKILL.SKILL_SKILL.PASSIVE:
			activeType_.gameObject.SetActive(false);
			passiveType_.gameObject.SetActive(true);
			break;
		}

        gameObject.SetActive(true);
	}
	
	public void OnConfirm()
	{
		gameObject.SetActive(false);
	}

}
