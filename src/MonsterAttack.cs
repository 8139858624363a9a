/*
 * Builds the skill effect objects a monster needs, one coroutine at a time, from the skill IDs in
 * its Monster table row. Counter, on-attack and command skills come first. The skills of each boss
 * pattern follow, and each is also tagged with its pattern slot and an animation name. Finally the
 * SkillContainer and the crowd-control manager build their effect prefabs.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class MonsterAttack : UnitAttack {
	/// <summary>
	/// Each CreateSkillFxSet call is awaited before the next one starts, so skills are built in the
	/// order below, and every skill is built at level 1.
	/// </summary>
	override public IEnumerator CreateSkillPrefabs()
	{
		currentSkill			= null;
		int _skillLevel			= 1;
		uint _skillID			= 0;

		// 配置されているスキル生成
		// 配置のは纏められない事
		
		// カウンタースキル
		_skillID = ClientTableDataBaseDefine.Monster.GetUINTColumn( me.uniqueId, FieldMonster.FIELD.COUNTER_SKILL_ID );
		if( _skillID > 0 ) {
			yield return StartCoroutine( CreateSkillFxSet( _skillID, _skillLevel, true ) );
		}
		
		// 攻撃時のスキル
		_skillID = ClientTableDataBaseDefine.Monster.GetUINTColumn( me.uniqueId, FieldMonster.FIELD.ON_ATTACK_SKILL_ID );
		if( _skillID > 0 ) {
			yield return StartCoroutine( CreateSkillFxSet( _skillID, _skillLevel, true ) );
		}
		// コマンドスキル全部
		int i = 0;
		// The four command skill columns are consecutive enum values starting at COMMAND_SKILL_ID,
		// so adding i selects the i-th one; a zero ID skips that slot.
		for( i = 0; i < 4; ++i ) {
			_skillID = ClientTableDataBaseDefine.Monster.GetUINTColumn( me.uniqueId, (FieldMonster.FIELD)(FieldMonster.FIELD.COMMAND_SKILL_ID + i) );
			
			if( _skillID <= 0 ) {
				continue;
			}
			
			yield return StartCoroutine( CreateSkillFxSet( _skillID, _skillLevel, false ) );
		}
		
		// pattern用のスキル生成
		string _aniName				= "phase0{0}_skill0{1}";
		StringBuilder _sb			= new StringBuilder();
		
		int patternId				= 0;
		uint patternSkillId01		= 0;
		uint patternSkillId02		= 0;
		for( i = (int)FieldMonster.FIELD.PATTERN01; i <= (int)FieldMonster.FIELD.PATTERN05; ++i ) {
			patternId	= ClientTableDataBaseDefine.Monster.GetintColumn( me.uniqueId, (FieldMonster.FIELD)i );
			
			if( patternId == 0 ) {
				continue;
			}
			
			// スキルのview
			patternSkillId01	= (uint)ClientTableDataBaseDefine.MONSTER_TYPEMonster_Boss_Pattern.GetIntColumn( patternId, FieldBossPattern.FIELD.PATTERN_SKILL_ID01 );
			patternSkillId02	= (uint)ClientTableDataBaseDefine.MONSTER_TYPEMonster_Boss_Pattern.GetIntColumn( patternId, FieldBossPattern.FIELD.PATTERN_SKILL_ID02 );
			
			// patternId changes here from the boss pattern row ID to the zero-based slot:
			// PATTERN03 gives 2, so its skills get patternIdx 2 and the animations phase03_skill01
			// and phase03_skill02.
			patternId = i - (int)FieldMonster.FIELD.PATTERN01;
			
			// 01
			if( patternSkillId01 > 0 ) {
				yield return StartCoroutine( CreateSkillFxSet( patternSkillId01, _skillLevel, false ) );
				
				// When currentSkill is set after the coroutine ends, that skill is tagged with
				// this pattern slot and its animation name.
				if( currentSkill ) {
					currentSkill.patternIdx = patternId;
					_sb.Remove( 0, _sb.Length );
					_sb.AppendFormat( _aniName, currentSkill.patternIdx + 1, 1 );
					currentSkill.animName = _sb.ToString();
				}
			}
			
			// 02
			if( patternSkillId02 > 0 ) {
				yield return StartCoroutine( CreateSkillFxSet( patternSkillId02, _skillLevel, false ) );
				
				if( currentSkill ) {
					currentSkill.patternIdx = patternId;
					_sb.Remove( 0, _sb.Length );
					_sb.AppendFormat( _aniName, currentSkill.patternIdx + 1, 2 );
					currentSkill.animName = _sb.ToString();
				}
			}
		}
		
		currentSkill = null;
	 	
		SkillContainer _skillContainer	= gameObject.GetComponent<SkillContainer>();
		if( _skillContainer ) {
			_skillContainer.CreateAllFXPrefab();
		}
		
		CrowdControlFXManager.Instance.CreateAllFxSet( me );
	} // end CreateSkillPrefabs()
}
