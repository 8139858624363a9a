/*
 * Tracks one battle unit's HP and shield, applies the damage, heal, stat and status-effect results
 * it receives, and drives the fonts, gauges and visual effects that show them. Incoming results
 * are first queued in public lists, and later calls drain them. ShowHitValue and
 * NetworkCalculateHP handle hits. ShowDotValue and PlayDotEvent handle per-turn damage over time,
 * buff and CC changes. SetApplySkillInfo swaps in a new effect set. Every HP change goes through
 * SetDamage and the clamping HP setter. The owning unit's totalStatus[1] serves as max HP, so Init
 * must run before any other call.
 */
using UnityEngine;
using System.Collections;
using System;
using BattleCoreDll;
using System.Collections.Generic;
using TypeSKILLUNITCONDITION;
using EN_SERVER_COMMON;

public class UnitHealth : MonoBehaviour 
{
    /// <summary>
    /// Owning unit; supplies totalStatus, the overhead gauge, movement, skills and the death and
    /// animation calls. It is set only by Init.
    /// </summary>
    UnitBase me;

	/// <summary>
	/// Current HP, kept in the range 0 to MaxHP by the HP setter, except when SetHP writes it
	/// directly.
	/// </summary>
	private int characterHP;
	/// <summary>
	/// Shield absorbs damage before HP in SetDamage. It is only consulted while shieldMaxHP is
	/// above zero.
	/// </summary>
	private uint shieldHP;
	private uint shieldMaxHP;
	private int addPhysicalHP;	// 물리쉴드 용량
	private int addMagicalHP;	// 마법쉴드 용량
	private int addFullHP;		// 양쪽모두 커버되는 쉴드 용량
	
    /// <summary>
    /// -1 means no pending value. ExactlyHP applies a value of 0 or more and then resets it to -1.
    /// </summary>
    public int dmgAfterHP { get; set; }		// damage 순서에 의해서 보여주는 hp 
	
	/// <summary>
	/// Received hit results. Entries with wEndTile above 0 are knockback moves rather than damage.
	/// ShowHitValue clears the list after a single-hit attack, and ShowDotValue removes the entries
	/// it handles.
	/// </summary>
	public List<NetworkBattleDamage> takeDmgLists = new List<NetworkBattleDamage>();
	public List<NetworkParameterUpdate> takeParameterUpdateLists = new List<NetworkParameterUpdate>();
	public List<NetworkBattleBuff> applyBuffLists = new List<NetworkBattleBuff>();
	public List<NetworkBattleCC> applyCCLists = new List<NetworkBattleCC>();
	/// <summary>
	/// IDs queued here are removed one at a time by PlayDotEvent, in the order they were queued.
	/// </summary>
	public Queue<ushort> removeBuffLists = new Queue<ushort>();
	public Queue<ushort> removeCClists = new Queue<ushort>();
	/// <summary>
	/// Running effect instances, keyed by effect name, so the same name is never started twice and
	/// can be stopped as a group.
	/// </summary>
	public Dictionary<string, List<Transform>> applyFXEffect = new Dictionary<string, List<Transform>>();
	/// <summary>
	/// Shader swaps, keyed by the same effect name as applyFXEffect, so stopping that effect also
	/// restores the unit's shader.
	/// </summary>
	public Dictionary<string, GameObject> applyShaderEffect = new Dictionary<string, GameObject>();
	/// <summary>
	/// Replacement models, keyed by effect name, so stopping that effect restores the unit's model.
	/// </summary>
	public Dictionary<string, GameObject> applyChangeGameModel = new Dictionary<string, GameObject>();
	
	public List<NetworkDamage> netDamage = new List<NetworkDamage>(3);		// 타격으로 얻어지는 피해량
	public List<string> storeFXEffectName = new List<string>();				// 이펙트를 잠시 보관할 이름
	public List<string> directPlayFXEffectName = new List<string>();		// 피격시 보여주어야 할 cc 이펙트 (이번 피격으로 인해 발생되는게 아니라 이전 타격턴에 발생된 버프에 대한 이펙트)
	
	/// <summary>
	/// SetApplySkillInfo copies storeApplySkillList into this list. CompareApplySkill and
	/// CheckOverlapFxID read it as the last applied set.
	/// </summary>
	public List<NetApplyFxInfo> currentApplySkillList = new List<NetApplyFxInfo>();	// 현재 버프리스트
	public List<NetApplyFxInfo> storeApplySkillList = new List<NetApplyFxInfo>();	// 변경될 버프리스트
	
	#region frame_setup 
	/// <summary>
	/// Removal is deferred: the ID only waits in the queue until PlayDotEvent calls RemoveBuff for
	/// it.
	/// </summary>
	public void AddRemoveWaitBuffLists(ushort _fxID)
	{
		removeBuffLists.Enqueue(_fxID);
	}
	
	public void AddRemoveWaitCCLists(ushort _fxID)
	{
		removeCClists.Enqueue(_fxID);
	}
	
	/// <summary>
	/// Writes the value both as max HP (totalStatus[1]) and as current HP, skipping the clamp, so
	/// the unit starts at full health.
	/// </summary>
	public void SetHP(uint _hp)
	{
		me.totalStatus[1] = characterHP = (int)_hp;
	}
	
	/// <summary>
	/// The setter clamps, so damage can't push HP below 0 and heals can't push it above MaxHP. For
	/// example, with MaxHP 500, setting 620 stores 500 and setting -30 stores 0.
	/// </summary>
	public int HP
    {
		get
		{
			return characterHP;
		}
		set
		{
			characterHP = Mathf.Clamp(value, 0, MaxHP);
		}
	}
	
	/// <summary>
	/// Reads totalStatus[1] when an owner exists, otherwise falls back to the current HP.
	/// </summary>
	public int MaxHP
	{
		get
		{
            if(me)
                return me.totalStatus[1];
			return characterHP;
		}
	}
	
	public uint Shield
	{
		get
		{
			return shieldHP;
		}
	}
	
	public uint MaxShield
	{
		get
		{
			return shieldMaxHP;
		}
	}
	
	public void SetShield(uint _shieldValue, uint _maxShieledValue)
    {
		shieldHP = _shieldValue;
		shieldMaxHP = _maxShieledValue;
	}
	
	/// <summary>
	/// A negative value is a heal. A heal skips the shield entirely and raises HP through the
	/// clamping setter, so -40 at HP 480 of 500 gives 500.
	/// </summary>
	public void SetDamage(int _dmg)
	{
        bool isHeal = false;

		if (_dmg < 0)
			isHeal = true;
		
		if (isHeal == false && shieldMaxHP > 0)
		{
			uint shield_damage_remind_value = 0;
			shield_damage_remind_value = shieldHP;

			// The cast to long compares the unsigned shield with the signed damage without
			// wrapping. Only damage strictly below the shield is absorbed in full.
			if((long)shieldHP > _dmg )
			{
				shieldHP -= (uint)_dmg;
				return;
			}
			else
			{
				// Overflow case: with shield 30 and damage 50, the shield drops to 0 and the
				// remaining 20 comes off HP. Damage equal to the shield also lands here and leaves
				// 0 for HP.
				shieldHP = 0;
				_dmg -= (int)shield_damage_remind_value;
			}
		}
	    	
        HP -= _dmg;
	}
	
	/// <summary>
	/// me must be assigned before ResetHP, because MaxHP reads the owner's totalStatus[1].
	/// </summary>
	public void Init(UnitBase _me)
    {
		dmgAfterHP = -1;
		me = _me;		
		ResetHP();
	}
	
	/// <summary>
	/// Restores full HP and removes any shield, including its maximum, so SetDamage stops routing
	/// damage through the shield.
	/// </summary>
	public void ResetHP()
    {
		HP = MaxHP;
		shieldHP = 0;
		shieldMaxHP = 0;
	}
	// ! frame_setup
	#endregion
	
	
	// fx
	public void ClearBuff()
	{
		applyBuffLists.Clear();
	}
	
