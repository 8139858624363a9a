/*
 * Instantiates a unit's skill and effect prefabs and hands them to the UnitBase on the same
 * object, then removes itself. CreateSkillPrefab builds the attacks, the active and passive
 * skills, the boss pattern phases for non-character units, then the event effects and move
 * effects. CreateAllFXPrefab does only the effect part. Both entry points set ownerUnit first, and
 * every other Create method relies on it being set. InitSkill either instantiates a prefab or
 * makes an empty object carrying a SkillBase. It parents the result under the unit and registers
 * it by its animation name.
 */
using UnityEngine;

public class SkillContainer : MonoBehaviour {
	public GameObject		promotionDirection;
	/// <summary>
	/// Set only by the two entry points. The Create methods dereference it without a check, so they
	/// are meant to run after it is set.
	/// </summary>
	private UnitBase		ownerUnit = null;
	
	public UnitSkillSet     skillSet;
	public Transform		eventSpawnFX;
	public Transform		eventDieFX;
	public Transform[]		eventPhaseFXSet;
	
	public UnitEffect[]		moveEffects;

#region Create Function
	public void CreateAllFXPrefab()
	{
		ownerUnit = gameObject.GetComponent<UnitBase>();
		if (ownerUnit == null) { Debug.LogError("Can't Found <UnitBase>"); return; }
		
		CreateSpawnFXSet();
		CreateDieFXSet();
		CreatePhaseFXSet();
		
		CreateMoveEffects();
		
		// Runs after all objects are handed to the unit, so each container is used once.
		Destroy(gameObject.GetComponent< SkillContainer >());
	}
	
	public void CreateSkillPrefab()
	{
		ownerUnit = gameObject.GetComponent<UnitBase>();
		if (ownerUnit == null) { Debug.LogError("Can't Found <UnitBase>"); return; }

		// Characters treat attack2 as optional. Other unit types always call InitSkill for it, so
		// a null attack2 yields an empty object named "attack02" with a bare SkillBase.
		if(ownerUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.CHARACTER)
		{
			InitSkill("attack01", skillSet.attack1);
			if(skillSet.attack2 != null)
			{
				InitSkill("attack02", skillSet.attack2);
			}
		}
		else
		{
			InitSkill("attack01", skillSet.attack1);
			InitSkill("attack02", skillSet.attack2);
			
			InitializePatternSkillData(FieldMonster.FIELD.Pattern1_Link);
			InitializePatternSkillData(FieldMonster.FIELD.Pattern2_Link);
			InitializePatternSkillData(FieldMonster.FIELD.Pattern3_Link);
			InitializePatternSkillData(FieldMonster.FIELD.Pattern4_Link);
			InitializePatternSkillData(FieldMonster.FIELD.Pattern5_Link);
		}
		
		
		InitSkill("skill01", skillSet.activeSkill1);
		InitSkill("skill02", skillSet.activeSkill2);
		InitSkill("skill03", skillSet.activeSkill3);
		InitSkill("skill04", skillSet.activeSkill4);
		
		InitSkill("passive01", skillSet.passiveSkill1);
		InitSkill("passive02", skillSet.passiveSkill2);
		
		CreateSpawnFXSet();
		CreateDieFXSet();
		CreatePhaseFXSet();
		
		CreateMoveEffects();
		
		Destroy(gameObject.GetComponent< SkillContainer >());
	}
	
