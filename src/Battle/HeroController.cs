using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's hero on the battle map, the counterpart of MonsterController. Its stats come from
/// the hero tables (and, for an owned hero, the items it wears); the static stat helpers also serve
/// the hero pages outside battle.
/// </summary>
public class HeroController : UnitBase {

	/// <summary>
	/// Hero stat arrays are indexed by TypeUNITSTATUS.UNIT_STATUS; _MAX is their length.
	/// </summary>
	public enum _HERO_STAT {
		_MAX = ClientGameDefine.unitStatusCount,
	}

	#region Stat
	/// <summary>
	/// Table stats of a hero at a level: the Hero_Stat row of the hero, where each growing stat has
	/// a value at level 1 and a gain per level after it. The row belongs to one hero id, and an
	/// evolved hero has an id (and a row) of its own, so starRank does not change the numbers.
	/// A hero id missing from the table leaves the array untouched.
	/// </summary>
	public static void SetStat(int heroID, ref float[] _stat, int level = 1, int starRank = 1) {
		if( ClientTableDataBaseDefine.HeroStat.Check( heroID ) == false ) {
			return;
		}

		float lv = Mathf.Max( 0, level-1 );

		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.HP]				= GrowStat( heroID, lv, FieldHeroStat.FIELD.HIT_POINT, FieldHeroStat.FIELD.HIT_POINT_LV );
		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.ATTACK]			= GrowStat( heroID, lv, FieldHeroStat.FIELD.ATTACK, FieldHeroStat.FIELD.ATTACK_LV );
		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.DEFENSE]			= GrowStat( heroID, lv, FieldHeroStat.FIELD.DEFENCE, FieldHeroStat.FIELD.DEFENCE_LV );
		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.SPECIAL_ATTACK]	= GrowStat( heroID, lv, FieldHeroStat.FIELD.SPECIAL_ATTACK, FieldHeroStat.FIELD.SPECIAL_ATTACK_LV );

		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.SPEED]			= ClientTableDataBaseDefine.HeroStat.GetintColumn( heroID, FieldHeroStat.FIELD.AGILITY );
		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.MOVE]				= ClientTableDataBaseDefine.HeroStat.GetintColumn( heroID, FieldHeroStat.FIELD.MOVE );
		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.STRIKING_RANGE]	= ClientTableDataBaseDefine.HeroStat.GetintColumn( heroID, FieldHeroStat.FIELD.STRIKING_RANGE );
		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.CRITICAL]			= ClientTableDataBaseDefine.HeroStat.GetintColumn( heroID, FieldHeroStat.FIELD.CRITICAL_RATE );
		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.DODGE]			= ClientTableDataBaseDefine.HeroStat.GetintColumn( heroID, FieldHeroStat.FIELD.AVOIDANCE_RATE );
		_stat[(int)TypeUNITSTATUS.UNIT_STATUS.BLOCK]			= ClientTableDataBaseDefine.HeroStat.GetintColumn( heroID, FieldHeroStat.FIELD.BLOCK_RATE );
	}

	/// <summary>
	/// The same stats for the unit's integer status array; fractions are cut off.
	/// </summary>
	public static void SetStat(int heroID, ref int[] _stat, int level = 1, int starRank = 1) {
		float[] stat = new float[_stat.Length];
		for( int i = 0; i < _stat.Length; ++i ) {
			stat[i] = _stat[i];
		}

		SetStat( heroID, ref stat, level, starRank );

		for( int i = 0; i < _stat.Length; ++i ) {
			_stat[i] = (int)stat[i];
		}
	}

	/// <summary>
	/// Stats the client can tell from its tables alone, for a hero the player may not own.
	/// </summary>
	public static void SetTotalStatLocal(int heroID, int level, int starRank, ref float[] _stat) {
		SetStat( heroID, ref _stat, level, starRank );
	}

	/// <summary>
	/// Table stats plus the options of the items the owned hero uniqueKey wears (HP, attack, magic
	/// attack and defence, with their enchant levels). A hero that is not owned gets the table stats
	/// only.
	/// </summary>
	public static void SetTotalStat(long uniqueKey, int heroID, int level, int starRank, ref float[] _stat) {
		SetStat( heroID, ref _stat, level, starRank );

		ServerStat serverStat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat( uniqueKey );
		if( serverStat == null ) {
			return;
		}

		List<int> types = new List<int>();
		List<int> values = new List<int>();
		for( int slot = 0; slot < serverStat.equipmentUniqueKey.Length; ++slot ) {
			long itemKey = serverStat.equipmentUniqueKey[slot];
			if( itemKey == 0 ) {
				continue;
			}

			ItemDataManager.ItemInfo itemInfo = ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo( itemKey );
			if( itemInfo == null ) {
				continue;
			}

			types.Clear();
			values.Clear();
			byte optionTypeCount = 0;
			if( ClientGameDefine.GetItemOption( itemInfo, ref types, ref values, ref optionTypeCount, true, false ) == false ) {
				continue;
			}

			for( int i = 0; i < types.Count; ++i ) {
				int statIndex = GetEquipmentStatusIndex( (FieldEquipmentStatus.FIELD)types[i] );
				if( statIndex >= 0 && statIndex < _stat.Length ) {
					_stat[statIndex] += values[i];
				}
			}
		}
	}

	private static float GrowStat(int heroID, float lv, FieldHeroStat.FIELD valueField, FieldHeroStat.FIELD levelField) {
		float _value	= ClientTableDataBaseDefine.HeroStat.GetFloatColumn( heroID, valueField );
		float _lvValue	= ClientTableDataBaseDefine.HeroStat.GetFloatColumn( heroID, levelField );
		return lv * _lvValue + _value;
	}

	/// <summary>
	/// The unit status an equipment option adds to, or -1 for options a hero's stats do not hold.
	/// </summary>
	private static int GetEquipmentStatusIndex(FieldEquipmentStatus.FIELD _option) {
		switch( _option ) {
		case FieldEquipmentStatus.FIELD.HEALTH_POINT:		return (int)TypeUNITSTATUS.UNIT_STATUS.HP;
		case FieldEquipmentStatus.FIELD.PHYSICAL_ATTACK:	return (int)TypeUNITSTATUS.UNIT_STATUS.ATTACK;
		case FieldEquipmentStatus.FIELD.MAGICAL_ATTACK:		return (int)TypeUNITSTATUS.UNIT_STATUS.SPECIAL_ATTACK;
		case FieldEquipmentStatus.FIELD.DEFENCE:			return (int)TypeUNITSTATUS.UNIT_STATUS.DEFENSE;
		}
		return -1;
	}
	#endregion

	//----------------------------------------------------------------------------------------
	public override void BattleCoreDllAddUnit() {
		DllBattleCore.Core.AddHero(
				battleId, uniqueId, (byte)unitType, teamIndex,
				(byte)ClientTableDataBaseDefine.Hero.GetintColumn( uniqueId, FieldHero.FIELD.HERO_CLASS ),
				(byte)TypeHEROMOVETYPE.HERO_MOVE_TYPE.NORMAL,
				(byte)ClientTableDataBaseDefine.Hero.GetintColumn( uniqueId, FieldHero.FIELD.ATTACK_TYPE ),
				(byte)TypeMONSTERTILESIZE.MONSTER_TILE_SIZE.MONSTER_TILE_SIZE_1x1, (byte)attributeType
			);

		// Every status index from 0 up to MAX, as MonsterController sends them.
		for( int i = 0; i < (int)TypeUNITSTATUS.UNIT_STATUS.MAX; ++i ) {
			DllBattleCore.Core.SetHeroTotalState( battleId, (byte)i, GetStatusValue( (TypeUNITSTATUS.UNIT_STATUS)i ) );
		}
	}

	/// <summary>
	/// A hero has health, movement, AI and a hero attack. Components are added once and
	/// initialised on every call.
	/// </summary>
	public override void CreateUnit() {
		onItemDrop			= false;
		unitType			= TypeMONSTERTYPE.MONSTER_TYPE.HERO;

		// The layer name comes from objectType, so a layer with that exact name must exist.
		ClientGameDefine.Setlayer( this.gameObject, LayerMask.NameToLayer( objectType.ToString() ) );

		attributeType		= (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn( uniqueId, FieldHero.FIELD.ATTRIBUTE );

		CreateComponents();

		if( model == null ) {
			StartCoroutine( LoadModel() );
		}
	}

	/// <summary>
	/// Offline setup (test battle, skill tool): the hero's type and attribute come from the table
	/// before base initialisation reads the stats.
	/// </summary>
	public override void Initialize( int _unitID, uint _level ) {
		unitType			= TypeMONSTERTYPE.MONSTER_TYPE.HERO;
		// Offline units come without an object type; team 0 is the player's side.
		if( objectType == ClientGameDefine.ObjectType.None ) {
			objectType		= ( teamIndex == 0 ) ? ClientGameDefine.ObjectType.Player : ClientGameDefine.ObjectType.Enemy;
		}
		ClientGameDefine.Setlayer( this.gameObject, LayerMask.NameToLayer( objectType.ToString() ) );

		attributeType		= (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn( _unitID, FieldHero.FIELD.ATTRIBUTE );

		base.Initialize( _unitID, _level );

		CreateComponents();

		if( model == null ) {
			StartCoroutine( LoadModel() );
		}
	}

	private void CreateComponents() {
		if( health == null ) {
			health = gameObject.AddComponent<UnitHealth>();
		}
		health.Init( this );

		if( movement == null ) {
			movement = gameObject.AddComponent<UnitMovement>();
		}
		movement.Init( this );

		if( ai == null ) {
			ai = gameObject.AddComponent<UnitAI>();
		}
		ai.Init( this );

		if( attack == null ) {
			attack = gameObject.AddComponent<HeroAttack>();
		}
		attack.Init( this );
	}

	protected override IEnumerator LoadModel()
	{
		string bundleName	= ClientTableDataBaseDefine.Hero.GetStringColumn( uniqueId, FieldHero.FIELD.BUNDLENAME, false );
		string modelName	= ClientTableDataBaseDefine.Hero.GetStringColumn( uniqueId, FieldHero.FIELD.MODELNAME, false );

		yield return StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(	bundleName,
															modelName,
															new ABFunction( InstanceModel ),
															SafeInstantiater.InstantiateType.Unit,
															true,
															ABLoadingType.None ) );
	}

	protected override void SetUnitStatus()
	{
		if( ClientTableDataBaseDefine.Hero.Check( uniqueId ) == true ) {
			// Skill test scenes skip both stat loading and battle core registration.
			if( StageManager.Mode != SceneMode.SkillTest ) {
				SetStat( uniqueId, ref totalStatus, (int)level, starRank );
				BattleCoreDllAddUnit();
			}
		}
	}

	override public IEnumerator CreateOverheadUIGauge()
	{
		yield return StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(	"ui/battleui.abd",
														"HeroHealthGauge",
														new ABFunction( CreateGauge ),
														SafeInstantiater.InstantiateType.UI,
														true,
														ABLoadingType.None ) );
	}

	/// <summary>
	/// Asset bundle callback for the hero health gauge; it returns true even when the load failed.
	/// </summary>
	private bool CreateGauge( UnityEngine.Object obj, string abName ) {
		GameObject healthGauge	= ((GameObject)obj);

		if( healthGauge == null ) {
			Debug.LogError( "Unit Overhead UI Load Error!" );
		}
		else {
			overheadGauge = healthGauge.GetComponent<OverheadGauge>();
			overheadGauge.SetOwner( this );
			overheadGauge.SetAttributeMark( (int)attributeType );
			overheadGauge.SetClassMark( ClientTableDataBaseDefine.Hero.GetintColumn( uniqueId, FieldHero.FIELD.HERO_CLASS ) );
		}
		return true;
	}

	/// <summary>
	/// HP is restored in the battle core and locally before the delay, so the hero counts as alive
	/// before it reappears.
	/// </summary>
	public override IEnumerator OnRevive( int _hp, MapNavTile _tile, float _delay ) {
		DllBattleCore.Core.SetHeroHp( battleId, _hp );
		health.HP	= _hp;
		health.dmgAfterHP	= -1;

		SetTilePosition( _tile, trans.eulerAngles.y );

		yield return new WaitForSeconds( _delay );

		gameObject.SetActive( true );
		if (overheadGauge != null)
		{
			overheadGauge.gameObject.SetActive(true);
		}
		health.OnUpdateHPGauge();

		BattleController.Instance.AddTeamUnit( this );

		if( model.ragdoll ) {
			model.ragdoll.ActiveRagdoll( false, Vector3.zero );
		}

		ShaderManager.Instance.RestoreState( this, false );

		state = UnitState.None;
		modelAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
		DoIdle(0.1f, "battlestand");

		yield return new WaitForSeconds(0.2f);
		modelAnimation.cullingType = AnimationCullingType.BasedOnRenderers;
	}

	/// <summary>
	/// Same death handling as a monster: the core frees the hero's tile, the model falls as a
	/// ragdoll or plays its dead clip, and the hero leaves the turn order and its team.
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

		model.ShowShadow( false );

		Vector3 modelToTarget = ( trans.position - _attackerPos ).normalized;
		if( model.ragdoll != null && IsCheckRagdoll( modelToTarget ) ) {
			model.ragdoll.ActiveRagdoll( true, modelToTarget * 100.0f );
		}
		else if( modelAnimation != null && modelAnimation.GetClip( "dead" ) != null ) {
			modelAnimation.Play( "dead" );
		}

		PlayVoice( VoiceType.Die, 0 );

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

		float deadAnimTime = 0f;
		if( modelAnimation != null && modelAnimation.GetClip( "dead" ) != null ) {
			deadAnimTime = modelAnimation["dead"].length;
		}
		StartCoroutine("DeadEffect", deadAnimTime);
	}

	/// <summary>
	/// After the damage clip, hands control to the crowd control animation.
	/// </summary>
	protected override IEnumerator DamageEffect( float damageAnimTime ) {
		yield return new WaitForSeconds( damageAnimTime );

		PlayCrowdControlAnimation( 0.0f );
	}

	public override void DoPlayDamageMotion() {
		StopCoroutine( "DamageEffect" );

		if( IsDead() ) {
			return;
		}

		state = UnitState.Damage;
		PlayVoice( VoiceType.Damage, 0 );

		if(modelAnimation.IsPlaying("damage"))
		{
			modelAnimation.Stop();
		}
		float _animTime			= PlayAnimation( "damage", 0.0f );

		StartCoroutine( "DamageEffect", _animTime );
	}

	/// <summary>
	/// Percentage rolls against the hero's DODGE, CRITICAL and BLOCK, as for monsters.
	/// </summary>
	public override bool CheckDodge() {
		if( GetStatusValue( TypeUNITSTATUS.UNIT_STATUS.DODGE ) > UnityEngine.Random.Range( 0, 100 ) ) {
			continuousDamage = ContinuousDamage.Dodge;
			return true;
		}
		return false;
	}

	public override bool CheckCritical() {
		return GetStatusValue( TypeUNITSTATUS.UNIT_STATUS.CRITICAL ) > UnityEngine.Random.Range( 0, 100 );
	}

	public override bool CheckBlock() {
		return GetStatusValue( TypeUNITSTATUS.UNIT_STATUS.BLOCK ) > UnityEngine.Random.Range( 0, 100 );
	}
}
