/*
 * Shows, hides and locks the group of battle action buttons. ChangeActiveSkillIcon refreshes the
 * icons for the given unit, slides the group in with its TweenPosition and unlocks every button.
 * HideAttackButtons slides the group back and locks the buttons. showAttackButtonGroup stops the
 * hide from running twice.
 */
using UnityEngine;

public class AttackButtonsManager : MonoBehaviour
{
	public TweenPosition tp { get; set;}
	public bool	showAttackButtonGroup	{get; set;}

	public ActiveSkillButton	normalAttackButton;
	
	public ActiveSkillButton[]	skillButtons = new ActiveSkillButton[2];
	
	public AttackButton			waitButton;
	public AttackButton			cancelActionButton;
	
	public ActiveSkillButton	semiautoHudButton;

	void Awake()
	{
		// Cached and disabled so the tween does not play until the group is shown.
		this.tp = this.transform.GetComponent<TweenPosition>();
		this.tp.enabled = false;
	}

	public void ChangeActiveSkillIcon(UnitBase unit)
	{		
		if( normalAttackButton.gameObject.activeSelf )
		{
			normalAttackButton.SetSkillIconSprite(unit.GetSkill(Hero_Skill.FLAG.MAX));
			normalAttackButton.CheckEnableSkillIcon(false);
		}

		// flag carries over between iterations, so index 0 uses ACTIVE01 and index 1 uses
		// ACTIVE02. Inactive buttons are skipped.
		Hero_Skill.FLAG flag = Hero_Skill.FLAG.ACTIVE01;
		for(int i=0; i<skillButtons.Length; i++)
		{
			if( skillButtons[i].gameObject.activeSelf )
			{
				if(i == 1)
					flag = Hero_Skill.FLAG.ACTIVE02;
				else if(i == 2)
					flag = Hero_Skill.FLAG.PASSIVE01;
				else if(i == 3)
					flag = Hero_Skill.FLAG.PASSIVE02;

				skillButtons[i].SetSkillIconSprite(unit.GetSkill(flag));
				skillButtons[i].CheckEnableSkillIcon(false);
			}
		}

		// Enabled here because Awake leaves the tween off.
		this.tp.enabled = true;
		this.tp.PlayForward();

		showAttackButtonGroup = true;
		OnEnableButtonFX(normalAttackButton.transform.position, normalAttackButton.ownerSkill);

		if(semiautoHudButton)
		{
			semiautoHudButton.transform.position = this.normalAttackButton.transform.position;
		}

		this.cancelActionButton.gameObject.SetActive(false);

		DontTouchAllButtons(false);
	}

	public void HideAttackButtons()
	{
		// 공격버튼이 보이고 있던게 아니면 리턴한다
		if(!showAttackButtonGroup) return;

		this.tp.PlayReverse();
		showAttackButtonGroup = false;

		DontTouchAllButtons(true);
	}

	/// <summary>
	/// True locks every button through onClick, false unlocks them. semiautoHudButton is skipped when
	/// unassigned.
	/// </summary>
	public void DontTouchAllButtons(bool _disable)
	{
		normalAttackButton.SetOnClick(_disable);
		for(int i=0; i<skillButtons.Length; i++)
		{
			skillButtons[i].SetOnClick(_disable);
		}
		cancelActionButton.SetOnClick(_disable);
		waitButton.SetOnClick(_disable);
		if(semiautoHudButton)
			semiautoHudButton.SetOnClick(_disable);
	}

	public void	OnEnableButtonFX( Vector3 _buttonPos, SkillBase _skill = null )
	{
		// Passive skills leave semiautoHudButton where it is. A null skill, as AttackButton
		// passes, still moves it and clears its ownerSkill.
		if(_skill != null && _skill.skillType == TypeSKILLSKILL.SKILL_SKILL.PASSIVE) return;

		if(semiautoHudButton)
		{
			semiautoHudButton.ownerSkill = _skill;
			semiautoHudButton.transform.position = _buttonPos;
		}
	}
}
