/*
 * Configures a monster unit from the Monster and MonsterStat tables and connects it to the battle
 * core. Initialize and CreateUnit both read type and attribute from the table, attach health, AI,
 * movement and attack components chosen by monster type, and start loading the model if none
 * exists. SetUnitStatus fills totalStatus through SetStat and then registers the unit with
 * DllBattleCore. Death and revival update the core, the health component, the tile and
 * BattleController together. The dodge, critical and block checks roll against status percentages.
 */
using UnityEngine;
using System;
using System.Collections;

public class MonsterController : UnitBase {
	public bool					isActiveTile		= false;
	/// <summary>
	/// Defaults to 1x1 and is overwritten from the MAP_GRIP_SIZE column in BattleCoreDllAddUnit
	/// before it is passed to the battle core.
	/// </summary>
	public TypeMONSTERTILESIZE.MONSTER_TILE_SIZE monsterTileSize= TypeMONSTERTILESIZE.MONSTER_TILE_SIZE.sizeS1x1;
	
	// ClientMonsterから呼ばれる
	public static void SetStat(int unitID, ref int[] _stat, int unitLV = 1) {
		// Fills _stat in place only when unitID exists in the Monster table; otherwise the array
		// is left untouched, and it must be long enough for every UNIT_STATUS index written. HP,
		// attack, defense and special attack use (level - 1) * per-level column + base column,
		// truncated to int. Level 5 with HIT_POINT 100 and HIT_POINT_LV 12.5 gives 4 * 12.5 + 100
		// = 150, while levels 1 and below give the base value. The remaining stats, including the
		// five attribute rates, are copied as stored with no level scaling.
		if( ClientTableDataBaseDefine.Monster.Check( unitID ) ) {		
			float lv	= Mathf.Max( 0, unitLV-1 );
			float _value	= 0.0f;
			float _lvValue	= 1f;
			
			_value		= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.HIT_POINT );
			_lvValue	= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.HIT_POINT_LV );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.HP]			= (int)(lv * _lvValue + _value);
			
			_value		= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.ATTACK );
			_lvValue	= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.ATTACK_LV );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.ATTACK]		= (int)(lv * _lvValue + _value);

			_value		= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.DEFENCE );
			_lvValue	= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.DEFENCE_LV );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.DEFENSE]		= (int)(lv * _lvValue + _value);

			_value		= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.SPECIAL_ATTACK );
			_lvValue	= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.SPECIAL_ATTACK_LV );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.SPECIAL_ATTACK]	= (int)(lv * _lvValue + _value);
					
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.SPEED]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.AGILITY );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.MOVE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.MOVE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.STRIKING_RANGE]	= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.STRIKING_RANGE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.STUN_RESISTANCE_RATE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.STUN_RESISTANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.CRITICAL]	= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.CRITICAL_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.PARALYSIS_RESISTANCE_RATE]	= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.PARALYSIS_RESISTANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.SLOW_RESISTANCE_RATE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.SLOW_RESISTANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.CONFUSE_RESISTANCE_RATE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.CONFUSE_RESISTANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.DODGE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.AVOIDANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.BLOCK]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.BLOCK_RATE );
		
			//---------------------------------------------------
			// 属性耐性
			//---------------------------------------------------
			// 火
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.FIRE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_FIRE_ATTRIBUTE_RATE );
			// 風
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.WIND]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_WIND_ATTRIBUTE_RATE );
			// 水
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.WATER]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_WATER_ATTRIBUTE_RATE );
			// 闇
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.DARK]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_DARK_ATTRIBUTE_RATE );
			// 光
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.LIGHT]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_LIGHT_ATTRIBUTE_RATE );
		}
	} // end static void SetStat( int unitID, ref int[] _stat, int unitLV = 1 )
	
	// ClientMonsterから呼ばれる
	public static void SetStat(int unitID, ref float[] _stat, int unitLV = 1)
	{
		// Uses the same table reads and formula as the int overload, but the scaled stats stay
		// fractional: level 5 with ATTACK 20 and ATTACK_LV 1.5 stores 26.0. unitLV is reused as
		// the level step, so from here on it holds level minus one, at least 0.
		if( ClientTableDataBaseDefine.Monster.Check( unitID ) ) {	
			unitLV = Mathf.Max( 0, unitLV-1 );
			float _value	= 0.0f;
			float _lvValue	= 1f;
			
			_value		= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.HIT_POINT );
			_lvValue	= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.HIT_POINT_LV );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.HP]			= (unitLV * _lvValue) + _value;
			
			_value		= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.ATTACK );
			_lvValue	= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.ATTACK_LV );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.ATTACK]		= (unitLV * _lvValue) + _value;

			_value		= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.DEFENCE );
			_lvValue	= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.DEFENCE_LV );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.DEFENSE]		= (unitLV * _lvValue) + _value;

			_value		= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.SPECIAL_ATTACK );
			_lvValue	= ClientTableDataBaseDefine.MonsterStat.GetFloatColumn( unitID, FieldMonsterStat.FIELD.SPECIAL_ATTACK_LV );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.SPECIAL_ATTACK]	= (unitLV * _lvValue) + _value;
					
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.SPEED]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.AGILITY );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.MOVE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.MOVE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.STRIKING_RANGE]	= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.STRIKING_RANGE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.STUN_RESISTANCE_RATE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.STUN_RESISTANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.CRITICAL]	= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.CRITICAL_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.PARALYSIS_RESISTANCE_RATE]	= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.PARALYSIS_RESISTANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.SLOW_RESISTANCE_RATE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.SLOW_RESISTANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.CONFUSE_RESISTANCE_RATE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.CONFUSE_RESISTANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.DODGE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.AVOIDANCE_RATE );
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.BLOCK]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.BLOCK_RATE );
		
			//---------------------------------------------------
			// 属性耐性
			//---------------------------------------------------
			// 火
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.FIRE]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_FIRE_ATTRIBUTE_RATE );
			// 風
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.WIND]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_WIND_ATTRIBUTE_RATE );
			// 水
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.WATER]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_WATER_ATTRIBUTE_RATE );
			// 闇
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.DARK]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_DARK_ATTRIBUTE_RATE );
			// 光
			_stat[(int)TypeUNITSTATUS.UNIT_STATUS.LIGHT]		= ClientTableDataBaseDefine.MonsterStat.GetintColumn( unitID, FieldMonsterStat.FIELD.ATTACK_LIGHT_ATTRIBUTE_RATE );
		}
	} // end static void SetStat( int unitID, ref float[] _stat, int unitLV = 1 )
	
	//----------------------------------------------------------------------------------------
	public override void BattleCoreDllAddUnit() {
		// Tile size is read first because it is one of the values passed to AddHero, and it stays
		// on monsterTileSize.
		monsterTileSize = (TypeMONSTERTILESIZE.MONSTER_TILE_SIZE)ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.MAP_GRIP_SIZE );
		// Range and distance columns are narrowed to byte, so table values above 255 or below 0
		// wrap around.
		DllBattleCore.Core.AddHero(
				battleId, uniqueId, (byte)unitType, teamIndex,
				(byte)(int)ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.ATTACK_RANGE ),
				(byte)ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.COUNTER_INTERCEPT_DISTANCE ),
				(byte)(int)ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.RETREAT_DISTANCE ),
				(byte)monsterTileSize, (byte)attributeType
			);

		// Once the unit exists in the core, every status index from 0 up to MAX - 1 is sent with
		// the value GetStatusValue returns.
		for( int i = 0; i < (int)TypeUNITSTATUS.UNIT_STATUS.MAX; ++i ) {
			DllBattleCore.Core.SetHeroTotalState( battleId, (byte)i, GetStatusValue( (TypeUNITSTATUS.UNIT_STATUS)i ) );
		}
		
		// Only test battles hand this unit to the core's AI controller.
		if( StageManager.BattleType == ClientGameDefine.BattleType.Test ) {
			DllBattleCore.Core.SetAIController( battleId );
		}
	}
	
	/// <summary>
	/// Sets up a unit whose uniqueId is already assigned: rank, type and attribute come from its
	/// Monster row, and the layer follows the current objectType, which this method does not
	/// change. Component setup matches Initialize. Size M gets BossAI and BossAttack and no
	/// movement. Other types get UnitMovement and UnitAI, plus MonsterAttack unless the type is
	/// size D. The model loads only if none is present.
	/// </summary>
	public override void CreateUnit() {
		onItemDrop			= false;
		starRank			= (ushort)ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.RARE );
		unitType			= (TypeMONSTERTYPE.MONSTER_TYPE)ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.MONSTER_TYPE );
		
		ClientGameDefine.Setlayer( this.gameObject, LayerMask.NameToLayer( objectType.ToString() ) );
		
		// 属性
		attributeType = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.ATTRIBUTE );
		
		// health
		if( health == null ) {
			health = gameObject.AddComponent<UnitHealth>();
		}
		// Init runs on every call, so a repeat call re-initialises the existing component instead
		// of adding another; the AI, movement and attack components below follow the same pattern.
		health.Init( this );
		
		if( unitType == TypeMONSTERTYPE.MONSTER_TYPE.sizeM ) {
			if( ai == null ) {
				ai = gameObject.AddComponent<BossAI>();
			}
			ai.Init( this );
			
			// attack
			if( attack == null ) {
				attack = gameObject.AddComponent<BossAttack>();
			}
			attack.Init( this );
		}
		else {
			// movement
			if( movement == null ) {
				movement = gameObject.AddComponent<UnitMovement>();
			}
			movement.Init( this );
			
			// ai
			if( ai == null ) {
				ai = gameObject.AddComponent<UnitAI>();
			}
			ai.Init( this );
			
			// attack
			if( unitType != TypeMONSTERTYPE.MONSTER_TYPE.sizeD ) {
				if( attack == null ) {
					attack = gameObject.AddComponent<MonsterAttack>();
				}
				// 共用になってしまったので、もうせっとする
				attack.Init( this );
			}
		}
		if( model == null ) {
			StartCoroutine( LoadModel() );
		}
	} // end void CreateUnit()
	
	/// <summary>
	/// Unlike CreateUnit, this takes the unit ID directly and marks the object as Enemy. It sets
	/// the layer, type and attribute before base.Initialize, so these already hold table values
	/// when the base runs. The component setup after that is the same as in CreateUnit.
	/// </summary>
	public override void Initialize( int _unitID, uint _level ) {
		unitType			= (TypeMONSTERTYPE.MONSTER_TYPE)ClientTableDataBaseDefine.Monster.GetintColumn( _unitID, FieldMonster.FIELD.MONSTER_TYPE );
		objectType			= ClientGameDefine.ObjectType.Enemy;
		ClientGameDefine.Setlayer( this.gameObject, LayerMask.NameToLayer( objectType.ToString() ) );
		
		// 属性
		attributeType		= (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Monster.GetintColumn( _unitID, FieldMonster.FIELD.ATTRIBUTE );
		
		// ベース初期化
		base.Initialize( _unitID, _level );

		// health
		if( health == null ) {
			health = gameObject.AddComponent<UnitHealth>();
		}
		health.Init( this );
		
		if( unitType == TypeMONSTERTYPE.MONSTER_TYPE.sizeM ) {
			if( ai == null ) {
				ai = gameObject.AddComponent<BossAI>();
			}
			ai.Init( this );
			
			// attack
			if( attack == null ) {
				attack = gameObject.AddComponent<BossAttack>();
			}
			attack.Init( this );
		}
		else {
			// movement
			if( movement == null ) {
				movement = gameObject.AddComponent<UnitMovement>();
			}
			movement.Init( this );
			
			// ai
			if( ai == null ) {
				ai = gameObject.AddComponent<UnitAI>();
			}
			ai.Init( this );
			
			// attack
			if( unitType != TypeMONSTERTYPE.MONSTER_TYPE.sizeD ) {
				if( attack == null ) {
					attack = gameObject.AddComponent<MonsterAttack>();
				}
				// 共用になってしまったので、もうせっとする
				attack.Init( this );
			}
		}
		if( model == null ) {
			StartCoroutine( LoadModel() );
		}
	}
	
	protected override IEnumerator LoadModel()
	{
		// Both names come from the Monster row; InstanceModel is the callback the asset bundle
		// manager gets for the loaded model.
		string bundleName	= ClientTableDataBaseDefine.Monster.GetStringColumn( uniqueId, FieldMonster.FIELD.PREFAB_AB_NAME, false );
		string modelName	= ClientTableDataBaseDefine.Monster.GetStringColumn( uniqueId, FieldMonster.FIELD.PREFAB_NAME, false );
		
		yield return StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(	bundleName,
															modelName,
															new ABFunction( InstanceModel ),
															SafeInstantiater.InstantiateType.Unit,
															true,
															ABLoadingType.None ) );
	} // end IEnumerator LoadModel()
  
	protected override void SetUnitStatus()
	{
		// Nothing is set when the ID is missing from the Monster table or the scene is in
		// SkillTest mode, so such units are not registered with the battle core here. Stats are
		// filled before registration because BattleCoreDllAddUnit sends status values to the core.
		if( ClientTableDataBaseDefine.Monster.Check( uniqueId ) == true ) {
			if( StageManager.Mode != SceneMode.SkillTest ) {
				SetStat(uniqueId, ref totalStatus, (int)level);
				BattleCoreDllAddUnit();
			}
		}
	} // end void SetUnitStatus()

	override public IEnumerator CreateOverheadUIGauge()
	{
		// Loads the enemy health gauge prefab from the battle UI bundle, and CreateGauge receives
		// the result.
		yield return StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(	"ui/battleui.abd",
														"EnemyHealthGauge",
														new ABFunction( CreateGauge ),
														SafeInstantiater.InstantiateType.UI,
														true,
														ABLoadingType.None ) );
	} // end IEnumerator CreateOverheadUIGauge()
	
	/// <summary>
	/// Callback for the bundle loader: a null object only logs an error, and true is returned in
	/// both cases. The gauge shows the attribute mark and, except for size D monsters, a class mark
	/// taken from ATTACK_RANGE.
	/// </summary>
	private bool CreateGauge( UnityEngine.Object obj, string abName ) {
		GameObject healthGauge	= ((GameObject)obj);
		
		if( healthGauge == null ) {
			Debug.LogError( "Unit Overhead UI Load Error!" );
		}
		else {
			overheadGauge = healthGauge.GetComponent<OverheadGauge>();
			overheadGauge.SetOwner( this );
			overheadGauge.SetAttributeMark( ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.ATTRIBUTE ) );

			if( unitType != TypeMONSTERTYPE.MONSTER_TYPE.sizeD ) {
				overheadGauge.SetClassMark( ClientTableDataBaseDefine.Monster.GetintColumn( uniqueId, FieldMonster.FIELD.ATTACK_RANGE ) );
			}
		}
		return true;
	}
			
	/// <summary>
	/// Revives the unit with _hp. The core and the health component get the HP first, dmgAfterHP is
	/// reset to -1, and the unit is placed on _tile keeping its current yaw. It is activated only
	/// after _delay seconds, then shows its gauge, rejoins its team and returns to idle.
	/// </summary>
	public override IEnumerator OnRevive( int _hp, MapNavTile _tile, float _delay ) {
		DllBattleCore.Core.SetHeroHp( battleId, _hp );
		health.HP	= _hp;
		health.dmgAfterHP	= -1;
		
		SetTilePosition( _tile, trans.eulerAngles.y );

		yield return new WaitForSeconds( _delay );

		gameObject.SetActive( true );
		// 復活してすぐにHPゲージが表示されるようにします。
		if (overheadGauge != null)
		{
			overheadGauge.gameObject.SetActive(true);
		}
		health.OnUpdateHPGauge();
		
		BattleController.Instance.AddTeamUnit( this );
		
		// Ragdoll physics turned on at death is switched off so the model is driven by animation
		// again.
		if( model.ragdoll ) {
			model.ragdoll.ActiveRagdoll( false, Vector3.zero );
		}
		
		ShaderManager.Instance.RestoreState( this, false );
		
		state = UnitState.None;
        // AlwaysAnimate lets the idle start even while renderers are culled; after 0.2 seconds,
        // culling goes back to BasedOnRenderers.
        modelAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
		DoIdle(0.1f, "battlestand");
		
		yield return new WaitForSeconds(0.2f);
        modelAnimation.cullingType = AnimationCullingType.BasedOnRenderers;
	} // end IEnumerator OnRevive( int _hp, MapNavTile _tile, float _delay )

	/// <summary>
	/// From battle phase 5 onward the call is ignored, and a unit already Dead returns right after
	/// DamageEffect is stopped. A non-instant death only sets HP to 0 and leaves state, core and
	/// team untouched. An instant death clears effects, buffs and crowd control and marks the unit
	/// dead in the core. It then plays the ragdoll or the dead clip, frees the tile, leaves the
	/// turn order and team, hides the gauge and starts DeadEffect.
	/// </summary>
	public override void OnDead( Vector3 _attackerPos, bool _instantDead ) {
		if( (int)BattleController.Phase >= 5 ) {
			return;
		}
		
		StopCoroutine( "DamageEffect" );
		
		if (state == UnitState.Dead) {
			return;
		}
		health.HP		= 0;

		if( false == _instantDead ) {
			return;
		}
		
		health.RemoveApplyFXEffect( true );

		health.ClearBuff();
		health.ClearCC();

		state = UnitState.Dead;
		DllBattleCore.Core.ProcessDie(battleId);

		// シャドー
		model.ShowShadow( false );
		
		// レイドールを優先
		Vector3 modelToTarget = ( trans.position - _attackerPos ).normalized;
		// The direction points from the attacker to the monster, and the ragdoll launches along it
		// with force 100 when IsCheckRagdoll allows; otherwise the dead clip plays if the model
		// has one.
		if( model.ragdoll != null && IsCheckRagdoll( modelToTarget ) ) {
			model.ragdoll.ActiveRagdoll( true, modelToTarget * 100.0f );
		}
		else if( modelAnimation != null && modelAnimation.GetClip( "dead" ) != null ) {
			modelAnimation.Play( "dead" );
		}
		
		
		PlayVoice( VoiceType.Die, 0 );
		
		// 所属していたタイルの情報をクリア
		if( currentTile ) {
			currentTile.tileOnUnit = null;
		}
		
		if( BattleController.Instance ) {
			BattleController.Instance.RemoveTurnOrderUnits( this );
			
			BattleController.Instance.RemoveTeamUnit( this );
		}
		
		if (overheadGauge != null) {
			overheadGauge.gameObject.SetActive(false);
		}

		// Waits for the dead clip length, or no time when the model has no dead clip.
		StartCoroutine("DeadEffect", GetAnimationLength("dead"));
	}

	/// <summary>
	/// Started by DoPlayDamageMotion with the damage clip length; once that time has passed,
	/// PlayCrowdControlAnimation is called.
	/// </summary>
	protected override IEnumerator DamageEffect( float damageAnimTime ) {
		yield return new WaitForSeconds( damageAnimTime );
		
		PlayCrowdControlAnimation( 0.0f );
	} // end IEnumerator DamageEffect( float damageAnimTime )
	
	public override void DoPlayDamageMotion() {
		// Stopping by name cancels a DamageEffect still pending from an earlier hit, so only the
		// latest hit's timer reaches the crowd-control animation.
		StopCoroutine( "DamageEffect" );
		
		// 死亡の時はそのままにしておく
		if( IsDead() ) {
			return;
		}

		state = UnitState.Damage;
		PlayVoice( VoiceType.Damage, 0 );
		
		// A damage clip that is already playing is stopped so the new hit plays it afresh.
		if(modelAnimation.IsPlaying("damage"))
		{
			modelAnimation.Stop();
		}
		float _animTime			= PlayAnimation( "damage", 0.0f );

		StartCoroutine( "DamageEffect", _animTime );
	}
	
	/// <summary>
	/// Random.Range with int bounds returns 0 to 99, so a DODGE of 30 succeeds on 30 of 100 draws,
	/// 0 never dodges, and 100 or more always does. A dodge also records ContinuousDamage.Dodge.
	/// </summary>
	public override bool CheckDodge() {
		int _percent	= UnityEngine.Random.Range( 0, 100 );

		if( GetStatusValue( TypeUNITSTATUS.UNIT_STATUS.DODGE ) > _percent ) {
			continuousDamage = ContinuousDamage.Dodge;
			return true;
		}
		return false;
	} // end bool CheckDodge()
	
	/// <summary>
	/// Uses the same roll as CheckDodge, against CRITICAL, with no side effect.
	/// </summary>
	public override bool CheckCritical() {
		int _percent	= UnityEngine.Random.Range( 0, 100 );

		if( GetStatusValue( TypeUNITSTATUS.UNIT_STATUS.CRITICAL ) >  _percent ) {
			return true;
		}
		return false;
	} // end bool CheckCritical()
	
	/// <summary>
	/// Uses the same roll against BLOCK and only returns the result.
	/// </summary>
	public override bool CheckBlock() {
		int _percent	= UnityEngine.Random.Range( 0, 100 );

		if( GetStatusValue( TypeUNITSTATUS.UNIT_STATUS.BLOCK ) > _percent ) {
			return true;
		}

		return false;
	} // end bool CheckBlock()
}
