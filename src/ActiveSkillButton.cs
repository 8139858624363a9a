/*
 * Drives one battle skill button. SetSkillIconSprite binds a skill and its icon.
 * CheckEnableSkillIcon turns the skill's level, use count and remaining cooldown turns into a
 * blocking overlay and a cooldown fill with a turn count. A passing click makes the skill the
 * active unit's current skill and, after a short delay, shows its range or rechecks targets.
 * Holding the button past tooltipPressTime opens a skill tooltip, timed in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveSkillButton : AttackButton
{
	public enum TooltipType
	{
		SkillInfo,
	}
	
	public Image		skillIcon;
	public Image		skillCoolSprite;
	public Image		cantUseHud;
	private Text		skillCoolLabel;
	public GameObject	fxToggleOn;
	public TooltipType	tooltipType;

	
	public void TutorialButtonDown()
	{
		// -1 puts the hold timer in its idle state, so the tutorial press never opens the tooltip.
		tooltipPressTimer = -1f;
		hitButtonArea = true;
		BattleUI.Instance.UIClickCheck();
		
		OnClickActiveSkill();
	}
	
	protected override void Start()
	{
		// -1 is the idle value that Update's timer ignores.
		tooltipPressTimer = -1;
		if (skillCoolSprite != null)
		{
			skillCoolLabel = skillCoolSprite.GetComponentInChildren<Text>();
		}
		if (skillCoolLabel != null)
			skillCoolLabel.enabled = false;

		if (buttonType == ButtonType.Skill)
		{
			touchDownFunc = OnClickActiveSkill;
		}
		else if (buttonType == ButtonType.SemiAutoHUD)
		{
			touchUpFunc = SemiAuto;
		}
	}

	private void Update()
	{
		// Ticks only while the timer is inside the open range (-1, 10); after the tooltip it
		// climbs to 10 and stops.
		if (tooltipPressTimer > -1 && tooltipPressTimer < 10f)
		{
			float prevPressTimer = tooltipPressTimer;
			tooltipPressTimer += Time.deltaTime;
			// Fires on the frame the timer crosses tooltipPressTime. For example, with 0.5, a
			// timer of 0.48 plus a 0.03 s frame becomes 0.51 and shows the tooltip; the timer then
			// jumps to 5.
			if (prevPressTimer <= tooltipPressTime && tooltipPressTimer > tooltipPressTime)
			{
				tooltipPressTimer = 5f;
				if (tooltipType == TooltipType.SkillInfo)
				{
					BattleUI.Instance.tooltipWindow.ShowSkillInfoTooltip(this.transform.localPosition, ownerSkill);
				}
			}
		}
	}

	public void SetSkillIconSprite(SkillBase _skill)
	{
		// A null skill clears the binding and shows the button as unusable, with no icon and no
		// cooldown.
		if (_skill == null)
		{
			ownerSkill = null;
			if(cantUseHud)
				cantUseHud.gameObject.SetActive(true);
			skillCoolSprite.enabled = false;
			if(skillCoolLabel != null)
				skillCoolLabel.enabled = false;

			skillIcon.gameObject.SetActive(false);
            return;
        }

		// Without an icon, both images keep their previous sprite, yet ownerSkill still changes
		// below.
		if (_skill.SkillIcon != null)
		{
			skillIcon.gameObject.SetActive(true);
			Image coolSprite = skillCoolSprite;
			Sprite icon = _skill.SkillIcon;
			skillIcon.sprite = icon;
			coolSprite.sprite = icon;
		}

		ownerSkill = _skill;
	}

	public void CheckEnableSkillIcon(bool onCasting = false)
	{
		if (ownerSkill == null)
			return;

		// Level 0, exhausted uses or an ongoing cast each show the blocking overlay, and
		// OnClickActiveSkill treats that overlay as a refusal.
		if (ownerSkill.applySkillLevel == 0 || ownerSkill.byUseCount >= ownerSkill.byMaxUseCount || onCasting)
		{
			if (cantUseHud)
				cantUseHud.gameObject.SetActive(true);

			skillCoolSprite.enabled = false;

			if (skillCoolLabel != null)
				skillCoolLabel.enabled = false;
		}
		else
		{
			if (cantUseHud)
				cantUseHud.gameObject.SetActive(false);

			if (ownerSkill.remainSkillCoolTurn == 0)
			{
				skillCoolSprite.enabled = false;
				if (skillCoolLabel != null)
					skillCoolLabel.enabled = false;
			}
			else
			{
				skillCoolSprite.enabled = true;
				// Fraction of cooldown left; for example, 2 of 4 turns gives 0.5, and the clamp
				// caps larger ratios at 1.
				skillCoolSprite.fillAmount = Mathf.Clamp((float)ownerSkill.remainSkillCoolTurn / ownerSkill.maxSkillCoolTurn, 0, 1);
				if (skillCoolLabel != null)
				{
					skillCoolLabel.enabled = true;
					skillCoolLabel.text = ownerSkill.remainSkillCoolTurn.ToString();
				}
			}
		}
	}

	public void OnClickActiveSkill()
	{
		if (ownerSkill == null)
			return;

		if (ownerSkill.applySkillLevel == 0 || ownerSkill.skillType == TypeSKILLSKILL.SKILL_SKILL.PASSIVE)
			return;

		// The overlay's active state, set by CheckEnableSkillIcon, doubles as the usable flag.
		if (cantUseHud && cantUseHud.gameObject.activeSelf)
			return;

		UnitBase currentHero = BattleController.CurrentActiveUnit;
		if (currentHero.IsAction == false)
		{
			if (ownerSkill.remainSkillCoolTurn == 0 && ownerSkill.byMaxUseCount > ownerSkill.byUseCount)
			{
				// Picking the already selected skill again returns early, so the range coroutine
				// is not restarted.
				if (ownerSkill == currentHero.Attack.CurrentSkill)
					return;

				currentHero.Attack.CurrentSkill = ownerSkill;
				StartCoroutine(ShowAddSkillRangeCoroutine());
			}
		}
	}
	
	private System.Collections.IEnumerator ShowAddSkillRangeCoroutine()
	{
		onClick = true;
		UnitBase currentHero = BattleController.CurrentActiveUnit;

		// Old ranges and markers are cleared before the 0.2 s wait, so the previous selection
		// vanishes at once.
		currentHero.HideAllRange();
		BattleController.Instance.attackMarker.AllDisable();

		yield return new WaitForSeconds(0.2f);
		BattleUI.Instance.attackButtons.OnEnableButtonFX(transform.position, ownerSkill);

		BattleController.battleButtonSlot = ownerSkill.battleButtonSlot;
		BattleController.ClearSkillTargetLists();

		// A hero already past command step 0 rechecks targets for the new skill; otherwise the
		// skill's added range is shown.
		if (currentHero.commandStep > 0)
			currentHero.Attack.DllCheckTarget();
		else
			currentHero.Attack.DllShowAddSkillRange();

		onClick = false;
	}

	public void CheckRenderButtonFX(bool _show)
	{
		if (fxToggleOn)
		{
			if (_show)
				fxToggleOn.SetActive(true);
			else
				fxToggleOn.SetActive(false);
		}
	}
}