	public void AddBuff(NetworkBattleBuff _buff)
	{
		applyBuffLists.Add(_buff);
	}
	
	/// <summary>
	/// With stacked copies of one ID, only the copy with the fewest remaining turns is removed; on
	/// a tie, the first one in the list goes. The effect is stopped only when that copy was the
	/// sole match, so another stack keeps its visuals.
	/// </summary>
	public void RemoveBuff(ushort _fxId)
	{
		int index = -1;
		byte remainTurn = 0xff;
		int count = 0;
		
		for(int i = 0; i < applyBuffLists.Count; ++ i)
		{
			if(applyBuffLists[i].wFxIndex == _fxId)
			{
				++ count;
				
				if(applyBuffLists[i].byContinueTurn < remainTurn)
				{
					index = i;
					remainTurn = applyBuffLists[i].byContinueTurn;
				}
			}
		}
		
		// 모두 지우는게 아니라 2중걸려있는 경우 하나를 지우는 경우
		// 따라서 이펙트 중지 시키면 안됨
		if(count == 1)
		{
			StopFXEffect(applyBuffLists[index].fxName);
		}
		
		// index stays -1 when no entry matches, so an unknown ID removes nothing.
		if(index > -1)
		{
			applyBuffLists.RemoveAt(index);
		}
	}

	public void ClearCC()
	{
		applyCCLists.Clear();
	}
	
	public void AddCC(NetworkBattleCC _cc)
	{
		applyCCLists.Add(_cc);
	}
	
	/// <summary>
	/// Replaces the first entry with the same wFxIndex in place; otherwise it appends, so updating
	/// never creates a second copy of an existing ID.
	/// </summary>
	public void UpdateCC(NetworkBattleCC _cc)
	{
		for(int i = 0; i < applyCCLists.Count; ++ i)
		{
			if(applyCCLists[i].wFxIndex == _cc.wFxIndex)
			{
				applyCCLists[i] = _cc;
				return;
			}
		}
		
		AddCC(_cc);
	}
	
	/// <summary>
	/// Same selection rule as RemoveBuff, applied to the CC list.
	/// </summary>
	public void RemoveCC(ushort _fxId)
	{
		int index = -1;
		byte remainTurn = 0xff;
		int count = 0;
		
		for(int i = 0; i < applyCCLists.Count; ++ i)
		{
			if(applyCCLists[i].wFxIndex == _fxId)
			{
				++ count;
				
				if(applyCCLists[i].byContinueTurn < remainTurn)
				{
					index = i;
					remainTurn = applyCCLists[i].byContinueTurn;
				}
			}
		}

		// 모두 지우는게 아니라 2중걸려있는 경우 하나를 지우는 경우
		// 따라서 이펙트 중지 시키면 안됨
		if(count == 1)
		{
			StopFXEffect(applyCCLists[index].fxName);
		}
		
		if(index > -1)
		{
			applyCCLists.RemoveAt(index);
		}
	}
	
	/// <summary>
	/// Picks the lookup table by the effect attribute: player or monster, buff or CC. Any other
	/// attribute leaves the result as string.Empty.
	/// </summary>
	string GetFxName(ushort wFxIndex, byte byFxAttr)
	{
		string str = string.Empty;

		__FX_ATTR__ fxAttr = (__FX_ATTR__) byFxAttr;
		
		if( fxAttr == __FX_ATTR__.FX_ATTR_BUFF)
		{
			str = ClientTableDataBaseDefine.Skill_Buff.GetStringColumn(wFxIndex, FieldBuff.FIELD.SKILL_BUFF_CONTINUEFX, false);
		}
		else if( fxAttr == __FX_ATTR__.FX_ATTR_MONSTER_BUFF)
		{
			str = ClientTableDataBaseDefine.Skill_Buff_Monster.GetStringColumn(wFxIndex, FieldBuffMonster.FIELD.SKILL_BUFF_CONTINUEFX, false);
		}
		else if( fxAttr == __FX_ATTR__.FX_ATTR_CC)
		{
			str = ClientTableDataBaseDefine.Skill_CC.GetStringColumn(wFxIndex, FieldCC.FIELD.SKILL_CC_CONTINUEFX, false);
		}
		else if( fxAttr == __FX_ATTR__.FX_ATTR_MONSTER_CC)
		{
			str = ClientTableDataBaseDefine.Skill_CC_Monster.GetStringColumn(wFxIndex, FieldCCMonster.FIELD.SKILL_CC_CONTINUEFX, false);
		}
		
		return str;
	}
	
	/// <summary>
	/// Looks up the turn-start sound name, using the same attribute-to-table mapping as GetFxName.
	/// </summary>
	string GetTurnEffectSountName(ushort wFxIndex, byte byFxAttr)
	{
		string str = string.Empty;

		__FX_ATTR__ fxAttr = (__FX_ATTR__) byFxAttr;
		
		if( fxAttr == __FX_ATTR__.FX_ATTR_BUFF)
		{
			str = ClientTableDataBaseDefine.Skill_Buff.GetStringColumn(wFxIndex, FieldBuff.FIELD.SKILL_BUFF_TRunBeginSound1, false);
		}
		else if( fxAttr == __FX_ATTR__.FX_ATTR_MONSTER_BUFF)
		{
			str = ClientTableDataBaseDefine.Skill_Buff_Monster.GetStringColumn(wFxIndex, FieldBuffMonster.FIELD.SKILL_BUFF_TRunBeginSound1, false);
		}
		else if( fxAttr == __FX_ATTR__.FX_ATTR_CC)
		{
			str = ClientTableDataBaseDefine.Skill_CC.GetStringColumn(wFxIndex, FieldCC.FIELD.SKILL_CC_TRunBeginSound1, false);
		}
		else if( fxAttr == __FX_ATTR__.FX_ATTR_MONSTER_CC)
		{
			str = ClientTableDataBaseDefine.Skill_CC_Monster.GetStringColumn(wFxIndex, FieldCCMonster.FIELD.SKILL_CC_TRunBeginSound1, false);
		}
		
		return str;
	}

	/// <summary>
	/// Only CC attributes read the body condition from the tables; buffs and unknown attributes
	/// report SKILL_UNIT_CONDITION_ALL. RestoreCCAnimation treats that value as having no CC
	/// animation.
	/// </summary>
	TypeSKILLUNITCONDITION.SKILL_UNIT_CONDITION GetUnitConditionType(ushort _wFxIndex, byte _byFxAttr)
	{
		int conditionType = (int)SKILL_UNIT_CONDITION.SKILL_UNIT_CONDITION_ALL;

		__FX_ATTR__ fxAttr = (__FX_ATTR__)_byFxAttr;
		
		if(fxAttr == __FX_ATTR__.FX_ATTR_CC)
		{
			conditionType = ClientTableDataBaseDefine.Skill_CC.GetIntColumn(_wFxIndex, FieldCC.FIELD.SKILL_CC_BODY);
		}
		else if(fxAttr == __FX_ATTR__.FX_ATTR_MONSTER_CC)
		{
			conditionType = ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(_wFxIndex, FieldCCMonster.FIELD.SKILL_CC_BODY);
		}

		return (TypeSKILLUNITCONDITION.SKILL_UNIT_CONDITION)conditionType;
	}

	/// <summary>
	/// Enabling restores the saved levels of both active skills. Disabling sets their applied level
	/// to 0. Skills the unit lacks are skipped.
	/// </summary>
	public void EnableUsePossibleSkill(bool _enable)
	{
		SkillBase skill = null;
		
		if (_enable)
        {
			skill = me.GetSkill(Hero_Skill.FLAG.ACTIVE01);
			if (skill)
            {
				skill.RestoreSkillLevel();
            }
			
			skill = me.GetSkill(Hero_Skill.FLAG.ACTIVE02);
			if (skill)
            {
				skill.RestoreSkillLevel();
            }
		}
		else 
        {
			skill = me.GetSkill(Hero_Skill.FLAG.ACTIVE01);
			if (skill)
            {
				skill.applySkillLevel = 0;
            }
			
			skill = me.GetSkill(Hero_Skill.FLAG.ACTIVE02);
			if (skill)
            {
				skill.applySkillLevel = 0;
            }
		}
	}

