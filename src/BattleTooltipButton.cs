/*
 * Shows a skill tooltip while the button is pressed and closes it on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleTooltipButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public enum TooltipType
	{
		SkillInfo,
	}

	public 	  TooltipType	tooltipType;

	public ActiveSkillButton activeSkillButton;
	public InfoUnitSkill	 infoUnitSkillButton;

	public void OnPointerDown(PointerEventData _eventData)
	{
		SkillBase skillBase = null;
		Vector3 pos = Vector3.zero;

		if(activeSkillButton)
		{
			skillBase = activeSkillButton.ownerSkill;
			pos = activeSkillButton.transform.localPosition;
		}

		// When both buttons are assigned, the info unit skill overrides the active skill button.
		if(infoUnitSkillButton)
		{
			skillBase = infoUnitSkillButton.currentSkill;
			pos = infoUnitSkillButton.transform.localPosition;
		}

		// If no skill is found, nothing is shown.
		if(skillBase == null) return;
		
		BattleUI.Instance.ignoreActionInput = true;

		BattleUI.Instance.tooltipWindow.ShowSkillInfoTooltip(pos, skillBase);

		// On the unit info screen, the existing ranges and markers are cleared. Active skills also
		// get their attack range drawn for the displayed unit.
		if(BattleUI.state == BattleUIState.UnitInfo)
		{
			UnitBase displayUnit = BattleUI.Instance.unitInfoPanel.currentDisplayUnit;
			
			if(displayUnit)
			{
				displayUnit.HideAllRange();
			}
			
			BattleController.Instance.attackMarker.AllDisable();
			
			if(skillBase.skillType == TypeSKILLSKILL.SKILL_SKILL.ACTIVE)
			{
				StartCoroutine(BattleUI.Instance.unitInfoPanel.DisplayUnitAttackRange(displayUnit, skillBase.battleButtonSlot));
			}
		}
	}
	
	public void OnPointerUp(PointerEventData _eventData)
	{
		BattleUI.Instance.tooltipWindow.CloseTooltipWindow();
	}
}