	/// <summary>
	/// Maps a pattern link field to a phase number and its prefab array. Pattern1_Link and any
	/// other value fall through to phase 1. The phase row is read from the monster table by the
	/// unit's uniqueId. When that id is zero or less, an empty list is still passed to
	/// AddPatternSkillLists.
	/// </summary>
	void InitializePatternSkillData( FieldMonster.FIELD _patternLinkId )
	{
		Transform[] OwnerSkillset = skillSet.phase01_Skills;
		System.Text.StringBuilder skillAnimKeyName = new System.Text.StringBuilder();
		string skillAnimDefKeyName = "phase0{0}_skill0{1}";
		int Phase = 1;
		
		if(_patternLinkId == FieldMonster.FIELD.Pattern2_Link)
		{
			Phase = 2;
			OwnerSkillset = skillSet.phase02_Skills;
		}
		else if(_patternLinkId == FieldMonster.FIELD.Pattern3_Link)
		{
			Phase = 3;
			OwnerSkillset = skillSet.phase03_Skills;
		}
		else if(_patternLinkId == FieldMonster.FIELD.Pattern4_Link)
		{
			Phase = 4;
			OwnerSkillset = skillSet.phase04_Skills;
		}
		else if(_patternLinkId == FieldMonster.FIELD.Pattern5_Link)
		{
			Phase = 5;
			OwnerSkillset = skillSet.phase05_Skills;
		}

		int BossPatternId = 0;
		int PhaseId = ClientTableDataBaseDefine.Monster.GetintColumn(ownerUnit.uniqueId, _patternLinkId);
		
		System.Collections.Generic.List<SkillBase> patternSkillLists = new System.Collections.Generic.List<SkillBase>();
		if(PhaseId > 0)
		{
			for(int iter=0; iter < OwnerSkillset.Length; ++iter)
			{
				if(OwnerSkillset[iter] != null)
				{
					//Create
					skillAnimKeyName.Remove(0, skillAnimKeyName.Length);
					// For example, phase 3 with iter 1 gives "phase03_skill02". The literal "0"
					// means slot 10 would give "phase03_skill010".
					skillAnimKeyName.AppendFormat(skillAnimDefKeyName, Phase, iter + 1);
					// The first slot takes its id from Pattern_Normal1_SkillNo; every later slot
					// reads the Pattern_Skill1_Link column of the same row.
					if(iter == 0)
					{
						BossPatternId = ClientTableDataBaseDefine.MONSTER_TYPEMonster_Boss_Pattern.GetIntColumn(PhaseId, FieldBossPattern.FIELD.Pattern_Normal1_SkillNo);
					}
					else
					{
						BossPatternId = ClientTableDataBaseDefine.MONSTER_TYPEMonster_Boss_Pattern.GetIntColumn(PhaseId, FieldBossPattern.FIELD.Pattern_Skill1_Link);
					}
					
					// Null slots are skipped, so the list holds only built skills, while names
					// still follow slot positions.
					SkillBase skillbase = InitSkill(skillAnimKeyName.ToString(), OwnerSkillset[iter], BossPatternId);
					patternSkillLists.Add(skillbase);
				}
			}
		}
		
		ownerUnit.AddPatternSkillLists(patternSkillLists);
	}
	
	public void CreateMoveEffects()
	{
		// Each effect is reserved, handed to the unit's list, and then cleared from this array so
		// only the unit holds it.
		for(int iter=0; iter < moveEffects.Length; ++iter)
		{
			moveEffects[iter].ReserveCreateUnitEffect();
			ownerUnit.moveEffects.Add(moveEffects[iter]);
			
			moveEffects[iter] = null;
		}
	}


#endregion Create Function