	/// <summary>
	/// Applies HP that was held back until the matching point in the damage sequence. A dead unit
	/// only drops the pending value.
	/// </summary>
	public void ExactlyHP(Vector3 _attackerPos)
	{
		// 이드 상태에서 공격받으면 DmgAfterHP -1 리셋
		if (me.State == UnitBase.UnitState.Dead)
		{
			dmgAfterHP = -1;
			return;
		}

		// Negative means nothing is pending, so the gauge is not refreshed and no death check
		// runs.
		if (dmgAfterHP < 0)
			return;
		
		HP = dmgAfterHP;
		dmgAfterHP = -1;
		
		OnUpdateHPGauge();
		
		if (HP <= 0)
			me.OnDead(_attackerPos);
	}
	
	/// <summary>
	/// Hands the shield values to the overhead gauge and asks the battle controller to recompute
	/// the team's HP total, if a controller exists.
	/// </summary>
	public void OnUpdateHPGauge()
	{
		if (me.overheadGauge != null)
		{
			me.overheadGauge.OnUpdateGauge(shieldHP, shieldMaxHP);
		}

		if (BattleController.Instance)
			BattleController.Instance.OnUpdateTotalTeamHP(me);
	}
	
	/// <summary>
	/// Only stun and freeze map to a CC state. Other conditions leave the current state as it is.
	/// </summary>
	public void ApplyCCAnimation(TypeSKILLUNITCONDITION.SKILL_UNIT_CONDITION _conditionType)
	{
		if (_conditionType == SKILL_UNIT_CONDITION.SKILL_UNIT_CONDITION_STUN)
			me.crowControlState = UnitBase.UnitState.Stun;
		else if (_conditionType == SKILL_UNIT_CONDITION.SKILL_UNIT_CONDITION_FREEZE)
			me.crowControlState = UnitBase.UnitState.Freeze;
	}
	
	/// <summary>
	/// Clears the stun or freeze state unless another CC with an animated body condition is still
	/// applied. A unit that is not stunned or frozen always ends up reset to None and sent to idle.
	/// </summary>
	public void RestoreCCAnimation()
	{
		bool hasCCAnimation = false;
		
		int tempCCId = 0;
		
		int ccCount = applyCCLists.Count;
		
		// 스턴 또는 프리즈 상태일때 캐릭터 나머지 CC 검색
		if (me.crowControlState == UnitBase.UnitState.Freeze || me.crowControlState == UnitBase.UnitState.Stun)
		{
			// tempCCId only remembers the previous entry, so only back-to-back entries with the
			// same ID are skipped. An entry with ID 0 at the start is skipped too, because
			// tempCCId starts at 0.
			for (int i = 0; i < ccCount; ++ i)
			{
				if (tempCCId != applyCCLists[i].wFxIndex)
					tempCCId = applyCCLists[i].wFxIndex;
				else
					continue;
				
				if (GetUnitConditionType(applyCCLists[i].wFxIndex, applyCCLists[i].byFxAttr) > SKILL_UNIT_CONDITION.SKILL_UNIT_CONDITION_ALL)
				{
					hasCCAnimation = true;
					break;
				}
				
			}
		}
		
		if (hasCCAnimation == false)
		{
            me.crowControlState = UnitBase.UnitState.None;
            
            // The idle change is skipped while the respawn animation plays, so that animation is
            // not cut off.
            if(me.CurrentAnimationName != "respawn")
    			me.DoIdle(0.1f, "battlestand");
		}
	}

	/// <summary>
	/// Re-applies only the shader of the entry enumerated last. It returns false when no shader
	/// effect is active.
	/// </summary>
	public bool CheckShaderEffect()
	{
		int remainCount = applyShaderEffect.Count;
		
		foreach (KeyValuePair<string, GameObject> pair in applyShaderEffect)
		{
			if (remainCount == 1)
			{
				ISingletonWithPrefab<ShaderManager>.Instance.AddState(pair.Value, me);
				return true;
			}
			
			--remainCount;
		}
		
		return false;
	}
	// ! fx
	
	
	#region SKILL_2_NTH
	// 버프/CC 턴 업데이트 : 2차 결과
	// _postProcessing (턴 종료시 결과 처리 과정) : 피격당한 타겟이 있고, 버프/CC 걸렸을 때와 따로 처리해야 하는 버프/CC 처리
	public void UpdateBuffCCTurnCount(bool _postProcessing = false)
	{
		// Only timed entries (1 to 98 turns) count down. Each one is decremented in just one of
		// the two passes: the pass whose _postProcessing matches the table's post-process flag.
		// For example, a buff with the flag set and 3 turns stays at 3 in the normal pass and
		// drops to 2 in the post-processing pass.
		int cnt = applyBuffLists.Count;
		
		for (int i = 0; i < cnt; ++i)
		{
			if (applyBuffLists[i].byContinueTurn > 0 && applyBuffLists[i].byContinueTurn < 99) // 지속버프
			{
				// In the post-processing pass, an entry marked isAttacker loses one turn of
				// protection: the flag is cleared and the count stays the same.
				if (_postProcessing && applyBuffLists[i].isAttacker)
				{
					// 타격이 없는 경우는 카운트 감소안됨
					applyBuffLists[i].isAttacker = false;
					continue;
				}
				
				bool isPostProcessing = false;
					
				if (applyBuffLists[i].wFxIndex > 0)
				{
					__FX_ATTR__ fxAttr = (__FX_ATTR__) applyBuffLists[i].byFxAttr;
					
					if (fxAttr == __FX_ATTR__.FX_ATTR_BUFF)
						isPostProcessing = (ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(applyBuffLists[i].wFxIndex, FieldBuff.FIELD.SKILL_BUFF_BPOSTPROCESS) > 0) ? true : false;
					else if (fxAttr == __FX_ATTR__.FX_ATTR_MONSTER_BUFF)
						isPostProcessing = (ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(applyBuffLists[i].wFxIndex, FieldBuffMonster.FIELD.SKILL_BUFF_BPOSTPROCESS) > 0) ? true : false;
				}
				
				if (isPostProcessing == _postProcessing)
					applyBuffLists[i].byContinueTurn -= 1;
			}
		}
		
		// The CC list follows the same rules, reading the post-process flag from the CC tables.
		cnt = applyCCLists.Count;

		for (int i = 0; i < cnt; ++i)
		{
			if (applyCCLists[i].byContinueTurn > 0 && applyCCLists[i].byContinueTurn < 99) // 지속CC
			{
				if (_postProcessing && applyCCLists[i].isAttacker)
				{
					// 타격이 없는 경우는 카운트 감소안됨
					applyCCLists[i].isAttacker = false;
					continue;
				}
				
 				bool isPostProcessing = false;
				
				if (applyCCLists[i].wFxIndex > 0)
				{
					__FX_ATTR__ fxAttr = (__FX_ATTR__) applyCCLists[i].byFxAttr;
					
					if (fxAttr == __FX_ATTR__.FX_ATTR_CC)
						isPostProcessing = (ClientTableDataBaseDefine.Skill_CC.GetIntColumn(applyCCLists[i].wFxIndex, FieldCC.FIELD.SKILL_CC_BPOSTPROCESS) > 0) ? true : false;
					else if (fxAttr == __FX_ATTR__.FX_ATTR_MONSTER_CC)
						isPostProcessing = (ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(applyCCLists[i].wFxIndex, FieldCCMonster.FIELD.SKILL_CC_BPOSTPROCESS) > 0) ? true : false;
				}
				
				if (isPostProcessing == _postProcessing)
					applyCCLists[i].byContinueTurn -= 1;
			}
		}
	}

