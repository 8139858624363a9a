/*
 * Turns presses on battle HUD buttons into commands for the current active unit. Start binds one
 * handler per buttonType to press or release, and each pointer event runs that handler only when
 * IsTouch passes. Both coroutines set onClick to lock the button during a 0.2 second delay before
 * ranges are shown or the turn ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

public class AttackButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public enum ButtonType
	{
		Attack,
		Skill,
		TurnCancel,
		ActionCancel,
		SemiAutoHUD,
	}

	protected delegate void OnTouchDownFunction();
	protected delegate void OnTouchUpFunction();

	protected bool		onClick = false;
	public 	  void		SetOnClick(bool _enable){ onClick = _enable;}
	public	  bool		IsOnClick(){ return onClick;}

	protected bool		hitButtonArea = false;
	public	  ButtonType	buttonType;
	public	  SkillBase	ownerSkill	{get; set;}

	protected OnTouchDownFunction	touchDownFunc;
	protected OnTouchUpFunction	touchUpFunc;

	protected float tooltipPressTime = 1.0f;
	/// <summary>
	/// -1 means no press is being timed. OnPointerDown starts it at 0, and OnPointerUp compares it
	/// with tooltipPressTime.
	/// </summary>
	protected float tooltipPressTimer = -1.0f;
	
	private IEnumerator ShowAddAttackRangeCoroutine()
	{
		// Locks this button so taps during the delay are ignored. It is unlocked again after the
		// range or target step has run.
		onClick = true;		
		UnitBase currentHero = BattleController.CurrentActiveUnit;

		currentHero.HideAllRange();
		BattleController.Instance.attackMarker.AllDisable();
		yield return new WaitForSeconds(0.2f);

		BattleUI.Instance.attackButtons.OnEnableButtonFX(this.transform.position);
		BattleController.battleButtonSlot = currentHero.Attack.CurrentSkill.battleButtonSlot;
		BattleController.ClearSkillTargetLists();

		// Once at least one command step is taken, the target is checked instead of the skill
		// range being shown again.
		if(1 <= currentHero.commandStep)
		{
			currentHero.Attack.DllCheckTarget();
		}
		else
		{
			currentHero.Attack.DllShowAddSkillRange();
		}
		onClick = false;
	}

	public virtual void OnPointerDown(PointerEventData _eventData)
	{
		tooltipPressTimer = 0.0f;
		hitButtonArea = true;
		if(touchDownFunc != null)
		{
			if(IsTouch())
			{
				touchDownFunc();
			}
		}
	}
	
	public virtual void OnPointerUp(PointerEventData _eventData)
	{
		// A press held past tooltipPressTime only closes the tooltip, and touchUpFunc does not
		// run.
		if(tooltipPressTimer > tooltipPressTime)
		{
			BattleUI.Instance.tooltipWindow.CloseTooltipWindow();
			tooltipPressTimer = -1.0f;
			return;
		}

		tooltipPressTimer = -1.0f;

		if(touchUpFunc != null)
		{
			if(IsTouch())
			{
				touchUpFunc();
			}
		}
	}

	public virtual void OnPointerExit(PointerEventData _eventData)
	{
		hitButtonArea = false;
	}

	protected override void Start()
	{
		tooltipPressTimer = -1.0f;
		// Attack fires on press and the two cancel types fire on release. Skill and SemiAutoHUD
		// get no handler here, so their pointer events run nothing.
		if ( buttonType == ButtonType.Attack )
		{
			touchDownFunc = new OnTouchDownFunction( OnClickAttackButton );
		}
		else
		if ( buttonType == ButtonType.TurnCancel )
		{
			touchUpFunc	= new OnTouchUpFunction( OnClickTurnCancelButton );
		}
		else
		if ( buttonType == ButtonType.ActionCancel )
		{
			touchUpFunc	= new OnTouchUpFunction( OnClickActionCancelButton );
		}
	}

	public bool IsTouch()
	{
		BattleUI.Instance.UIClickCheck();
		// Refuses the touch if the pointer has left the button since the press, in auto mode,
		// while a packet is pending, or while onClick locks the button.
		if ( false == hitButtonArea )
		{
			return false;
		}
		if ( BattleController.autoMode || BattleController.checkSendPacket || IsOnClick() )		// Auto 모드동안은 입력 불가
		{
			return false;
		}
		return true;
	}
	
	public void OnClickAttackButton()
	{
		if(BattleController.Phase != BattlePhase.Battle) return;

		UnitBase currentHero = BattleController.CurrentActiveUnit;
		if(currentHero == null) return;

		if(!currentHero.IsAction)
		{
			// A current skill of type MAX blocks the attack. Otherwise the skill is switched to
			// attack01 before its range is shown.
			if(currentHero.Attack.CurrentSkill.type == Hero_Skill.FLAG.MAX){
				return;
			}
			
			currentHero.Attack.CurrentSkill = currentHero.GetSkill("attack01");

			StartCoroutine(ShowAddAttackRangeCoroutine());
		}
	}

	public void OnClickTurnCancelButton()
	{
		if(BattleController.Phase != BattlePhase.Battle) return;

		UnitBase currentHero = BattleController.CurrentActiveUnit;
		if(!currentHero.IsAction)
		{
			currentHero.Attack.CurrentSkill = null;
			StartCoroutine( TurnCancelCoroutine() );
		}
	}

	
	private IEnumerator TurnCancelCoroutine()
	{
		// The lock is not released here, so the button stays locked until SetOnClick(false) is
		// called.
		onClick = true;
		yield return new WaitForSeconds(0.2f);

		if (BattleController.Instance)
		{
			BattleController.Instance.TouchEndTurn();
		}
	}

	public void OnClickActionCancelButton()
	{
		if(BattleController.Phase != BattlePhase.Battle) return;

		UnitBase currentHero = BattleController.CurrentActiveUnit;
		if (currentHero && BattleController.Instance.CanUnitInput() && 1 <= currentHero.commandStep)
		{
			BattleController.Instance.CancelTouchAction();
		}
	}

	public void SemiAuto()
	{
		if(BattleController.Phase != BattlePhase.Battle) return;

		UnitBase currentHero = BattleController.CurrentActiveUnit;
		if(currentHero == null) return;
		if(currentHero.IsAction) return;

		// Before any command step, the core picks a target for the current skill, and a negative
		// index ends the turn. After a step, the tile stored in skillTargetTile is confirmed
		// instead.
		if ( 1 > currentHero.commandStep)
		{
			BattleController.skillTargetTile = null;

			int index = DllBattleCore.Core.SearchTarget(currentHero.battleId, (int)currentHero.Attack.CurrentSkill.uSkillID);
			if ( index >= 0)
			{
				UnitBase target = BattleController.GetBattleUnitFromBattleID(index);
				if(target)
				{
					BattleController.Instance.BattleTouchStep1(target.currentTile);
				}
			}
			else
			{
				BattleController.Instance.TouchEndTurn();
			}
		}
		else
		{
			if(BattleController.skillTargetTile)
			{
				BattleController.Instance.BattleTouchStep2(BattleController.skillTargetTile);
			}
		}
	}
}