	public void CreateSpawnFXSet()
	{
		// The spawn effect is optional. When present, it is instantiated at the origin, parented
		// under the unit, and the unit is put into the Spawn battle event state.
		if(eventSpawnFX == null) return;

		Transform tmp = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(eventSpawnFX, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as Transform;
		tmp.parent = ownerUnit.Trans;
		
		ownerUnit.eventSpawnFX = tmp.GetComponent<SkillBase>();
		ownerUnit.eventSpawnFX.InitOwner(ownerUnit);
		
		ownerUnit.eventSpawnFX.InitEffectResources();
		ownerUnit.eventSpawnFX.animName = "respawn";
		ownerUnit.SetBattleEventState(UnitBase.BattleEventState.Spawn);
	}

	public void CreateDieFXSet()
	{
		if(eventDieFX == null) return;
		
		Transform tmp = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(eventDieFX, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as Transform;
		tmp.parent = ownerUnit.Trans;
		
		ownerUnit.eventDieFX = tmp.GetComponent<SkillBase>();
		ownerUnit.eventDieFX.InitOwner(ownerUnit);
		
		ownerUnit.eventDieFX.InitEffectResources();
		ownerUnit.eventDieFX.animName = "dead";
	}
	
	
	public void CreatePhaseFXSet()
	{
		// The unit's list is cleared first, so calling this again does not duplicate phase
		// effects.
		ownerUnit.eventPhaseFX.Clear();
		
		if(eventPhaseFXSet.Length > 0)
		{
			int evtLen = eventPhaseFXSet.Length;
			Transform tmp = null;
			SkillBase s = null;
			for(int ix=0; ix < evtLen; ix++)
			{
				tmp = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(eventPhaseFXSet[ix], Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as Transform;
				tmp.parent = ownerUnit.Trans;
				
				s = tmp.GetComponent<SkillBase>();
				s.InitOwner(ownerUnit);
				s.InitEffectResources();

				// Index 0 plays "phase02" through index 3 "phase05"; a fifth or later entry keeps
				// the animName its prefab already has.
				if(ix == 0) s.animName = "phase02"; else if(ix == 1) s.animName = "phase03";
				else if(ix == 2) s.animName = "phase04"; else if(ix == 3) s.animName = "phase05";
				
				ownerUnit.eventPhaseFX.Add(s);
			}
		}
	}

#region Inner Function
	/// <summary>
	/// Returns null without a unit. The _skillIdx override is applied before InitSkillData, so
	/// pattern skills initialise with the table id. Effect resources load only for ACTIVE skills
	/// that AddSkillObjectList accepts.
	/// </summary>
	public SkillBase InitSkill (string _name, Transform _prefab, int _skillIdx = 0)
	{
		if(ownerUnit == null) return null;
		
		Transform tmp = null;
		SkillBase skill = null;
		if(_prefab)
		{
			tmp = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(_prefab, ownerUnit.transform.position, Quaternion.identity, SafeInstantiater.InstantiateType.None) as Transform;
			skill = tmp.GetComponent< SkillBase >();
		}
		else
		{
			GameObject go = new GameObject(_name);
			skill = (SkillBase)go.AddComponent(typeof(SkillBase));
			tmp = go.transform;
		}
		
		// The prefab case spawns at the unit's position, while the empty-object case starts at the
		// origin; both end up as children of the unit.
		tmp.parent = ownerUnit.transform;
		
		if(_skillIdx > 0) skill.uSkillID = (uint)_skillIdx;
		skill.InitSkillData(ownerUnit);
		
		skill.animName = _name;
		if( ownerUnit.AddSkillObjectList(_name, skill) == true )
		{
			if(skill.skillType == TypeSKILLSKILL.SKILL_SKILL.ACTIVE)
			{
				skill.InitEffectResources();
			}
		}

		return skill;
	}
#endregion Inner Function

	/// <summary>
	/// Unit skill set.
	/// </summary>
	[System.Serializable]
	public class UnitSkillSet
	{
		public Transform	attack1;
		public Transform	attack2;

		public Transform	activeSkill1;
		public Transform	activeSkill2;
		public Transform	activeSkill3;
		public Transform	activeSkill4;
		
		public Transform	passiveSkill1;
		public Transform	passiveSkill2;

		/// <summary>
		/// Each phase array is indexed by slot. Slot n of phase P is registered as
		/// "phase0P_skill0n".
		/// </summary>
		public Transform[]  phase01_Skills;
		public Transform[]  phase02_Skills;
		public Transform[]  phase03_Skills;
		public Transform[]  phase04_Skills;
		public Transform[]  phase05_Skills;
	}
}