	// 다음 두턴 이후에도 남아있는 dot 및 cc 이펙트 처리.
	//	2턴을 할 수 없는 대상은 자리만 차지하고 있다가 이곳에서 이펙트가 재생됨
	public float PlayDotEvent()
	{
		// The count is read before dequeuing, so only the IDs queued so far are removed in this
		// call.
		int cnt = removeBuffLists.Count;

		for (int i = 0; i < cnt; ++i)
		{
			RemoveBuff(removeBuffLists.Dequeue());
		}

		cnt = removeCClists.Count;

		for (int i = 0; i < cnt; ++i)
		{
			RemoveCC(removeCClists.Dequeue());
		}

		// Runs after the removals so the CC state is rechecked against the shortened CC list. The
		// icons are refreshed next for the same reason.
		RestoreCCAnimation();

		if(me.overheadGauge)
		{
			me.overheadGauge.fxIconGroup.SetFxIcon(ref applyBuffLists, ref applyCCLists);
			me.overheadGauge.UpdateFXIconCount();
		}
		
		// Applies the parameter updates that are not tied to a hit and keeps them in the list,
		// then returns how long any DoT effect plays.
		ProcessParameterUpdate(false);
		return ShowDotValue();
	}

	/// <summary>
	/// Splits the entry's damage by the hit count. In continuous mode, each call applies one slice
	/// and subtracts it from nDamage, and the slice is recomputed from what remains: 100 over 3
	/// hits applies 33 and leaves 67. Outside continuous mode, the whole amount is applied at once.
	/// </summary>
	void ProcessDamage(int _listIdx, int _hitCount = 1)
	{
		NetworkBattleDamage dmg = takeDmgLists[_listIdx];
		__DAMAGE_RESUTL_TYPE__ resultType = (__DAMAGE_RESUTL_TYPE__) dmg.byDamageResultType;
		bool crital = (dmg.byCriticalIs > 0) ? true : false;
		
		dmg.oneShotHitValue = dmg.nDamage / _hitCount;
		
		if (me.continuousDamage != UnitBase.ContinuousDamage.None)
		{
			if (dmg.nDamage > 0)
			{
				dmg.nDamage -= dmg.oneShotHitValue;
			}
	
			SetDamage(dmg.oneShotHitValue);
			DamageFontSpawner.DrawFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), dmg.oneShotHitValue, resultType, crital);
			
			me.continuousDamage = UnitBase.ContinuousDamage.OnHit;
			
