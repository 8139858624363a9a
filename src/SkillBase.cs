/*
 * Drives one battle unit's skill. It loads the skill's table data and icon, then reacts to event
 * callbacks that start and end the skill, spawn cast, shot and hit effects, fire projectiles, play
 * sounds and steer the camera. InitSkillData must run first, because it sets the owner that most
 * other methods read and it chooses between the hero and monster tables. Targets are not kept in a
 * field: each callback reads the shared BattleController.skillTargetLists and
 * BattleController.skillTargetTile at call time. Projectiles fired by OnFakeShoot wait in
 * fakeProjectileList until the next effect hit disables them and plays every hit effect at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// A component holding one skill's inspector-set effects, camera, sound and after-image data, plus
/// the table values copied in by SetSkillTableData or SetMonsterSkillTableData.
/// </summary>
[System.Serializable]
/// <summary>
/// all skill base class
/// </summary>
public class SkillBase : MonoBehaviour
{
	/// <summary>
	/// Bit flags that choose which parts of a hit OnHitOneTarget runs, tested with a bitwise AND.
	/// EFFECT_MOTION is 2|4 = 6 and ALL is 1|2|4 = 7. For example, OnHitDamage passes 1, and 1
	/// &amp; 2 is 0, so no hit effect plays.
	/// </summary>
	public enum HitType
	{
		/// <summary>
		/// Lets the hit change HP, show the damage value, or revive a target that is reserved for
		/// revival.
		/// </summary>
		DAMAGE = 1,
		/// <summary>
		/// Plays the hit effect and any camera shake, and settles pending fake projectiles.
		/// </summary>
		EFFECT = 2,
		/// <summary>
		/// Plays the hit sound and, for enemy-group skills, the target's damage motion.
		/// </summary>
		MOTION = 4,
		EFFECT_MOTION = 6,
		ALL = 7
	}

	/// <summary>
	/// Row key for every table lookup in this class and in DoLoadSkillIcon.
	/// </summary>
	public uint uSkillID = 1;
	public int hitCount = 1; // hit count per skill
	/// <summary>
	/// OnCast, OnShoot and OnFakeShoot test only for 1; any other value takes the area branch that
	/// works from GetTargets.
	/// </summary>
	public int showEffectPattern = 1; // show hit effect pattern (1:per target, 2:per area)
	/// <summary>
	/// When false, the damage bit of a hit still runs the revive branch but neither calculates nor
	/// shows a hit value.
	/// </summary>
	public bool showHittingDmgFont = true; // hit damage font show on target

	public SkillEffectSet effectSet;
	public SkillCameraWork[] cameraWork; // skill camera control
	public CameraShake[] cameraShake;
	public AfterImageInfo[] afterImage;
	public MainActorEffectInfo[] mainActorEffect;
	public SkillCameraOrthoTransform[] cameraOrthoTransform;
	public SkillCameraOrthoSize[] cameraOrthoSize;
	public LookAtAnimation[] lookAtAnimation;
	/// <summary>
	/// Gates IsEnableSkillCameraEvent and the target show/hide handlers; when false, the terrain,
	/// map object, camera work and ortho handlers do nothing.
	/// </summary>
	public bool cameraWorking;

	/// <summary>
	/// OnPlaySkillSound clamps its index into this array, so an out-of-range index plays the first
	/// or last clip.
	/// </summary>
	public AudioClip[] fxSounds; // skill sounds ( sound event index base )
	public AudioClip ourHitSounds; // hit sound on our side
	public AudioClip enemyHitSounds; // hit sound on enemy

	/// <summary>
	/// Filled only by fake shots and emptied by OnSkillStart or by the first effect hit that finds
	/// it non-empty.
	/// </summary>
	[HideInInspector]
	public List<Projectile> fakeProjectileList = new List<Projectile>(); // fake projectiles waiting for hit sync

	/// <summary>
	/// skill category
	/// </summary>
	public TypeSKILLSKILL.SKILL_SKILL skillType { get; set; }
	/// <summary>
	/// apply area type - single or around
	/// </summary>
	public TypeSKILLUSEAREA.SKILL_USE_AREA skillRangeType { get; set; }
	/// <summary>
	/// apply area distance
	/// </summary>
	public int skillRangeDistance { get; set; }
	/// <summary>
	/// passive, active
	/// </summary>
	public TypeSKILLINFO.SKILL_INFO skillInfoType { get; set; }
	/// <summary>
	/// The three getters return the private arrays themselves, so changing an element through them
	/// changes the skill's data.
	/// </summary>
	public uint[] AttackFxIDs { get { return listAttackFxID; } } // attack fx ids
	public uint[] BuffFxIDs { get { return listBuffFxID; } } // buff fx ids
	public uint[] CCFxIDs { get { return listCCFxID; } } // cc fx ids
	/// <summary>
	/// Each array has three slots, filled from three consecutive table columns that start at the
	/// CC, buff or attack base column.
	/// </summary>
	private uint[] listAttackFxID = new uint[3]; // attack fx ids
	private uint[] listBuffFxID = new uint[3]; // buff fx ids
	private uint[] listCCFxID = new uint[3]; // cc fx ids
	public string animName { get; set; }
	public TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE skillGroupType { get; set; }
	public TypeSKILLPICKTYPE.SKILL_PICK_TYPE skillPickType { get; set; }
	public TypeFXAREASTANDARD.FX_AREA_STANDARD fxAreaStandard { get; set; }
	public TypeSKILLUNITCONDITION.SKILL_UNIT_CONDITION unitConditionType { get; set; }


	/// <summary>
	/// set owner init data
	/// </summary>
	/// <param name="_owner"></param>
	public void InitOwner(UnitBase _owner)
	{
		// Resets the per-cast state to its idle values before the owner is set.
		isStoreDurationEffects = false;
		mezAnimationEvent = -1;
		patternIdx = -1;
		owner = _owner;
	}

	/// <summary>
	/// set skill table data
	/// </summary>
	public void SetSkillTableData(TypeATTRIBUTE.ATTRIBUTE _unitAttributeType)
	{
		// Both table loaders need an owner, so calling one before InitOwner leaves every table
		// field at its earlier value.
		if (owner == null)
			return;

		// The cast to byte keeps only the low 8 bits of the table value, so the cooldown must fit
		// in 0..255.
		maxSkillCoolTurn = (byte)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.COOL_TIME);
		skillName = ClientTableDataBaseDefine.Skill.GetStringColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.NAME);
		// skillType is read from the CONDITION_RAGE column, not from SKILL_TYPE; SKILL_TYPE feeds
		// skillInfoType a few lines below.
		skillType = (TypeSKILLSKILL.SKILL_SKILL)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.CONDITION_RAGE);
		skillRangeType = (TypeSKILLUSEAREA.SKILL_USE_AREA)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.RANGE_TYPE);
		skillRangeDistance = ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.RANGE_DIST);
		skillInfoType = (TypeSKILLINFO.SKILL_INFO)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.SKILL_TYPE);
		// The extra false argument is passed the same way for every string read in
		// DoLoadSkillIcon.
		animName = ClientTableDataBaseDefine.Skill.GetStringColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.ANIMATION_NAME, false);

		skillGroupType = (TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.TARGET_GROUP);
		skillPickType = (TypeSKILLPICKTYPE.SKILL_PICK_TYPE)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.TARGET_TYPE);
		byMaxUseCount = (byte)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.ONE_BATTLE_USE_COUNT);

		// In each pass the CC, buff and attack ids of slot i are read in that order. Only slot 0
		// can set fxAreaStandard, so when all three are positive the attack row wins, then buff,
		// then CC. With CC 5, buff 0 and attack 9, the value comes from attack row 9. If all three
		// slot-0 ids are 0, fxAreaStandard and unitConditionType keep whatever they held before.
		for (int i = 0; i < 3; ++i)
		{
			listCCFxID[i] = (uint)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.CC_BASE_ID + i);
			if (i == 0 && listCCFxID[i] > 0)
			{
				// unitConditionType is set only from the first CC row; buff and attack rows never
				// change it.
				unitConditionType = (TypeSKILLUNITCONDITION.SKILL_UNIT_CONDITION)ClientTableDataBaseDefine.Skill_CC.GetIntColumn(listCCFxID[i], FieldCC.FIELD.TARGET);
				fxAreaStandard = (TypeFXAREASTANDARD.FX_AREA_STANDARD)ClientTableDataBaseDefine.Skill_CC.GetIntColumn(listCCFxID[i], FieldCC.FIELD.TARGET_STANDARD);
			}

			listBuffFxID[i] = (uint)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.BUFF_ID + i);
			if (i == 0 && listBuffFxID[i] > 0)
				fxAreaStandard = (TypeFXAREASTANDARD.FX_AREA_STANDARD)ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(listBuffFxID[i], FieldBuff.FIELD.TARGET_STANDARD);

			listAttackFxID[i] = (uint)ClientTableDataBaseDefine.Skill.GetIntColumn(uSkillID, _unitAttributeType, TypeSKILL.SKILL.ATTACK_BASE_ID + i);
			if (i == 0 && listAttackFxID[i] > 0)
				fxAreaStandard = (TypeFXAREASTANDARD.FX_AREA_STANDARD)ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(listAttackFxID[i], FieldAttack.FIELD.ATTACK_TARGET_STANDARD);
		}
	}

	/// <summary>
	/// set monster skill table data
	/// </summary>
	public void SetMonsterSkillTableData()
	{
		// Mirror of SetSkillTableData using the monster tables, which are keyed by skill id alone,
		// without the unit attribute.
		if (owner == null)
			return;

		maxSkillCoolTurn = (byte)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.COOL_TIME);
		skillName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(uSkillID, FieldSkillMonster.FIELD.NAME);
		skillType = (TypeSKILLSKILL.SKILL_SKILL)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.CONDITION_RAGE);
		skillRangeType = (TypeSKILLUSEAREA.SKILL_USE_AREA)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.RANGE_TYPE);
		skillRangeDistance = ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.RANGE_DIST);
		skillInfoType = (TypeSKILLINFO.SKILL_INFO)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.SKILL_TYPE);
		animName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(uSkillID, FieldSkillMonster.FIELD.ANIMATION_NAME, false);

		skillGroupType = (TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.TARGET_GROUP);
		skillPickType = (TypeSKILLPICKTYPE.SKILL_PICK_TYPE)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.TARGET_TYPE);
		byMaxUseCount = (byte)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.ONE_BATTLE_USE_COUNT);

		// Same slot-0 order as the hero loader: attack overrides buff, and buff overrides CC, when
		// setting fxAreaStandard.
		for (int i = 0; i < 3; ++i)
		{
			listCCFxID[i] = (uint)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.CC_BASE_ID + i);
			if (i == 0 && listCCFxID[i] > 0)
			{
				unitConditionType = (TypeSKILLUNITCONDITION.SKILL_UNIT_CONDITION)ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(listCCFxID[i], FieldCCMonster.FIELD.TARGET);
				fxAreaStandard = (TypeFXAREASTANDARD.FX_AREA_STANDARD)ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(listCCFxID[i], FieldCCMonster.FIELD.TARGET_STANDARD);
			}
			
			listBuffFxID[i] = (uint)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.BUFF_ID + i);
			if (i == 0 && listBuffFxID[i] > 0)
				fxAreaStandard = (TypeFXAREASTANDARD.FX_AREA_STANDARD)ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(listBuffFxID[i], FieldBuffMonster.FIELD.TARGET_STANDARD);
			
			listAttackFxID[i] = (uint)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(uSkillID, FieldSkillMonster.FIELD.ATTACK_BASE_ID + i);
			if (i == 0 && listAttackFxID[i] > 0)
				fxAreaStandard = (TypeFXAREASTANDARD.FX_AREA_STANDARD)ClientTableDataBaseDefine.Skill_Attack_Monster.GetIntColumn(listAttackFxID[i], FieldAttackMonster.FIELD.ATTACK_TARGET_STANDARD);
		}
	}

	/// <summary>
	/// init all skill data
	/// </summary>
	public bool InitSkillData(UnitBase _owner)
	{
		// Runs first so that owner is set before the table loaders test it and before UnitType is
		// read below.
		InitOwner(_owner);
		// Heroes read the attribute-keyed skill table; every other unit type uses the monster
		// tables. DoLoadSkillIcon splits on the same test.
		if (owner.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO)
			SetSkillTableData(owner.AttributeType);
		else
			SetMonsterSkillTableData();
		// Returns true on every path; a failing table lookup surfaces only through whatever the
		// loaders themselves do.
		return true;
	}

	public Hero_Skill.FLAG type { get; set; } // 평타, 1Skill, 2Skill, 3Skill
	public Hero_Skill_Slot.FLAG battleButtonSlot { get; set; }
	/// <summary>
	/// Set only by InitOwner. Most event handlers dereference it without a null check.
	/// </summary>
	private UnitBase owner;
	/// <summary>
	/// owner unit
	/// </summary>
	public UnitBase Owner
	{
		get
		{
			return owner;
		}
	}
	/// <summary>
	/// Target Unit
	/// </summary>
	public List<UnitBase> GetTargets() { return BattleController.skillTargetLists; }

	private Sprite skillIcon;
	/// <summary>
	/// skill icon texture
	/// </summary>
	public Sprite SkillIcon
	{
		get
		{
			return skillIcon;
		}
	}

	public int skillLevel { get; set; } 			// original skill level
	public int applySkillLevel { get; set; }			// applied skill level

	/// <summary>
	/// set original and applied skill level
	/// </summary>
	public void SetSkillLevel(int _level)
	{
		// Both levels start equal; applySkillLevel can then be changed on its own and reset with
		// RestoreSkillLevel.
		applySkillLevel = skillLevel = _level;
	}

	/// <summary>
	/// restore applied skill level to original skill level
	/// </summary>
	public void RestoreSkillLevel()
	{
		applySkillLevel = skillLevel;
	}

	/// <summary>
	/// InitOwner resets this to -1.
	/// </summary>
	public int mezAnimationEvent { get; set; } 		// attacker milk animation event applied

	/// <summary>
	/// InitOwner resets this to -1.
	/// </summary>
	public int patternIdx { get; set; } // fx effect pattern index

	public byte maxSkillCoolTurn { get; set; }		// max skill cool turn
	public byte remainSkillCoolTurn { get; set; } 	// remain skill cool turn
	public int remainSkillCastTurn { get; set; }		// remain skill cast turn
	/// <summary>
	/// When true, OnCast hands each cast-effect transform to owner.StoreDurationEffects. InitOwner
	/// resets it to false.
	/// </summary>
	public bool isStoreDurationEffects { get; set; }	// is store duration effect

	public byte byUseCount { get; set; }
	public byte byMaxUseCount { get; set; }

	#region skill load
	/// <summary>
	/// load skill icon
	/// </summary>
	/// <returns></returns>
	public IEnumerator DoLoadSkillIcon()
	{
		// Hero skills read the atlas and sprite columns from the attribute-keyed table; every
		// other unit type uses the monster table, as InitSkillData does.
		string _bundleName = string.Empty;
		string _spriteID = string.Empty;
		if (owner.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO)
		{
			_bundleName = ClientTableDataBaseDefine.Skill.GetStringColumn(uSkillID, owner.AttributeType, TypeSKILL.SKILL.ATLAS_NAME, false);
			_spriteID = ClientTableDataBaseDefine.Skill.GetStringColumn(uSkillID, owner.AttributeType, TypeSKILL.SKILL.SPRITE_NAME, false);
		}
		else
		{
			_bundleName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(uSkillID, FieldSkillMonster.FIELD.ATLAS_NAME, false);
			_spriteID = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(uSkillID, FieldSkillMonster.FIELD.SPRITE_NAME, false);
		}
		// An empty bundle name skips loading, so SkillIcon keeps its earlier value, which is null
		// until a load succeeds.
		if (!_bundleName.Equals(string.Empty))
		{
			// Yields until the asset bundle coroutine finishes; the loaded object reaches
			// GetSkillIconImage as its callback.
			yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_bundleName, _spriteID, GetSkillIconImage, SafeInstantiater.InstantiateType.UI, false));
		}
	}
	#endregion

	/// <summary>
	/// on load skill iocn callback
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="abName"></param>
	/// <returns></returns>
	private bool GetSkillIconImage(UnityEngine.Object obj, string abName)
	{
		// Assumes the loaded object is a Texture2D; the sprite covers the whole texture with a
		// centred pivot (0.5, 0.5), for example a 128x128 rect for a 128x128 icon.
		Texture2D _tex = (Texture2D)obj;
		skillIcon = Sprite.Create((Texture2D)obj, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f, 0.5f));
		return true;
	}

	/// <summary>
	/// skill name
	/// </summary>
	public string skillName { get; set; }

	/// <summary>
	/// init effect resources ( Assign Effect Table reference )
	/// </summary>
	public void InitEffectResources()
	{
		// Without an effect set nothing can be reserved, so the method only logs the owner and
		// this object's name and returns.
		if (effectSet == null)
		{
			Debug.LogWarning("unit = " + owner + ", " + name + " - SkillEffectSet is Null");
			return;
		}

		// Additional effects are checked for null entries; the four loops below are not, so each
		// of those arrays must be non-null with no null entries.
		if (effectSet.additionalEffects != null && effectSet.additionalEffects.Length > 0)
		{
			foreach (UnitEffect additionalEffectItem in effectSet.additionalEffects)
			{
				if (additionalEffectItem != null)
					additionalEffectItem.ReserveCreateUnitEffect();
			}
		}
		for (int i = 0; i < effectSet.startEffect.Length; ++i)
			effectSet.startEffect[i].ReserveCreateUnitEffect();

		for (int i = 0; i < effectSet.shotEffect.Length; ++i)
			effectSet.shotEffect[i].ReserveCreateUnitEffect();

		for (int i = 0; i < effectSet.hitEffect.Length; ++i)
			effectSet.hitEffect[i].ReserveCreateUnitEffect();

		for (int i = 0; i < effectSet.projectileEffect.Length; ++i)
			effectSet.projectileEffect[i].ReserveCreateUnitEffect();
	}

	/// <summary>
	/// get skill range
	/// </summary>
	/// <returns></returns>
	public int GetSkillRange()
	{
		// AROUND skills report range 0; every other range type returns the table distance
		// unchanged.
		if (skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.AROUND)
			return 0;
		else
			return skillRangeDistance;
    }

    public bool IsCameraWorkSkill()
    {
        // Unlike IsEnableSkillCameraEvent, this checks each array for null and ignores
        // cameraWorking and the player's option.
        if (cameraWork != null && cameraWork.Length > 0)
        {
            return true;
        }

        if ((cameraOrthoTransform != null && cameraOrthoTransform.Length > 0) || (cameraOrthoSize != null && cameraOrthoSize.Length > 0))
        {
            return true;
        }

        return false;
    }

	private bool IsValidEffect(UnitEffect[] _effectArray, int _effectIndex)
	{
		// True only when the index is below the array length and that slot holds an effect; every
		// event handler checks this before indexing an effect array.
		if (_effectArray.Length > 0 && _effectArray.Length > _effectIndex && _effectArray[_effectIndex] != null)
		{
			return true;
		}
		return false;
	}

	//----------------------------------------------------------------------- skill camera control
	#region skill camera control
	/// <summary>
	/// skill camera setting
	/// </summary>
	private bool IsEnableSkillCameraEvent()
	{
		// Camera events need both cameraWorking and the option from OptionManager.IsSkillEventOn,
		// plus at least one of the three camera arrays being non-empty.
		if (cameraWorking == false)
			return false;

		if (cameraWork.Length > 0 || cameraOrthoTransform.Length > 0 || cameraOrthoSize.Length > 0)
		{
			if (OptionManager.IsSkillEventOn())
				return true;
		}
		return false;
	}

	/// <summary>
	/// Turns each target's transform toward the owner's transform.
	/// </summary>
	private void TargetLookAtToAttacker(List<UnitBase> targets)
	{
		for (int i = 0; i < targets.Count; ++i)
			ClientUtilityDefine.LookAtTarget(targets[i].transform, Owner.transform);
	}
	#endregion

	#region Call From Character Bundle (Play Function)
	#region skill begin
	/// <summary>
	/// skill event begin
	/// </summary>
	public void OnSkillStart()
	{
		// Clears fake projectiles left over from an earlier cast so that the first hit of this
		// skill does not settle them.
		fakeProjectileList.Clear();
		BattleUI.ShowBattlePanelUI(false);

		// The overhead UI and camera skill mode change only when camera events are enabled, and
		// OnSkillEnd restores them under the same test.
		if (IsEnableSkillCameraEvent())
		{
			BattleController.ShowAllOverheadUI(false);
			CameraControler.SkillSetting(true);
		}
	}
	#endregion

	#region skill ended
	/// <summary>
	/// skill event ended
	/// </summary>
	public void OnSkillEnd()
	{
		// The battle panel comes back even when camera events are off or there is no main camera,
		// since that happens before either check.
		BattleUI.ShowBattlePanelUI(true);
		if (IsEnableSkillCameraEvent())
		{
			if (Camera.main == null)
				return;

			BattleController.ShowAllOverheadUI(true);
			CameraControler.SkillSetting(false);
			// Passing false for "Land" matches OnShowTerrain, so terrain hidden by OnHideTerrain
			// reappears on the main camera at skill end.
			ClientGameDefine.SetCameraCullingMask(Camera.main, "Land", false);
		}
	}
	#endregion

	//----------------------------------------------------------------------- effect cast
	#region effect cast
	#region effect cast main
	/// <summary>
	/// cast effect
	/// </summary>
	private void OnCast(int _effectIndex)
	{
		// A missing or out-of-range start effect makes the whole cast event a no-op.
		if (!IsValidEffect(effectSet.startEffect, _effectIndex))
		{
			return;
		}

		// Per-target mode uses only BattleController.skillTargetTile. If there is no tile, nothing
		// plays, even when GetTargets has units.
		if (showEffectPattern == 1) // per target
		{
			if (BattleController.skillTargetTile)
			{
				if (BattleController.skillTargetTile.tileOnUnit) // tile have unit
				{
					// A Target effect plays on the tile's unit with the owner passed as the second
					// unit; otherwise it plays on the owner and is aimed at the tile unit only
					// when isTargetDir is set.
					if (effectSet.startEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target) // effect have target
					{
						Transform _trans = effectSet.startEffect[_effectIndex].Play(BattleController.skillTargetTile.tileOnUnit, true, Owner, true);
						if (isStoreDurationEffects == true)
							owner.StoreDurationEffects(_trans);
					}
					else // effect have no target
					{
						UnitBase _dirTarget = null;
						if (effectSet.startEffect[_effectIndex].isTargetDir == true) // set target direction
							_dirTarget = BattleController.skillTargetTile.tileOnUnit;
						Transform _trans = effectSet.startEffect[_effectIndex].Play(Owner, true, _dirTarget, true);

						if (isStoreDurationEffects == true)
							owner.StoreDurationEffects(_trans);
					}
				}
				else // tile have no unit
				{
					// With an empty tile, a Target effect is placed at the tile's transform, and
					// any other effect plays on the owner with no direction.
					if (effectSet.startEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target) // effect have target
					{
						Transform _trans = effectSet.startEffect[_effectIndex].Play(BattleController.skillTargetTile.trans, true, Owner, true);
						if (isStoreDurationEffects == true)
							owner.StoreDurationEffects(_trans);
					}
					else // effect have no target
					{
						Transform _trans = effectSet.startEffect[_effectIndex].Play(Owner, true, null, true);

						if (isStoreDurationEffects == true)
							owner.StoreDurationEffects(_trans);
					}
				}
			}
		}
		else // area
		{
			// Area mode plays one copy of the start effect per unit in GetTargets. For three
			// targets, that is three Play calls and, when storing is on, three stored transforms.
			List<UnitBase> _myTargets = GetTargets();

			// effect have target
			if (effectSet.startEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target)
			{
				if (_myTargets != null)
				{
					int _targetCount = _myTargets.Count;
					for (int i = 0; i < _targetCount; ++i)
					{
						Transform _trans = effectSet.startEffect[_effectIndex].Play(_myTargets[i], true, Owner, true);
						if (isStoreDurationEffects == true)
							owner.StoreDurationEffects(_trans);
					}
				}
			}
			else // effect have no target
			{
				if (_myTargets != null)
				{
					int _targetCount = _myTargets.Count;
					for (int i = 0; i < _targetCount; ++i)
					{
						UnitBase _dirTarget = null;
						if (effectSet.startEffect[_effectIndex].isTargetDir == true) // is target direction
							_dirTarget = _myTargets[i];

						Transform _trans = effectSet.startEffect[_effectIndex].Play(Owner, true, _dirTarget, true);
						if (isStoreDurationEffects == true)
							owner.StoreDurationEffects(_trans);
					}
				}
			}
		}
	}
	#endregion
	#endregion

	//----------------------------------------------------------------------- effect shoot
	#region effect shoot
	#region effect shoot calc
	private void FireNormalShot(int _effectIndex, List<UnitBase> _targets, bool _fakeShot = false)
	{
		// The projectile effect always spawns from the owner. The returned transform carries the
		// Projectile component that travels to the target.
		Transform _trans = effectSet.projectileEffect[_effectIndex].Play(Owner, true, null, true);
		//-------------------------------------------- hit move time synchronization timer
		if (_trans != null && _targets.Count > 0)
		{
			// Travel time in seconds is the effect's moveFrameCount divided by 30; for example, 45
			// frames give 1.5 seconds.
			float _hitDelayTime = (float)(effectSet.projectileEffect[_effectIndex].moveFrameCount) / 30f;
			Projectile _projectile = _trans.GetComponent<Projectile>();
			if (_projectile != null)
			{
				// A normal shot aims only at the first target. With an empty list the effect still
				// plays but OnFire is not called.
				_projectile.OnFire(this, _targets[0], _hitDelayTime, _effectIndex, _fakeShot);
				// Real shots raise owner.shootCount, while fake ones are kept in
				// fakeProjectileList so that the next effect hit can disable them.
				if (!_fakeShot)
					owner.shootCount++; // have to hit count when no fake shoot
				else
					fakeProjectileList.Add(_projectile);
			}
		}
	}
	#endregion
	#region effect shoot penetration
	/// <summary>
	/// A penetration shot takes no target. OnFirePenetration gets this skill and the travel time,
	/// and the shot is fired even when the target list is empty.
	/// </summary>
	private void FirePenetrationShot(int _effectIndex, bool _fakeShot = false)
	{
		Transform _trans = effectSet.projectileEffect[_effectIndex].Play(Owner, true, null, true);
		//-------------------------------------------- hit move time synchronization timer
		if (_trans != null)
		{
			float _hitDelayTime = (float)(effectSet.projectileEffect[_effectIndex].moveFrameCount) / 30f;
			Projectile _projectile = _trans.GetComponent<Projectile>();
			if (_projectile != null)
			{
				_projectile.OnFirePenetration(this, _hitDelayTime, _effectIndex, _fakeShot);
				if (!_fakeShot)
					owner.shootCount++; // have to hit count when no fake shoot
				else
					fakeProjectileList.Add(_projectile);
			}
		}
	}
	#endregion
	#region effect shoot Multi
	/// <summary>
	/// Spawns one projectile per target, each sent to its own unit. With four targets, a real
	/// volley adds 4 to owner.shootCount.
	/// </summary>
	private void FireMultiShot(int _effectIndex, List<UnitBase> _targets, bool _fakeShot = false)
	{
		Transform _trans = null;
		Projectile _projectile = null;
		for (int i = 0; i < _targets.Count; ++i)
		{
			_trans = effectSet.projectileEffect[_effectIndex].Play(Owner, true, null, true);
			//-------------------------------------------- hit move time synchronization timer
			if (_trans != null)
			{
				float _hitDelayTime = (float)(effectSet.projectileEffect[_effectIndex].moveFrameCount) / 30f;
				_projectile = _trans.GetComponent<Projectile>();
				if (_projectile != null)
				{
					_projectile.OnFire(this, _targets[i], _hitDelayTime, _effectIndex, _fakeShot);
					if (!_fakeShot)
						owner.shootCount++; // have to hit count when no fake shoot
					else
						fakeProjectileList.Add(_projectile);
				}
			}
		}
	}
	#endregion
	#region effect shoot main
	/// <summary>
	/// shot effect
	/// </summary>
	private void OnShoot(int _effectIndex)
	{
		// Fetched once and shared by the projectile branch and the area branch below.
		List<UnitBase> _targets = GetTargets();

		if (IsValidEffect(effectSet.projectileEffect, _effectIndex)) // launch effect
		{
			// Reading the prefab's Projectile component can throw when the prefab or the component
			// is missing. The catch reports which of the two was null to Bugsnag, and the shot
			// effect below still runs.
			try
			{
				GameObject _prefab = effectSet.projectileEffect[_effectIndex].prefab;
				Projectile _projectile = _prefab.GetComponent<Projectile>();
				Projectile.Type projectileType = _projectile.projectileType;
				// Dispatches on the prefab's projectile type; a type other than these three fires
				// nothing.
				if (projectileType == Projectile.Type.NormalShot)
				{
					FireNormalShot(_effectIndex, _targets);
				}
				else if (projectileType == Projectile.Type.PenetrationShot)
				{
					FirePenetrationShot(_effectIndex);
				}
				else if (projectileType == Projectile.Type.MultiShot)
				{
					FireMultiShot(_effectIndex, _targets);
				}
			}
			catch
			{
				GameObject _go = effectSet.projectileEffect[_effectIndex].prefab;
				if (_go == null)
				{
					Bugsnag.Notify(new InvalidOperationException("{0} : {1}".F("Dev Error Test", "{OnShoot : _go == null")));
				}
				else
				{
					Projectile _projectile = _go.GetComponent<Projectile>();
					if (_projectile == null)
					{
						Bugsnag.Notify(new InvalidOperationException("{0} : {1}".F("Dev Error Test", "{OnShoot : _proj == null")));
					}
				}
			}
		}
		// The shot (muzzle) effect follows the same tile rules as OnCast, but in area mode it
		// plays once, on or toward the first target only.
		if (IsValidEffect(effectSet.shotEffect, _effectIndex))
		{
			if (showEffectPattern == 1) // per target
			{
				if (BattleController.skillTargetTile)
				{
					if (BattleController.skillTargetTile.tileOnUnit) // tile have unit
					{
						if (effectSet.shotEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target)
						{
							effectSet.shotEffect[_effectIndex].Play(BattleController.skillTargetTile.tileOnUnit, true, Owner, true);
						}
						else // effect have no target
						{
							UnitBase _dirTarget = null;
							if (effectSet.shotEffect[_effectIndex].isTargetDir == true) // set target direction
								_dirTarget = BattleController.skillTargetTile.tileOnUnit;
							// The last Play argument is false in every no-target branch of the
							// shot effect and true in the Target branches.
							effectSet.shotEffect[_effectIndex].Play(Owner, true, _dirTarget, false);
						}
					}
					else // tile have no unit
					{
						if (effectSet.shotEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target) // effect have target
						{
							effectSet.shotEffect[_effectIndex].Play(BattleController.skillTargetTile.trans, true, Owner, true);
						}
						else // effect have no target
						{
							effectSet.shotEffect[_effectIndex].Play(Owner, true, null, false);
						}
					}
				}
			}
			else // area
			{
				// Both null and empty target lists skip the area shot effect.
				if (_targets != null)
				{
					if (_targets.Count > 0)
					{
						if (effectSet.shotEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target) // effect have target
						{
							effectSet.shotEffect[_effectIndex].Play(_targets[0], true, Owner, true);
						}
						else // effect have no target
						{
							UnitBase _dirTarget = null;
							if (effectSet.shotEffect[_effectIndex].isTargetDir == true) // have target direction
								_dirTarget = _targets[0];
							effectSet.shotEffect[_effectIndex].Play(Owner, true, _dirTarget, false);
						}
					}
				}
			}
		}
	}
	#endregion
	#region effect fake shoot main
	/// <summary>
	/// Same flow as OnShoot, but every projectile is fired as fake: it is not counted in shootCount
	/// and waits in fakeProjectileList. This path has no try/catch, so a prefab without a
	/// Projectile component throws here.
	/// </summary>
	private void OnFakeShoot(int _effectIndex)
	{
		List<UnitBase> _targets = GetTargets();

		if (IsValidEffect(effectSet.projectileEffect, _effectIndex)) // launch effect
		{
			Projectile.Type projectileType = effectSet.projectileEffect[_effectIndex].prefab.GetComponent<Projectile>().projectileType;
			if (projectileType == Projectile.Type.NormalShot)
			{
				FireNormalShot(_effectIndex, _targets, true);
			}
			else if (projectileType == Projectile.Type.PenetrationShot)
			{
				FirePenetrationShot(_effectIndex, true);
			}
			else if (projectileType == Projectile.Type.MultiShot)
			{
				FireMultiShot(_effectIndex, _targets, true);
			}
		}
		if (IsValidEffect(effectSet.shotEffect, _effectIndex))
		{
			if (showEffectPattern == 1) // per target
			{
				if (BattleController.skillTargetTile)
				{
					if (BattleController.skillTargetTile.tileOnUnit) // tile have unit
					{
						if (effectSet.shotEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target)
						{
							effectSet.shotEffect[_effectIndex].Play(BattleController.skillTargetTile.tileOnUnit, true, Owner, true);
						}
						else // effect have no target
						{
							UnitBase _dirTarget = null;
							if (effectSet.shotEffect[_effectIndex].isTargetDir == true) // have target direction
								_dirTarget = BattleController.skillTargetTile.tileOnUnit;
							effectSet.shotEffect[_effectIndex].Play(Owner, true, _dirTarget, false);
						}
					}
					else // tile have no unit
					{
						if (effectSet.shotEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target) // effect have target
						{
							effectSet.shotEffect[_effectIndex].Play(BattleController.skillTargetTile.trans, true, Owner, true);
						}
						else // effect have no target
						{
							effectSet.shotEffect[_effectIndex].Play(Owner, true, null, false);
						}
					}
				}
			}
			else // area
			{
				if (_targets != null && _targets.Count > 0)
				{
					if (effectSet.shotEffect[_effectIndex].specificTarget == ClientGameDefine.SelectTarget.Target) // effect have target
					{
						effectSet.shotEffect[_effectIndex].Play(_targets[0], true, Owner, true);
					}
					else // effect have no target
					{
						UnitBase _dirTarget = null;
						if (effectSet.shotEffect[_effectIndex].isTargetDir == true) // have target direction
							_dirTarget = _targets[0];
						effectSet.shotEffect[_effectIndex].Play(Owner, true, _dirTarget, false);
					}
				}
			}
		}
	}
	#endregion
	#endregion

	//----------------------------------------------------------------------- sound
	#region sound
	/// <summary>
	/// sound play ( sound event index base )
	/// </summary>
	public void OnPlaySkillSound(int _soundIdx)
	{
		if (fxSounds != null && fxSounds.Length > 0)
		{
			// Clamping keeps any index usable: with three clips, 5 plays clip 2 and -1 plays clip
			// 0.
			_soundIdx = Mathf.Clamp(_soundIdx, 0, fxSounds.Length - 1);
			SoundManager.Instance.PlayOneShot(fxSounds[_soundIdx], SoundManager.SoundType.Voice);
		}
	}
	/// <summary>
	/// hit sound play ( skill basic sound )
	/// </summary>
	public void OnPlaySkillHitSound(UnitBase _target, TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE _applyTarget)
	{
		// 0 selects the enemy hit sound and 1 selects our-side hit sound.
		int _defaultSoundIdx = 0;
		if (_applyTarget == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY)
		{
			_defaultSoundIdx = 0;
		}
		else if (_applyTarget == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALLIANCE)
		{
			// For alliance skills the sound depends on the target: a unit with the owner's
			// ObjectType gets our-side sound, and any other unit gets the enemy sound. Group types
			// other than ENEMY and ALLIANCE always use our-side sound.
			if (_target.ObjectType == owner.ObjectType)
			{
				_defaultSoundIdx = 1;
			}
			else
			{
				_defaultSoundIdx = 0;
			}
		}
		else
		{
			_defaultSoundIdx = 1;
		}

		if (_defaultSoundIdx == 0) // enemy hit sound
		{
			if (enemyHitSounds != null)
			{
				SoundManager.Instance.PlayOneShot(enemyHitSounds, SoundManager.SoundType.Voice);
			}
		}
		else // my hit sound
		{
			if (ourHitSounds != null)
			{
				SoundManager.Instance.PlayOneShot(ourHitSounds, SoundManager.SoundType.Voice);
			}
		}
	}
	#endregion

	//----------------------------------------------------------------------- hit effect
	#region hit effect
	public void OnHitOneTarget(UnitBase _target, int _effectIndex, HitType _hitType = HitType.ALL)
	{
		// Outside SkillTest mode, hits are ignored unless the battle is in its Battle phase.
		if (StageManager.Mode != SceneMode.SkillTest)
		{
			if (BattleController.Phase != BattlePhase.Battle)
			{
				return;
			}
		}

		if (_target == null)
		{
			return;
		}

		// The damage bit either revives a target reserved for revival, with the shared regen FX at
		// its current HP and start tile, or shows damage on a living target. Test battles compute
		// HP through NetworkCalculateHP instead of ShowHitValue.
		if ((_hitType & HitType.DAMAGE) > 0)
		{
			if (_target.State == UnitBase.UnitState.ReserveRevive)// 예약된 되살아남.
				_target.OnReviveWithFX(_target.Health.HP, (ushort)_target.startTile.idx, BattleController.Instance.commonRegenFX);
			else if (!_target.IsDead())
			{
				if (showHittingDmgFont)
				{
					if (StageManager.BattleType == ClientGameDefine.BattleType.Test)
						_target.Health.NetworkCalculateHP(owner, this);
					else
						_target.Health.ShowHitValue(owner, this);
				}
			}
		}

		// The hit sound plays for any motion hit. The damage motion plays only for ENEMY-group
		// skills, only on a living target that is not the owner.
		if ((_hitType & HitType.MOTION) > 0)
		{
			OnPlaySkillHitSound(_target, skillGroupType);
			if (skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY)
			{
				if (_target != owner)
				{
					if (!_target.IsDead())
					{
						_target.DoPlayDamageMotion();
					}
				}
			}
		}

		if ((_hitType & HitType.EFFECT) > 0)
		{
			// Pending fake projectiles are disabled and cleared at the first target's effect hit,
			// and that target then gets every hit effect, not just _effectIndex. In a multi-target
			// OnHitType call, later targets find the list empty and get only the indexed effect.
			if (fakeProjectileList.Count > 0) // sync fake projectile
			{
				for (int i = 0; i < fakeProjectileList.Count; ++i)
				{
					fakeProjectileList[i].DisableProjectile();
				}
				fakeProjectileList.Clear();

				for (int i = 0; i < effectSet.hitEffect.Length; ++i)
				{
					effectSet.hitEffect[i].Play(_target, true, Owner, true);

					// camera shake
					if (effectSet.hitEffect[i].cameraShake >= 0)
						OnCameraShaking(effectSet.hitEffect[i].cameraShake);
				}
			}
			else if (IsValidEffect(effectSet.hitEffect, _effectIndex)) // have no projectile
			{
				effectSet.hitEffect[_effectIndex].Play(_target, true, Owner, true);

				// camera shake
				if (effectSet.hitEffect[_effectIndex].cameraShake >= 0)
					OnCameraShaking(effectSet.hitEffect[_effectIndex].cameraShake);
			}
		}
	}

	#region effect hit
	/// <summary>
	/// on hitevent
	/// </summary>
	private void OnHit(int _effectIndex)
	{
		OnHitType(_effectIndex, HitType.ALL);
	}
	/// <summary>
	/// Runs OnHitOneTarget for each current target with the same flags, then does the
	/// once-per-event damage bookkeeping.
	/// </summary>
	private void OnHitType(int _effectIndex, HitType hitType = HitType.ALL)
	{
		List<UnitBase> _targets = GetTargets();

		int _numberOfTargets = _targets.Count;

		for (int i = 0; i < _numberOfTargets; i++)
		{
			// A null entry is skipped, so the remaining targets still get their hit.
			if (_targets[i] == null)
			{
				continue;
			}

			OnHitOneTarget(_targets[i], _effectIndex, hitType);
		}

		// attackHitCount drops by one per damage event, not per target: five targets hit by one
		// OnHitDamage still subtract 1.
		if ((hitType & HitType.DAMAGE) > 0)
		{
			owner.attackHitCount--;
			if (effectSet.additionalEffects != null && Owner != null)
			{
				int conditionalEffectLen = effectSet.additionalEffects.Length;
				for (int i = 0; i < conditionalEffectLen; ++i)
				{
					// Only additional effects marked Caster play here, on the owner; other entries
					// are left for their own triggers.
					if (effectSet.additionalEffects[i].specificTarget == ClientGameDefine.SelectTarget.Caster)
					{
						effectSet.additionalEffects[i].Play(Owner, true, null, true);
					}
				}
			}
		}
	}
	#endregion

	#region effect Hit - Effect only
	/// <summary>
	/// on hit effect event
	/// </summary>
	private void OnHitEffect(int _effectIndex)
	{
		OnHitType(_effectIndex, HitType.EFFECT);
	}
	#endregion

	#region effect Hit - Motion only
	/// <summary>
	/// on hit motion event
	/// </summary>
	private void OnHitMotion(int _effectIndex)
	{
		OnHitType(_effectIndex, HitType.MOTION);
	}
	#endregion

	#region effect Hit - Damage only 
	/// <summary>
	/// on hit damage event
	/// </summary>
	private void OnHitDamage(int _effectIndex)
	{
		OnHitType(_effectIndex, HitType.DAMAGE);
	}
	#endregion

	#region effect Hit - Motion & EFfect only (not damage)
	/// <summary>
	/// on hit motion&effect event
	/// </summary>
	private void OnHitEffect_Motion(int _effectIndex)
	{
		OnHitType(_effectIndex, HitType.EFFECT_MOTION);
	}
	#endregion

	#endregion

	//----------------------------------------------------------------------- camera shake
	#region camera shake
	public void OnCriticalHitCameraShake()
	{
		// Critical hits always use shake slot 0, and only when that slot exists and is set.
		if (cameraShake.Length > 0 && cameraShake[0] != null)
		{
			OnCameraShaking(0);
		}
	}

	/// <summary>
	/// camera shaking
	/// </summary>
	private void OnCameraShaking(int _shakeID)
	{
		// An index past the array end is ignored, so table values larger than the shake list do
		// nothing.
		if (_shakeID >= cameraShake.Length)
		{
			return;
		}

		if (Camera.main == null)
			return;

		// The shake player lives on the camera's parent. If the camera has no parent, a
		// "CameraShaker" object is created and the camera is reparented under it; later calls
		// reuse it.
		Transform _parent = Camera.main.transform.parent;
		if (_parent == null)
		{
			GameObject _newParent = new GameObject("CameraShaker");
			_parent = _newParent.transform;
			Camera.main.transform.parent = _parent;
		}
		CameraShakePlayer _shakePlayer = _parent.gameObject.GetComponent<CameraShakePlayer>();
		if (_shakePlayer == null)
			_shakePlayer = _parent.gameObject.AddComponent<CameraShakePlayer>();

		// Reuses the CameraShakePlayer already on the parent, or adds one the first time.
		_shakePlayer.Play(cameraShake[_shakeID]);
	}
	#endregion

	//----------------------------------------------------------------------- camera control
	#region etc - skill camera work
	/// <summary>
	/// comera control event
	/// </summary>
	private void OnCameraWork(int _index)
	{
		if (IsEnableSkillCameraEvent() == false)
			return;

		// Indexes at or past the array end are ignored. The player receives this skill and the
		// index along with the chosen camera work entry.
		if (cameraWork.Length <= _index)
			return;

		if (Camera.main == null)
			return;

		SkillCameraPlayer _player = Camera.main.gameObject.GetComponent<SkillCameraPlayer>();
		if (_player == null)
			_player = Camera.main.gameObject.AddComponent<SkillCameraPlayer>();

		_player.Play(cameraWork[_index], this, _index);
	}
	private void OnStopCameraWork()
	{
		if (Camera.main == null)
			return;

		// A player is added just to be stopped when none exists yet, so Stop always has a target.
		SkillCameraPlayer _player = Camera.main.gameObject.GetComponent<SkillCameraPlayer>();
		if (_player == null)
			_player = Camera.main.gameObject.AddComponent<SkillCameraPlayer>();

		_player.Stop();
	}
	#endregion

	#region etc - animal callback function - show/hide
	/// <summary>
	/// hide terrain
	/// </summary>
	private void OnHideTerrain()
	{
		if (IsEnableSkillCameraEvent())
		{
			if (Camera.main == null)
				return;

			// GetComponentsInChildren includes the main camera itself, so the culling change
			// reaches it and any child cameras. Hide passes true and the show handler passes
			// false.
			Camera[] _cams = Camera.main.GetComponentsInChildren<Camera>();
			foreach (Camera _cam in _cams)
			{
				ClientGameDefine.SetCameraCullingMask(_cam, "Land", true);
			}
		}
	}

	/// <summary>
	/// show terrain
	/// </summary>
	private void OnShowTerrain()
	{
		if (IsEnableSkillCameraEvent())
		{
			if (Camera.main == null)
				return;

			Camera[] _cams = Camera.main.GetComponentsInChildren<Camera>();
			foreach (Camera _cam in _cams)
			{
				ClientGameDefine.SetCameraCullingMask(_cam, "Land", false);
			}
		}
	}

	/// <summary>
	/// hide mapobject(obstacle, mapobject, item)
	/// </summary>
	private void OnHideMapObject()
	{
		if (IsEnableSkillCameraEvent())
		{
			if (Camera.main == null)
				return;
			// Both "Map_Object" and "Ignore Raycast" layers are hidden together and restored
			// together by OnShowMapObject.
			Camera[] _cams = Camera.main.GetComponentsInChildren<Camera>();
			foreach (Camera _cam in _cams)
			{
				ClientGameDefine.SetCameraCullingMask(_cam, "Map_Object", true);
				ClientGameDefine.SetCameraCullingMask(_cam, "Ignore Raycast", true);
			}
		}
	}

	/// <summary>
	/// show mapobject(obstacle, mapobject, item) 
	/// </summary>
	private void OnShowMapObject()
	{
		if (IsEnableSkillCameraEvent())
		{
			if (Camera.main == null)
				return;

			Camera[] _cams = Camera.main.GetComponentsInChildren<Camera>();
			foreach (Camera _cam in _cams)
			{
				ClientGameDefine.SetCameraCullingMask(_cam, "Map_Object", false);
				ClientGameDefine.SetCameraCullingMask(_cam, "Ignore Raycast", false);
			}
		}
	}
	#endregion

	#region etc - animal callback function - after image
	private void OnStartAfterImage(int _index)
	{
		// Both negative and too-large indexes are ignored before the after-image data is read.
		if (_index < 0 || afterImage.Length <= _index)
			return;

		AfterImageInfo _info = afterImage[_index];
		GameObject _model = Owner.model.gameObject;
		// The AfterImage component sits on the owner's model and is reused or added. Count,
		// interval and alpha must be copied before StartAfterImage runs.
		AfterImage _effect = _model.GetComponent<AfterImage>();

		if (_effect == null)
			_effect = _model.AddComponent<AfterImage>();

		_effect.imageCount = _info.imageCount;
		_effect.interval = _info.interval;
		_effect.alpha = _info.alpha;

		_effect.StartAfterImage(_info.afterImageType);
	}
	private void OnStopAfterImage()
	{
		GameObject _model = Owner.model.gameObject;
		AfterImage _effect = _model.GetComponent<AfterImage>();
		// Ends the after-image by calling DestroyThis on the component; a model without one is
		// left as is.
		if (_effect != null)
			_effect.DestroyThis();
	}
	#endregion

	#region etc - animal callback function - show/hide(Caster only, Target only)
	/// <summary>
	/// show skill target
	/// </summary>
	private void OnShowTarget()
	{
		// Target show/hide depends only on cameraWorking, not on the player's skill-event option.
		if (cameraWorking == false)
			return;

		BattleController.ShowUnit(true, ClientGameDefine.ShowTargetGroup.Targets, Owner, GetTargets());
	}

	/// <summary>
	/// hide skill target
	/// </summary>
	private void OnHideTarget()
	{
		if (cameraWorking == false)
			return;

		BattleController.ShowUnit(false, ClientGameDefine.ShowTargetGroup.Targets, Owner, GetTargets());
	}
	#endregion

	#region etc - animal callback function - main actor effect
	private void OnStartMainActorEffect(int _index)
	{
		if (mainActorEffect == null)
			return;
		if (mainActorEffect.Length <= _index || _index < 0)
			return;

		// Starts the effect, then registers every target's body and weapon renderers, plus the FX
		// transforms in its applyFXEffect groups, and finally the owner's renderers, as main
		// actors. After that it turns on the shader manager's main-actor flag.
		MainActorEffectInfo _info = mainActorEffect[_index];
		BattleController.Instance.GetMainActorEffect().StartEffect(_info);

		for (int i = 0; i < GetTargets().Count; ++i)
		{
			UnitBase _t = GetTargets()[i];

			// A null target ends the method here, so later targets, the owner's renderers and the
			// shader flag are all skipped.
			if (_t == null)
				return;

			Renderer[] _renderers = _t.model.renderNodes;
			foreach (Renderer _renderer in _renderers)
				BattleController.Instance.GetMainActorEffect().PushMainActor(_renderer.gameObject);
			_renderers = _t.model.weaponRenderNodes;
			foreach (Renderer _renderer in _renderers)
				BattleController.Instance.GetMainActorEffect().PushMainActor(_renderer.gameObject);

			foreach (List<Transform> fxGroup in _t.Health.applyFXEffect.Values)
				foreach (Transform fx in fxGroup)
				{
					if (fx != null)
						BattleController.Instance.GetMainActorEffect().PushMainActor(fx.gameObject);
				}
		}
		Renderer[] _initialRenderers = Owner.model.renderNodes;
		foreach (Renderer _renderer in _initialRenderers)
			BattleController.Instance.GetMainActorEffect().PushMainActor(_renderer.gameObject);
		_initialRenderers = Owner.model.weaponRenderNodes;
		foreach (Renderer _renderer in _initialRenderers)
			BattleController.Instance.GetMainActorEffect().PushMainActor(_renderer.gameObject);

		ShaderManager.Instance.activeMainActorEffect = true;
	}
	private void OnStopMainActorEffect(int _index)
	{
		if (mainActorEffect == null)
			return;

		if (mainActorEffect.Length <= _index || _index < 0)
			return;

		MainActorEffectInfo _info = mainActorEffect[_index];
		BattleController.Instance.GetMainActorEffect().StopEffect(_info);
		// Stopping clears the shader manager's flag regardless of which effect index was stopped.
		ShaderManager.Instance.activeMainActorEffect = false;
	}
	#endregion

	#region etc - animal callback function - camera orthographic control
	private void OnCameraWorkOrthoTransform(int _index)
	{
		if (IsEnableSkillCameraEvent() == false)
			return;

		if (Camera.main == null)
			return;

		SkillCameraPlayerOrtho _player = Camera.main.gameObject.GetComponent<SkillCameraPlayerOrtho>();
		if (_player == null)
			_player = Camera.main.gameObject.AddComponent<SkillCameraPlayerOrtho>();

		// Both ortho handlers reuse one SkillCameraPlayerOrtho on the main camera and pass this
		// skill with the index, so the player reads the matching array entry itself.
		_player.PlayTransform(this, _index);
	}
	private void OnCameraWorkOrthoSize(int _index)
	{
		if (IsEnableSkillCameraEvent() == false)
			return;

		if (Camera.main == null)
			return;

		SkillCameraPlayerOrtho _player = Camera.main.gameObject.GetComponent<SkillCameraPlayerOrtho>();
		if (_player == null)
			_player = Camera.main.gameObject.AddComponent<SkillCameraPlayerOrtho>();

		_player.PlaySize(this, _index);
	}
	#endregion

	#region etc - animal callback function - show/hide(Caster only, Target only)
	private void OnShowCaster()
	{
		// Showing or hiding the caster also toggles all overhead UI, which OnSkillStart and
		// OnSkillEnd toggle as well.
		BattleController.ShowUnit(true, ClientGameDefine.ShowTargetGroup.Caster, Owner, GetTargets());
		BattleController.ShowAllOverheadUI(true);
	}
	private void OnHideCaster()
	{
		BattleController.ShowUnit(false, ClientGameDefine.ShowTargetGroup.Caster, Owner, GetTargets());
		BattleController.ShowAllOverheadUI(false);
	}

	/// <summary>
	/// These two have no cameraWorking or option check; they always forward to
	/// BattleController.ShowUnit.
	/// </summary>
	private void OnShowOthers()
	{
		BattleController.ShowUnit(true, ClientGameDefine.ShowTargetGroup.Others, Owner, GetTargets());
	}
	private void OnHideOthers()
	{
		BattleController.ShowUnit(false, ClientGameDefine.ShowTargetGroup.Others, Owner, GetTargets());
	}
	#endregion



	#region etc - animal callback function - alpha blend
	/// <summary>
	/// Target 유닛에 알파블렌드 효과 적용
	/// </summary>
	private void OnAlphaBlendRaise()
	{
		List<UnitBase> _target = GetTargets();
		for (int i = 0; i < _target.Count; ++i)
		{
			UnitBase _t = _target[i];

			// Targets that are null or have no model are skipped, so the remaining ones still get
			// the effect.
			if (_t != null && _t.model != null)
				ShaderManager.Instance.AlphaBlendRaise(_t);
		}
	}

	/// <summary>
	/// Applies the given prefab's shader state to each target with a model;
	/// OnRestoreShaderStateTarget undoes it per target.
	/// </summary>
	private void OnApplyShaderStateTarget(GameObject prefab)
	{
		List<UnitBase> _target = GetTargets();
		for (int i = 0; i < _target.Count; ++i)
		{
			UnitBase _t = _target[i];

			if (_t != null && _t.model != null)
				ShaderManager.Instance.AddState(prefab, _t);
		}
	}

	private void OnRestoreShaderStateTarget()
	{
		List<UnitBase> _target = GetTargets();
		for (int i = 0; i < _target.Count; ++i)
		{
			UnitBase _t = _target[i];

			if (_t != null && _t.model != null)
				ShaderManager.Instance.RestoreState(_t);
		}
	}
	#endregion

	#region etc - animation callback function - look at target
	private void OnLookAtAnimation(int index)
	{
		// Needs a valid lookAtAnimation index and at least one target; otherwise the event is
		// ignored.
		if (index < 0 || index >= lookAtAnimation.Length)
			return;
		if (GetTargets().Count == 0)
			return;

		// The player component sits on this skill's own object, while the CharacterLookAt comes
		// from the owner's model.
		SkillLookAtTargetPlayer player = this.gameObject.GetComponent<SkillLookAtTargetPlayer>();
		if (player == null)
			player = this.gameObject.AddComponent<SkillLookAtTargetPlayer>();

		CharacterLookAt lookAt = owner.model.GetComponent<CharacterLookAt>();
		// Only the first target is used: its Link_Damage node is the point the look-at animation
		// locks onto.
		Transform defaultTrans = GetTargets()[0].GetLinkNode(ClientGameDefine.LinkNode.Link_Damage);
		Transform lockTrans = defaultTrans;

		player.PlayAnimation(lookAt, lookAtAnimation[index], lockTrans);
	}
	#endregion



	#endregion
}