			// For a single hit, the stored slice becomes what remains of nDamage after the
			// subtraction.
			if (_hitCount == 1)
				dmg.oneShotHitValue = dmg.nDamage;
		}
		else
		{
            // Only the displayed number is changed below. SetDamage has already received the full
            // damage, part of which the shield may have taken.
            int damage = dmg.nDamage;

			SetDamage(damage);

            // A damage-over-time tick that leaves the unit at 1 HP or less shows 0 instead of the
            // damage amount.
            if(dmg.nDot > 0)
            {
                if(HP <= 1)
                {
                    damage = 0;
                }
            }
            
			DamageFontSpawner.DrawFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), damage, resultType, crital);
		}
	}

	/// <summary>
	/// Mirrors ProcessDamage for nHeal. It passes the amount negated, so SetDamage bypasses the
	/// shield and raises HP. The font is drawn with the heal flag.
	/// </summary>
	void ProcessHeal(int _listIdx, int _hitCount = 1)
	{
		NetworkBattleDamage dmg = takeDmgLists[_listIdx];
		__DAMAGE_RESUTL_TYPE__ resultType = (__DAMAGE_RESUTL_TYPE__) dmg.byDamageResultType;
		
		dmg.oneShotHitValue = dmg.nHeal / _hitCount;
		
		if (me.continuousDamage != UnitBase.ContinuousDamage.None)
		{
			if (dmg.nHeal > 0)
			{
				dmg.nHeal -= dmg.oneShotHitValue;
			}
			
			SetDamage(-dmg.oneShotHitValue);
			DamageFontSpawner.DrawFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), dmg.oneShotHitValue, resultType, false, true);
			
			me.continuousDamage = UnitBase.ContinuousDamage.OnHit;
			
			if (_hitCount == 1)
				dmg.oneShotHitValue = dmg.nHeal;
		}
		else
		{
			SetDamage(-dmg.nHeal);
			DamageFontSpawner.DrawFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), dmg.nHeal, resultType, false, true);
		}
	}
	
	/// <summary>
	/// Entries are split between two passes by hitProcess. The normal pass skips hit-time updates,
	/// and the post-processing pass skips pre-process ones. Each handled entry writes nResult into
	/// its totalStatus slot and shows nAdd with a localized label.
	/// </summary>
	public void ProcessParameterUpdate(bool _postProcessing = false)
	{
		__PARAMETER__ parameterType = __PARAMETER__.PARAMETER_HP;
		string findString = string.Empty;
		
		foreach(var param in takeParameterUpdateLists)
		{
			if(_postProcessing)
			{
				if(param.hitProcess == SKillHitProcess.PreProcessParameterUpdate)
					continue;
			}
			else
			{
				if(param.hitProcess == SKillHitProcess.HitProcessParameterUpdate)
					continue;
			}
			
			parameterType = (__PARAMETER__)param.byParameterType;
			
			// Type value 0 writes slot 1, the slot MaxHP reads, so this update changes the unit's
			// maximum HP.
			if( (int) parameterType == 0)
			{
				me.totalStatus[1] = (int) param.nResult;
				findString = Localization.Get("PARAMETER_HP_RATE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_ATTACK)
			{
				me.totalStatus[2] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_ATTACK");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_MAGIC)
			{
				me.totalStatus[3] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_MAGIC");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_DEFENCE)
			{
				me.totalStatus[4] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_DEFENCE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_JUMP)
			{
				me.totalStatus[5] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_JUMP");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_ATTACK_RANGE)
			{
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_MOVE)
			{
				me.totalStatus[7] = (int)param.nResult;
				if (me.Movement)
				{
					me.Movement.applyMoveRange = (int)param.nResult;
				}
					
				findString = Localization.Get ("PARAMETER_MOVE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_ACTION_SPEED)
			{
				me.totalStatus[8] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_ACTION_SPEED");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_CRITICAL)
			{
				me.totalStatus[9] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_CRITICAL");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_CRITICAL_DAMAGE)
			{
				me.totalStatus[10] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_CRITICAL_DAMAGE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_IMMUNITY)
			{
				me.totalStatus[11] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_IMMUNITY");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_IMMUNITY_MAGIC)
			{
				me.totalStatus[12] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_IMMUNITY_MAGIC");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_DODGE)
			{
				me.totalStatus[13] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_DODGE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_BLOCK)
			{
				me.totalStatus[14] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_BLOCK");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_BLOCK_DAMAGE_DOWN)
			{
				me.totalStatus[15] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_BLOCK_DAMAGE_DOWN");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_PENETRATE)
			{
				me.totalStatus[16] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_PENETRATE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_PENETRATION)
			{
				me.totalStatus[17] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_PENETRATION");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_BUFFRESISTRATE)
			{
				me.totalStatus[19] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_BUFFRESISTRATE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_BUFFHITRATE)
			{
				me.totalStatus[18] = (int)param.nResult;
				findString = Localization.Get ("PARAMETER_BUFFHITRATE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_ACTION_SPEED_NOW)
			{
				findString = Localization.Get ("PARAMETER_ACTION_SPEED_NOW");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_HIT_DAMAGE)
			{
				findString = Localization.Get ("PARAMETER_HIT_DAMAGE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_BE_HIT_DAMAGE)
			{
				findString = Localization.Get ("PARAMETER_BE_HIT_DAMAGE");
			}
			else if ( parameterType == __PARAMETER__.PARAMETER_FIRST_SKILL_DAMAGE)
			{
				findString = Localization.Get ("PARAMETER_FIRST_SKILL_DAMAGE");
			}
		
			// Drawn for every entry that was not skipped, using the label set by the branch above.
			DamageFontSpawner.DrawParameterUpdateFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), (int)param.nAdd, findString);
		}
		
		// Only the post-processing pass clears the list, so entries skipped by the normal pass are
		// still there for the post pass.
		if(_postProcessing)
			takeParameterUpdateLists.Clear();
	}
	
	// 수신된 타격결과 표시 & 데미지 계산
	public void ShowHitValue(UnitBase _attacker, SkillBase _skill)	// 타격 이펙트와 함께 데미지 표시
	{
        // No attacker means no hit is processed, the HP gauge is not refreshed, and takeDmgLists
        // keeps its entries.
        if (_attacker == null)
            return;
		
		// A multi-hit attack switches on continuous damage, so each hit applies one slice. A unit
		// marked Dodge keeps that state.
		if (_attacker.attackHitCount > 1 && me.continuousDamage != UnitBase.ContinuousDamage.Dodge)
		{
			me.continuousDamage = UnitBase.ContinuousDamage.On;
		}

		bool isHeal = false;
		
		int cnt = takeDmgLists.Count;

		// Snapshots of HP and shield. The loop replaces them with server values, and they are
		// applied once the attack's last hit lands.
		int orgHP = HP;
		uint orgShield = shieldHP;
		uint orgShieldMax = shieldMaxHP;
		
		int movePosIndex = -1;
		__DAMAGE_RESUTL_TYPE__ damageResultType = __DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_NORMAL;
		
		for (int i = 0; i < cnt; ++i)
		{
			// Move entries carry no damage. The last one seen sets the knockback target used after
			// a single hit.
			if (takeDmgLists[i].wEndTile > 0) // 이동
			{
				movePosIndex = i;
				continue;
			}
			
			damageResultType = (__DAMAGE_RESUTL_TYPE__) takeDmgLists[i].byDamageResultType;
			
			isHeal = (takeDmgLists[i].nHeal > 0) ? true : false;
			
			if (isHeal)
			{
				ProcessHeal(i, _attacker.attackHitCount);
			}
			else
			{
				// Shield hit entries carry new shield values directly, with no damage to apply.
				if (takeDmgLists[i].hitProcess == SKillHitProcess.HitProcessShield)
				{
					orgShield = takeDmgLists[i].nShield;
					orgShieldMax = takeDmgLists[i].nShieldMax;
				}
				else
				{
					// A dodge shows a 0 font. A CC miss shows nothing and changes nothing.
					if (damageResultType == __DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_DODGE)
					{
						DamageFontSpawner.DrawFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), 0, damageResultType);
					}
					else if (damageResultType != __DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_CC_MISS)
					{
						ProcessDamage(i, _attacker.attackHitCount);
						
						// Takes the shield left after SetDamage, so the final SetShield doesn't
						// restore a shield this hit used up.
						orgShield = shieldHP;
						orgShieldMax = shieldMaxHP;
					}
				}
			}
			
			// Basic attacks request a camera shake for every processed entry.
			if (_skill && _skill.battleButtonSlot == Hero_Skill_Slot.FLAG.BASIC_ATTACK) 
				_skill.OnCriticalHitCameraShake();
			
			// The last entry's nHp is the server's resulting HP and replaces the locally computed
			// value at the final commit.
			if (i == cnt - 1)
				orgHP = (int) takeDmgLists[i].nHp;
		}

		// isHeal holds the result of the last non-move entry, so the damage flash plays unless
		// that entry was a heal.
		if (isHeal == false)
		{
			ISingletonWithPrefab<ShaderManager>.Instance.Damage(me);
		}
		
		// A single-hit attack commits the results here. With multiple hits, takeDmgLists is kept,
		// so later calls can go on taking slices.
		if (_attacker.attackHitCount <= 1)
		{
			//딜링 완료
			HP = orgHP;
			SetShield(orgShield, orgShieldMax);
			
			if (HP <= 0)
			{
				me.OnDead(_attacker.Trans.position);
			}
			else
			{
				HitPlayAllFx();
				
				me.continuousDamage = UnitBase.ContinuousDamage.None;
				
				if(me.overheadGauge)
				{
					me.overheadGauge.fxIconGroup.SetFxIcon(ref applyBuffLists, ref applyCCLists);
					me.overheadGauge.UpdateFXIconCount();
				}
				
				ApplyCCAnimation(_skill.unitConditionType);
				
				if (movePosIndex > -1 && me.Movement)
				{
					me.Movement.onKnockback = true;
					me.Movement.OnNetKnockback(_attacker.Trans.position, BattleController.Instance.mapNav.GetTile(takeDmgLists[movePosIndex].wEndTile));
				}
			}
			
			// Cleared even when the unit died, so stale results are not replayed.
			takeDmgLists.Clear();
		}

		OnUpdateHPGauge();
	}
	
	// 수신된 타격결과 표시 & HP 처리 (턴종료시 DOT 처리)
	public float ShowDotValue()	// 타격 이펙트와 함께 데미지 표시
	{
		// Each entry that has an effect overwrites this value, so the returned time comes from the
		// lowest-index entry with an effect.
		float playFXEffectTime = 0f;

		int cnt = takeDmgLists.Count;
		
		if (cnt > 0)
		{
			bool isHeal = false;
			bool isMove = false;
			
			// Iterates backwards so RemoveAt doesn't shift entries that are still to be visited.
			for (int i = cnt - 1; i >= 0; --i)
			{
				isHeal = (takeDmgLists[i].nHeal > 0) ? true : false;
				isMove = (takeDmgLists[i].wEndTile > 0) ? true : false;
				
				//이펙트
				if (takeDmgLists[i].wFxIndex > 0)
				{
					// The effect plays for any entry with an effect ID, whether the entry is a
					// heal, a move or damage.
					playFXEffectTime = PlayDotFXEffect(takeDmgLists[i].wFxIndex, takeDmgLists[i].byFxType);
				}
					 
				// 딜링
				if (isHeal)
				{
					ProcessHeal(i);
					takeDmgLists.RemoveAt(i);
				}
				else if(isMove)
				{
					if (me.Movement)
					{
						me.Movement.onKnockback = true;
						me.Movement.OnNetKnockback(me.Trans.position, BattleController.Instance.mapNav.GetTile(takeDmgLists[i].wEndTile)); 
					}

					takeDmgLists.RemoveAt(i);
				}
				else
				{
					// Only pre-process shield and DoT entries are consumed here. Other damage
					// entries stay in takeDmgLists.
					if (takeDmgLists[i].hitProcess == SKillHitProcess.PreProcessShield)
					{
						SetShield(takeDmgLists[i].nShield, takeDmgLists[i].nShieldMax);

						takeDmgLists.RemoveAt(i);
					}
					else if (takeDmgLists[i].hitProcess == SKillHitProcess.PreProcessDotDamage)
					{
						// DOT DAMAGE
						if (takeDmgLists[i].nDot > 0)
						{
							ProcessDamage(i);

							// If the tick drops HP to 0, the server's nHp overrides it, so death
							// follows the server value.
							if (HP <= 0)
							{
								HP = (int) takeDmgLists[i].nHp;
							}
						}

						takeDmgLists.RemoveAt(i);
					}
				}
			}
		}
		
		// Checked once after all entries, so a unit killed by a DoT tick dies only after every
		// effect and number is shown.
		if (HP <= 0)
		{
			me.OnDead(me.Trans.position);
		}
		
		OnUpdateHPGauge();

		return playFXEffectTime;
	}
	
	/// <summary>
	/// Rebuilds movement and skill availability from the CC list, starting from restored skills. It
	/// returns true when a stun is present.
	/// </summary>
	public bool CheckCCState()
	{
		if (me.Movement)
		{
			me.Movement.UpdateUnitMoveStat();
		}
		
		EnableUsePossibleSkill(true);
		bool findDark = false;
		int count = applyCCLists.Count;
		
		for(int i = 0; i < count; ++ i)
		{
			if(applyCCLists[i].wFxIndex > 0)
			{
				// A move-down CC sets the unit's move range to 0, both locally and in the battle
				// core.
				if (applyCCLists[i].byCCType == (int) __SKILL_CC_TYPE__.SKILL_CC_TYPE_MOVEDOWN)
				{
					if (me.Movement)
					{
						me.Movement.applyMoveRange = 0;
						DllBattleCore.Core.SetHeroTotalState(me.battleId, (int) __PARAMETER__.PARAMETER_MOVE, 0f);
					}
				}
				else if(applyCCLists[i].byCCType == (int) __SKILL_CC_TYPE__.SKILL_CC_TYPE_STUN || applyCCLists[i].byCCType == (int) __SKILL_CC_TYPE__.SKILL_CC_TYPE_STUN_ALL)
				{
					findDark = true;
					if (me.Movement)
					{
						me.Movement.applyMoveRange = 0;
						DllBattleCore.Core.SetHeroTotalState(me.battleId, (int) __PARAMETER__.PARAMETER_MOVE, 0f);
					}

					// A stun also blocks both active skills. The loop stops here, since nothing
					// later can loosen these limits.
					EnableUsePossibleSkill(false);
					break;
				}
				else if(applyCCLists[i].byCCType == (int) __SKILL_CC_TYPE__.SKILL_CC_TYPE_SLIENCE)
				{
					EnableUsePossibleSkill(false);
				}
			}
		}
		
		return findDark;
	}
	
	/// <summary>
	/// Plays the effect of each entry newly received since the last call, once, and clears its
	/// received flag so it is not replayed.
	/// </summary>
	public void HitPlayAllFx()
	{
		int count = applyBuffLists.Count;

		for(int i = 0; i < count; ++ i)
		{
			if(applyBuffLists[i].recv == true)
			{
				applyBuffLists[i].SetRecv(false);
				PlayFXEffect(applyBuffLists[i].fxName);
			}
		}
		
		count = applyCCLists.Count;

		for(int i = 0; i < count; ++ i)
		{
			if(applyCCLists[i].recv == true)
			{
				applyCCLists[i].SetRecv(false);
				PlayFXEffect(applyCCLists[i].fxName);
			}
		}
	}
	
	/// <summary>
	/// A name that is already active, or that has no entry in CrowdControlFXManager.ccLists, starts
	/// nothing.
	/// </summary>
	void PlayFXEffect(string _fxName)
	{
		if(applyFXEffect.ContainsKey(_fxName) == true)
		{
			return;
		}
		
		if(CrowdControlFXManager.ccLists.ContainsKey(_fxName) == true)
		{
			if(CrowdControlFXManager.ccLists[_fxName] == null)
				return;
			
			List<Transform> effects = new List<Transform>();

			int count = CrowdControlFXManager.ccLists[_fxName].ccEffects.Length;

			for (int i = 0; i < count; ++i)
			{
				Transform effect = CrowdControlFXManager.ccLists[_fxName].ccEffects[i].Play(me, true, null, true);

				if (effect != null)
					effects.Add(effect);
			}

			// Stored even when no instance spawned, so the name counts as active and won't be
			// played again.
			applyFXEffect.Add(_fxName, effects);
			
			// Shader and model swaps are recorded under the same name so StopFXEffect can undo
			// them together.
			if(CrowdControlFXManager.ccLists[_fxName].changeShader)
			{
				ISingletonWithPrefab<ShaderManager>.Instance.AddState(CrowdControlFXManager.ccLists[_fxName].changeShader, me);
				applyShaderEffect.Add(_fxName, CrowdControlFXManager.ccLists[_fxName].changeShader);
			}
			
			if(CrowdControlFXManager.ccLists[_fxName].changeModel)
			{
				GameObject bm =
				SpawnPool.Spawn(CrowdControlFXManager.ccLists[_fxName].changeModel, me.Trans.position, me.Trans.rotation);
				me.ChangeGameModel(bm);
				applyChangeGameModel.Add(_fxName, bm);
			}
		}
	}
	
	/// <summary>
	/// Returns every spawned instance to the pool, then restores the unit's shader and model if
	/// this name changed them. Names that are not active are ignored.
	/// </summary>
	void StopFXEffect(string _fxName)
	{
		if(applyFXEffect.ContainsKey(_fxName) == true)
		{
			for(int i = 0; i < applyFXEffect[_fxName].Count; ++ i)
			{
				if (applyFXEffect[_fxName][i])
                {
					SpawnPool.Disable(applyFXEffect[_fxName][i].gameObject);
				}
			}
			
			applyFXEffect[_fxName].Clear();
			applyFXEffect.Remove(_fxName);
		}

		if(applyShaderEffect.ContainsKey(_fxName) == true)
		{
			ISingletonWithPrefab<ShaderManager>.Instance.RestoreState(me);
			applyShaderEffect.Remove(_fxName);
		}
		
		if(applyChangeGameModel.ContainsKey(_fxName) == true)
		{
			me.RestoreGameModel();
			applyChangeGameModel.Remove(_fxName);
		}
	}

	/// <summary>
	/// Plays the one-shot parts of a turn effect, those with destructFrameCount above 0, and
	/// returns 1 if any played, or 0 otherwise. The turn sound is requested even when the effect
	/// name is unknown.
	/// </summary>
	public float PlayDotFXEffect(ushort wFxIndex, byte byFxAttr)
	{
		float totalPlayTime = 0f;

		string efxName = GetFxName(wFxIndex, byFxAttr);
		
		if (CrowdControlFXManager.ccLists.ContainsKey(efxName) == true)
		{
			if (CrowdControlFXManager.ccLists[efxName] == null)
				return totalPlayTime;
				
			int count = CrowdControlFXManager.ccLists[efxName].ccEffects.Length;

			for (int i = 0; i < count; ++i)
			{
				if (CrowdControlFXManager.ccLists[efxName].ccEffects[i] == null)
					continue;

				if (CrowdControlFXManager.ccLists[efxName].ccEffects[i].destructFrameCount > 0)
				{
					CrowdControlFXManager.ccLists[efxName].ccEffects[i].Play(me, true, null, true);

					totalPlayTime = 1;
				}
			}
		}
		
		string effectName = GetTurnEffectSountName(wFxIndex, byFxAttr);
		CrowdControlFXManager.PlayTurnEffectSound(effectName);

		return totalPlayTime;
	}
	
	/// <summary>
	/// Plays every closing effect for the name and returns 1 if any played, or 0 if the name is
	/// unknown or has none.
	/// </summary>
	public float PlayDotLastFXEffect(ushort wFxIndex, byte byFxAttr)
	{
		float totalPlayTime = 0f;

		string efxName = GetFxName(wFxIndex, byFxAttr);
		
		if (CrowdControlFXManager.ccLists.ContainsKey(efxName) == true)
		{
			int count = CheckLastEffectCount(efxName);

			if (count > 0)
			{
				for (int i = 0; i < count; ++i)
				{
					CrowdControlFXManager.ccLists[efxName].ccLastEffects[i].Play(me, true, null, true);

					totalPlayTime = 1;
				}
			}
		}
		
		return totalPlayTime;
	}

	/// <summary>
	/// Returns how many closing effects the name has, or 0 when the name is not in ccLists.
	/// </summary>
	public int CheckLastEffectCount(string _effectName)
	{
		if (CrowdControlFXManager.ccLists.ContainsKey(_effectName))
		{
			return CrowdControlFXManager.ccLists[_effectName].ccLastEffects.Length;
		}
		return 0;
	}

	/// <summary>
	/// Plays the closing effects for every queued name, then empties the queue. It reports whether
	/// anything played.
	/// </summary>
	public bool PlayCCLastEffects()
	{
		bool isPlayEffect = false;
		
		for (int i = 0; i < directPlayFXEffectName.Count; ++i)
		{
			int count = CheckLastEffectCount(directPlayFXEffectName[i]);
			
			if (count > 0)
			{
				for (int k = 0; k < count; ++k)
				{
					CrowdControlFXManager.ccLists[directPlayFXEffectName[i]].ccLastEffects[k].Play(me, true, null, true);
					isPlayEffect = true;
				}
			}
		}

		directPlayFXEffectName.Clear();
		return isPlayEffect;
	}
	#endregion


	#region ADVANCE_2ND
	// 오버랩 확인 (index 리턴)
	public int CheckOverlapFxID(int _fxID)
	{
		// Returns the first position in the current applied list with this skillfxId, or -1 if
		// there is none.
		for(int i = 0; i < currentApplySkillList.Count; ++ i)
		{
			if (currentApplySkillList[i].skillfxId == _fxID)
				return i;
		}

		return -1;
	}
	public void ClearDirectPlayFXEffectName()
	{
		directPlayFXEffectName.Clear();
	}

	/// <summary>
	/// Ignores empty names and duplicates, so the list holds each name once, in the order added.
	/// </summary>
	public void AddDirectPlayFXEffectName(string _effectName)
	{
		if (_effectName != string.Empty && _effectName.Length > 0 && directPlayFXEffectName.Contains(_effectName) == false)
		{
			directPlayFXEffectName.Add(_effectName);
		}
	}
	
	public void ClearStoreFXEffectName()
	{
		storeFXEffectName.Clear();
	}

	/// <summary>
	/// Same rule as AddDirectPlayFXEffectName, for the names of effects that should stay active.
	/// </summary>
	public void AddStoreFXEffectName(string _effectName)
	{
		if (_effectName != string.Empty && _effectName.Length > 0 && storeFXEffectName.Contains(_effectName) == false)
		{
			storeFXEffectName.Add(_effectName);
		}
	}
	
	/// <summary>
	/// Checks the pending store list, not applyFXEffect. RemoveApplyFXEffect uses it to decide
	/// which running effects are still wanted.
	/// </summary>
	public bool FindApplyFXEffect(string _fxName)
	{
		for (int i = 0; i < storeFXEffectName.Count; ++ i)
		{
			if (_fxName == storeFXEffectName[i])
			{
				return true;
			}
		}
		
		return false;
	}
	
	public void ClearStoreApplySkillList()
	{
		storeApplySkillList.Clear();
	}
	
	/// <summary>
	/// An effect ID that is not in the current list is new, so it is marked to show its effect
	/// font. Existing IDs keep the flag as given.
	/// </summary>
	public void AddApplySkillInfo(NetApplyFxInfo _info)
	{
		int index = CheckOverlapFxID(_info.skillfxId);

		if (index < 0)
			_info.showEffectFont = true;

		storeApplySkillList.Add(_info);
	}

	/// <summary>
	/// Reports a change when the count differs, when a stored skill is missing from the current
	/// list, or when its stack or remaining turns went up. Decreases alone report no change:
	/// current (stack 1, turns 3) against stored (stack 1, turns 2) gives false, and stored (stack
	/// 2, turns 2) gives true.
	/// </summary>
	public bool CompareApplySkill()
	{
		int storeApplySkillCount = storeApplySkillList.Count;
		int currentApplySkillCount = currentApplySkillList.Count;
		
		if (storeApplySkillCount != currentApplySkillCount)
		{
			return true;
		}
		else
		{
			bool findSameId = false;
			
			for (int toLoop = 0; toLoop < storeApplySkillCount; ++ toLoop)
			{
				findSameId = false;
				
				for (int fromLoop = 0; fromLoop < currentApplySkillCount; ++ fromLoop)
				{
					if (storeApplySkillList[toLoop].skillId == currentApplySkillList[fromLoop].skillId)
					{
						findSameId = true;

						if (storeApplySkillList[toLoop].skillfxStack > currentApplySkillList[fromLoop].skillfxStack 
						||	storeApplySkillList[toLoop].skillfxRemainTurn > currentApplySkillList[fromLoop].skillfxRemainTurn)
						{
							return true;
						}
						
						break;
					}
				}
				
				if (findSameId == false)
				{
					return true;
				}
			}
		}

		return false;
	}
	
	/// <summary>
	/// Commits the stored effect set as current and refreshes the icons. It then syncs the running
	/// effects against storeFXEffectName.
	/// </summary>
	public void SetApplySkillInfo()
	{
		int cnt = 0;

		currentApplySkillList.Clear();

		cnt = storeApplySkillList.Count;

		for (int i = 0; i < cnt; ++i)
		{
			currentApplySkillList.Add(storeApplySkillList[i]);
		}

		storeApplySkillList.Clear();
		
		if(me.overheadGauge)
		{
			me.overheadGauge.fxIconGroup.SetFxIcon(currentApplySkillList);
			me.overheadGauge.UpdateFXIconCount();
		}

		CheckApplyFXEffect();
	}
	
	/// <summary>
	/// Removal must run first: it compares against storeFXEffectName, which AddApplyFXEffect
	/// empties.
	/// </summary>
	public void CheckApplyFXEffect()
	{
		RemoveApplyFXEffect();
		AddApplyFXEffect();
	}
	
	/// <summary>
	/// Starts each stored effect name that is not already running, the same way PlayFXEffect does.
	/// It then empties the store.
	/// </summary>
	public void AddApplyFXEffect()
	{
		if (storeFXEffectName == null)
			return;
		
		string effectName = string.Empty;

		int count = storeFXEffectName.Count;
		
		for (int i = 0; i < count; ++ i)
		{
			effectName = storeFXEffectName[i];
			
			// Running effects are left alone, so an effect kept from the previous set does not
			// restart.
			if (applyFXEffect.ContainsKey(effectName))
			{
				continue;
			}
			else
			{
				if (CrowdControlFXManager.ccLists.ContainsKey(effectName))
				{
					if(CrowdControlFXManager.ccLists[effectName] == null)
						continue;
					
					List<Transform> effects = new List<Transform>();
					
					int efxCount = CrowdControlFXManager.ccLists[effectName].ccEffects.Length;

					for (int k = 0; k < efxCount; ++k)
					{
						Transform effect = CrowdControlFXManager.ccLists[effectName].ccEffects[k].Play(me, true, null, true);

						if (effect != null)
							effects.Add(effect);
					}

					applyFXEffect.Add(effectName, effects);
				
					if(CrowdControlFXManager.ccLists[effectName].changeShader)
					{
						ISingletonWithPrefab<ShaderManager>.Instance.AddState(CrowdControlFXManager.ccLists[effectName].changeShader, me);
						applyShaderEffect.Add(effectName, CrowdControlFXManager.ccLists[effectName].changeShader);
					}
					
					if(CrowdControlFXManager.ccLists[effectName].changeModel)
					{
						GameObject bm =
						SpawnPool.Spawn(CrowdControlFXManager.ccLists[effectName].changeModel, me.Trans.position, me.Trans.rotation);
						me.ChangeGameModel(bm);
						applyChangeGameModel.Add(effectName, bm);
					}
				}
			}
		}

		storeFXEffectName.Clear();
	}

	/// <summary>
	/// Stops every running effect whose name is not in storeFXEffectName, including its shader and
	/// model swaps.
	/// </summary>
	public void RemoveApplyFXEffect(bool playLastFX = true)
	{
		List<string> removeContinueFX = new List<string>();

		if (applyFXEffect.Count < 1)
			return;

		// Instances are disabled while enumerating. Keys are removed afterwards, because changing
		// a Dictionary during foreach throws.
		foreach(KeyValuePair<string, List<Transform>> pair in applyFXEffect)
		{
			if(FindApplyFXEffect(pair.Key) == false)
			{
				// 마지막 프레임에서 오버헤드 스택에서 제거되지 않은 fx에 대한 체크를 하기 때문에 해당 프레임에서 제거해줌 (key)
				// BattleCore로부터 받은 버프/상태이상 정보 배열(storeApplySkillList)에 제거된 원소가 없으면... 
				removeContinueFX.Add(pair.Key);
				
				for (int i = 0; i < pair.Value.Count; ++ i)
				{
					if (pair.Value[i])
					{
						SpawnPool.Disable(pair.Value[i].gameObject);
					}
				}
			}
		}
		
		for (int i = 0; i < removeContinueFX.Count; ++i)
		{
			if(applyFXEffect.ContainsKey(removeContinueFX[i]) == true)
			{
				applyFXEffect[removeContinueFX[i]].Clear();
				applyFXEffect.Remove(removeContinueFX[i]);
			}

			if(applyShaderEffect.ContainsKey(removeContinueFX[i]) == true)
			{
				ISingletonWithPrefab<ShaderManager>.Instance.RestoreState(me);
				applyShaderEffect.Remove(removeContinueFX[i]);
			}
			
			if(applyChangeGameModel.ContainsKey(removeContinueFX[i]) == true)
			{
				me.RestoreGameModel();
				applyChangeGameModel.Remove(removeContinueFX[i]);
			}
		}
	}
	
	/// <summary>
	/// Each block compares a new shield value with the stored capacity. When a capacity exists and
	/// the new value is lower, the difference is applied as damage: capacity 50 and new value 30
	/// gives SetDamage(20). A new value of 0 resets the capacity.
	/// </summary>
	public void CheckShieldHP()
	{
		int shieldUpdateValue = 0;

		// 통합보호막
		shieldUpdateValue = 0;
		
		if(shieldUpdateValue > 0)
		{
			if(addFullHP > 0)
			{
				int temp = addFullHP - shieldUpdateValue;
				
				if(temp <= 0)
					addFullHP = shieldUpdateValue;
				else
					SetDamage(temp);
			}
			else
			{
				addFullHP = shieldUpdateValue;
			}
		}
		else
		{
			addFullHP = 0;
		}
		
		// 물리보호막접시
		shieldUpdateValue = 0;
		
		if(shieldUpdateValue > 0)
		{
			if(addPhysicalHP > 0)
			{
				int temp = addPhysicalHP - shieldUpdateValue;
				
				if(temp <= 0)
					addPhysicalHP = shieldUpdateValue;
				else
					SetDamage(temp);
			}
			else
			{
				addPhysicalHP = shieldUpdateValue;
			}
		}
		else
		{
			addPhysicalHP = 0;
		}
		
		// 마법보호막포스필드
		shieldUpdateValue = 0;
		
		if(shieldUpdateValue > 0)
		{
			if(addMagicalHP > 0)
			{
				int temp = addMagicalHP - shieldUpdateValue;

				if(temp <= 0)
					addMagicalHP = shieldUpdateValue;
				else
					SetDamage(temp);
			}
			else
			{
				addMagicalHP = shieldUpdateValue;
			}
		}
		else
		{
			addMagicalHP = 0;
		}
		
		OnUpdateHPGauge();
	}
	
	public void CheckMEZState()
	{
	}
	
	/// <summary>
	/// Ends a turn of damage over time. It plays the queued CC closing effects, shows each pending
	/// damage number and clears the list. It then refreshes the gauge and checks for death, and
	/// returns 1 if a closing effect played.
	/// </summary>
	public float OnDotDamage()
	{
		float playFXEffectTime = 0f;

		if (PlayCCLastEffects())
		{
			playFXEffectTime = 1;
		}

		int count = netDamage.Count;
		
		if(count > 0)
		{
			for(int i = 0; i < count; ++ i)
			{
				DamageFontSpawner.DrawFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), netDamage[i].value, __DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_NORMAL);
			}
			
			string[] str = {};
			
			for(int i = 0; i < str.Length; ++ i)
			{
				if(str[i].Length > 0)
				{
					CrowdControlFXManager.PlayTurnEffectSound(str[i]);
				}
			}
		}

		netDamage.Clear();

		OnUpdateHPGauge();
		
		if (HP <= 0)
			me.OnDead(me.Trans.position);
		
		return playFXEffectTime;
	}
	
	/// <summary>
	/// Applies netDamage entries the same way ShowHitValue applies takeDmgLists. Each value is
	/// divided by the attacker's hit count, heals are applied negated, and all other font types are
	/// applied as damage.
	/// </summary>
	public void NetworkCalculateHP(UnitBase _attacker, SkillBase _skill)	// 타격 이펙트와 함께 데미지 표시
	{
        if (_attacker == null)
            return;
		
		// 받아온 struct list로 체크
		if (_attacker.attackHitCount > 1 && me.continuousDamage != UnitBase.ContinuousDamage.Dodge)
		{
			me.continuousDamage = UnitBase.ContinuousDamage.On;
		}

		bool shakeCamera = true;

		if (_attacker.attackHitCount > 1)
			shakeCamera = false;

		for (int i = 0; i < netDamage.Count; ++ i)
		{
			// Example: value 90 with 3 hits gives a slice of 30. In continuous mode, value then
			// drops to 60, so the next call divides what remains.
			netDamage[i].oneShotHitDamage = netDamage[i].value / _attacker.attackHitCount;

			if (me.continuousDamage != UnitBase.ContinuousDamage.None)
			{
				netDamage[i].value -= netDamage[i].oneShotHitDamage;

				if (netDamage[i].fontType == PublicCore_DamageFlag.HEAL)
				{
					SetDamage(-netDamage[i].oneShotHitDamage);
				}
				else if (netDamage[i].fontType == PublicCore_DamageFlag.MAGDAMAGE)
				{
					SetDamage(netDamage[i].oneShotHitDamage);
				}
				else
				{
					SetDamage(netDamage[i].oneShotHitDamage);
				}

				DamageFontSpawner.DrawFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), netDamage[i].oneShotHitDamage, __DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_NORMAL);

				me.continuousDamage = UnitBase.ContinuousDamage.OnHit;
				
				if (_attacker.attackHitCount == 1)
					netDamage[i].oneShotHitDamage = netDamage[i].value;
			}
			else
			{
				if (netDamage[i].fontType == PublicCore_DamageFlag.HEAL)
				{
					SetDamage(-netDamage[i].value);
				}
				else if (netDamage[i].fontType == PublicCore_DamageFlag.MAGDAMAGE)
				{
					SetDamage(netDamage[i].value);
				}
				else
				{
					SetDamage(netDamage[i].value);
				}
				
				DamageFontSpawner.DrawFont(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top), netDamage[i].value, __DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_NORMAL);
			}
			
			// The camera shake is tied to critical entries of a basic attack.
			if(netDamage[i].fontType == PublicCore_DamageFlag.CRITICAL)
			{
				if (_skill && _skill.battleButtonSlot == Hero_Skill_Slot.FLAG.BASIC_ATTACK) 
					_skill.OnCriticalHitCameraShake();
			}
		}
		
		// The damage flash plays on every call, heals included.
		ISingletonWithPrefab<ShaderManager>.Instance.Damage(me);
		
		// The attack's last hit commits here: death, or CC state, applied effects, shields and
		// knockback. netDamage is emptied after it.
		if (_attacker.attackHitCount <= 1)
		{
			if (HP <= 0)
			{
				me.OnDead(_attacker.Trans.position, shakeCamera);
			}
			else
			{
				me.continuousDamage = UnitBase.ContinuousDamage.None;
				
				ApplyCCAnimation(_skill.unitConditionType);
				
				// cc animation자체가 앞에서 막아버려서 사용 못하는 실정임, animationEvent 후 적용시킴
				if (_skill.mezAnimationEvent < 1)
					SetApplySkillInfo();

				CheckMEZState();
				CheckShieldHP();
				
				if (me.Movement)
				{
					me.Movement.OnNetKnockback(_attacker.Trans.position, null);
				}
			}

			netDamage.Clear();
		}
		
		// Refreshed on every hit so the gauge follows each slice of a multi-hit attack.
		OnUpdateHPGauge();
	}
	
	#endregion
	
}
