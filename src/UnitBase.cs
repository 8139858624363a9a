/*
 * Represents one battle-map unit: it holds the unit's stats, component references, skill objects,
 * tile position, model and animation, and runs its side of the turn loop. A turn begins in
 * OnMyTurn or TestOnMyTurn. The behavior methods (MoveBehavior, AttackBehavior, SelectBehavior,
 * SelectAIBehavior) push UnitState steps into actionQueue and call CheckEndAction. That call waits
 * for outstanding animation-clip loads, then CheckEndActionCoroutine runs one queued step; when
 * the queue is empty or forceEndTurn is set, EndTurn resets the turn fields and hands control back
 * through BattleController.FinishTurn. Model setup runs InstanceModel, then SetUnitModel, then
 * LoadAnimationData, with CallbackLoadAnimation counting clips in. Death runs DeadEffect, which
 * picks a shader dissolve by the table's dead type and may spawn the deadFX that LoadDeadFX
 * preloaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 배틀맵상에서의 디비솔트 유닛으로
/// </summary>
[RequireComponent(typeof(UnitVoice))]
public class UnitBase : MonoBehaviour
{
	#region Protected Member variable

	/// <summary>
	/// Cached transform, set in Awake and again in Initialize; positioning, GetLinkNode fallbacks
	/// and FX placement read it.
	/// </summary>
	protected Transform trans;
	/// <summary>
	/// Chooses between the Hero and Monster tables for icon names, dead type and prefab bundle
	/// name, and SeeTarget compares it between units to decide buff versus enemy tile colors.
	/// </summary>
	protected TypeMONSTERTYPE.MONSTER_TYPE unitType;
	protected LoadDBHeroStatInfo baseStat = new LoadDBHeroStatInfo();

	protected float[] applyFxStats = new float[20];
	/// <summary>
	/// Indexed by the integer value of TypeUNITSTATUS.UNIT_STATUS; GetStatusValue reads totalStatus
	/// and returns 0 for any index at or past its length of 20.
	/// </summary>
	public int[] baseStatus = new int[20];
	public int[] totalStatus = new int[20];

	protected TypeATTRIBUTE.ATTRIBUTE attributeType = TypeATTRIBUTE.ATTRIBUTE.NONE;

	protected UnitMovement movement;
	protected UnitAttack attack;
	protected UnitAI ai;
	protected UnitHealth health;
	protected UnitVoice unitVoice;

	protected string currentAnimation;

	protected ClientGameDefine.ObjectType objectType;

	protected BattleEventState battleEventState = BattleEventState.None;
	/// <summary>
	/// Current action state. Dead blocks DoIdle, PlayAnimation, PlayCrowdControlAnimation and
	/// SetBattleEventState. Most methods here write this field directly rather than through the
	/// State setter.
	/// </summary>
	protected UnitState state = UnitState.None;

	/// <summary>
	/// True while CheckEndActionCoroutine or EndTurn is running a step; ActionIdle and the end of
	/// EndTurn set it back to false.
	/// </summary>
	protected bool isAction = false;
	/// <summary>
	/// Set by ForceEndTurn while steps are still queued; CheckEndActionCoroutine then ends the turn
	/// instead of dequeuing, and EndTurn clears it.
	/// </summary>
	protected bool forceEndTurn = false;

	/// <summary>
	/// Number of animation-clip loads still pending; zero means CheckEndAction can go straight to
	/// CheckEndActionCoroutine.
	/// </summary>
	private int loadAnimationCount = 0;

	private Shader shader = null;
	/// <summary>
	/// Created as a child object by InitShaderStateObject. DeadEffect reads the last entry of its
	/// lstShaderState, and OnDestroy releases it.
	/// </summary>
	[HideInInspector]
	public ShaderStateList shaderStateList;

	#endregion

	#region Public Member variable

	#region Game Object components

	public Transform Trans
	{
		get { return trans; }
	}

	#endregion

	public int uniqueId { get; set; }
	public byte teamIndex { get; set; }
	public uint level { get; set; }
	public ushort starRank { get; set; }

	public TypeMONSTERTYPE.MONSTER_TYPE UnitType
	{
		get { return unitType; }
	}

	public int battlePower { get; set; }

	public ushort actionPoint { get; set; }			// 영웅이 next Action 을 결정하는 값. (이동순서 결정)

	// model related

	public GameModel model { get; set; }

	public Animation modelAnimation { get; set; }

	public GameModel originModel { get; set; }

	public OverheadGauge overheadGauge { get; set; }

	#region Components queries

	public UnitMovement Movement
	{
		get { return movement; }
	}

	public UnitAttack Attack
	{
		get { return attack; }
	}

	public UnitAI AI
	{
		get { return ai; }
	}

	public UnitHealth Health
	{
		get { return health; }
	}

	public string CurrentAnimationName
	{
		get { return currentAnimation; }
	}

	public ClientGameDefine.ObjectType ObjectType
	{
		get { return objectType; }
	}

	public void SetObjectType(ClientGameDefine.ObjectType _type)
	{
		objectType = _type;
	}

	/// <summary>
	/// Ignored for dead units. Each call enqueues this unit on the controller's battleEventUnits,
	/// so calling it twice queues the unit twice; without a BattleController the state is stored
	/// but nothing is queued.
	/// </summary>
	public void SetBattleEventState(BattleEventState _battleEventState)
	{
		if (IsDead())
			return;

		battleEventState = _battleEventState;

		if (BattleController.Instance)
		{
			BattleController.Instance.battleEventUnits.Enqueue(this);
		}
	}

	public TypeATTRIBUTE.ATTRIBUTE AttributeType
	{
		get { return attributeType; }
	}

	public UnitState State
	{
		get
		{
			return state;
		}
		// Writing the value it already holds is a no-op.
		set
		{
			if (state == value)
				return;

			state = value;

		}
	}

	public UnitState crowControlState { get; set; } // ForceMove까지 가지 않는 생존 시 유닛의 제어 상태

	/// <summary>
	/// FIFO of steps for the current turn. The behavior methods fill it, each
	/// CheckEndActionCoroutine consumes one entry, and EndTurn clears whatever is left.
	/// </summary>
	[HideInInspector]
	public Queue<UnitState> actionQueue = new Queue<UnitState>();

	#endregion

	#region Unit information

	public Sprite faceIcon { get; set; }

	public int teamArrayIdx { get; set; }		// 각 팀 배열 순서용

	// 배틀 유닛 정보
	public long lID { get; set; }				//유닉 아이디

	public int battleId { get; set; }			// 상수나 DB 에서 선언되는 Unit의 ID 값

	public float pvpDmg { get; set; }			// 팝업에 표시해주려는 정보.

	public TeamMember.FLAG raidMember { get; set; }

	public bool myUnit { get; set; }

	public bool onItemDrop { get; set; }
	#endregion

	#region Movement information

	public MapNavTile currentTile { get; set; }
	public MapNavTile startTile { get; set; }

	public float startRotate { get; set; }

	#endregion

	#region Action State Related

	public bool IsAction
	{
		get { return isAction; }
	}

	public int turnTableIndex { get; set; }
	public bool onTurn { get; set; }
	public int commandStep { get; set; }
	public int attackHitCount { get; set; }
	public int shootCount { get; set; }
	public int oneShotPhysicalHitDamage { get; set; }	// Dodge 횟수 및 Critical 회피 Shader 정보 계산용
	public int oneShotMagicalHitDamage { get; set; }	// Dodge 횟수 및 Critical 회피 Shader 정보 계산용

	#region ContinuousDamage Variables

	public enum ContinuousDamage
	{
		None = 0,
		On = 1,
		OnHit = 2,
		Dodge = 3,
	}

	public ContinuousDamage continuousDamage { get; set; }

	#endregion

	#endregion

	#region skillObject



	//이 엑셀에 있는 스킬 데이터 기준으로 있는 스킬 오브젝트들을 [skill_name, skill_object] 쌍으로 저장하는 리스트 ;
	//[skill_name]은 스킬 오브젝트 이름의 해쉬값이라고 생각해주면 된다
	[HideInInspector]
	protected SortedList<string, SkillBase> skillObjectList = new SortedList<string, SkillBase>();
	/// <summary>
	/// Kept apart from skillObjectList and searched only by uSkillID in GetExtraMotion;
	/// ClearSkillObjectList destroys both lists' components.
	/// </summary>
	[HideInInspector]
	protected List<SkillBase> extraMotionSkillList = new List<SkillBase>();

	/// <summary>
	/// Returns a new enumerator over skillObjectList on each access, in the list's sorted key
	/// order.
	/// </summary>
	public IEnumerator<KeyValuePair<string, SkillBase>> skillObjectListEnumerator { get { return skillObjectList.GetEnumerator(); } }

	/// <summary>
	/// Outer index is the pattern, inner index the position within it; GetPatternSkillToIndex
	/// returns null when either index is past the end.
	/// </summary>
	[HideInInspector]
	private List<List<SkillBase>> patternSkillLists = new List<List<SkillBase>>();
	[HideInInspector]
	public List<SkillBase> eventPhaseFX = new List<SkillBase>();
	public SkillBase eventSpawnFX { get; set; }
	public SkillBase eventDieFX { get; set; }

	[HideInInspector]
	public List<UnitEffect> moveEffects = new List<UnitEffect>();              // 이동 시 나타나는 이펙트
	/// <summary>
	/// StoreDurationEffects appends to this queue; ResetDurationEffects disables every non-null
	/// entry and empties it.
	/// </summary>
	[HideInInspector]
	public Queue<Transform> durationEffects = new Queue<Transform>();   // 이동 시 활성화되는 지속 이펙트

	/// <summary>
	/// Assigned by CallbackLoadDeadFX. DeadEffect spawns it halfway through the DEATHMATCH,
	/// DARK_EVEL and DEMON dissolves when it is set.
	/// </summary>
	public GameObject deadFX { get; set; }
	#endregion

	#endregion

	#region Public Methods

	#region State properties queries

	/// <summary>
	/// 유닛의 이동상태를 체크
	/// </summary>
	public bool IsMoving()
	{
		return state == UnitState.Move;
	}

	/// <summary>
	/// 유닛의 대기상태를 체크
	/// </summary>
	public bool IsIdle()
	{
		return state == UnitState.Idle;
	}

	/// <summary>
	/// 유닛의 공격상태를 체크
	/// </summary>
	public bool IsAttack()
	{
		return state == UnitState.Attack;
	}

	/// <summary>
	/// 유닛의 죽음상태를 체크
	/// </summary>
	public bool IsDead()
	{
		return state == UnitState.Dead;
	}
	#endregion

	/// <summary>
	/// Picks the hero or monster icon name and bundle from uniqueId. Scenario battles load through
	/// the BattleUI loading type and all others through HeroIcon. The loaded object arrives in
	/// GetUnitFaceImage.
	/// </summary>
	public System.Collections.IEnumerator LoadBattleUnitIcon()
	{
		string iconName;
		string bundleName;
		if (unitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO)
		{
			iconName = ClientGameDefine.GetHeroIconName((int)uniqueId);
			bundleName = ClientGameDefine.GetHeroIconBundleName((int)uniqueId);
		}
		else
		{
			iconName = ClientGameDefine.GetMonsterIconName((int)uniqueId);
			bundleName = ClientGameDefine.GetMonsterIconBundleName((int)uniqueId);
		}
		ABLoadingType _abType = ABLoadingType.HeroIcon;

		if (StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
		{
			_abType = ABLoadingType.BattleUI;
		}

		yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(
			bundleName,
			iconName
			, GetUnitFaceImage
			, SafeInstantiater.InstantiateType.UI
			, false
			, _abType
			));
	}

	/// <summary>
	/// Asset callback that returns false and builds no sprite when there is no BattleController or
	/// the unit's GameObject is inactive. Otherwise it wraps the whole texture in a center-pivot
	/// sprite (a 256x256 texture gives Rect(0,0,256,256), pivot 0.5,0.5). It then registers the
	/// unit with the turn table and the statistics popup. The turn-table flag is true only for
	/// Player objects in Raid battles.
	/// </summary>
	private bool GetUnitFaceImage(Object obj, string abName)
    {
		if (BattleController.Instance == null)
        {
            return false;
        }

		if (null == gameObject)
        {
            return false;
        }

		if (false == gameObject.activeSelf)
        {
            return false;
        }

		Texture2D originTexture = (Texture2D)obj;
		faceIcon = Sprite.Create((Texture2D)obj,
			new Rect(0, 0, originTexture.width, originTexture.height), new Vector2(0.5f, 0.5f));

		if (BattleUI.Instance != null)
		{
			BattleUI.Instance.turnTable.SetTableInfo(
				this
				, objectType == ClientGameDefine.ObjectType.Player && StageManager.BattleType == ClientGameDefine.BattleType.Raid);

			BattleUI.Instance.battleStatisticsPopup.AddStatisticsUnitInfos(this);
		}

		return true;
	}

	/// <summary>
	/// Hook for subclasses; the base yields once and does nothing. LoadModel,
	/// CreateOverheadUIGauge, OnRevive, OnBattleEvent and DamageEffect follow the same pattern.
	/// </summary>
	protected virtual System.Collections.IEnumerator LoadModel()
	{
		yield return null;
	}

	protected virtual void SetUnitStatus()
	{
		//No-Op
	}

	/// <summary>
	/// Narrows the server's battlePower to int.
	/// </summary>
	public virtual void SetUnitBattleServerStat(BattleInformationServerStat _stat)
	{
		this.battlePower = (int)_stat.battlePower;
	}

	/// <summary>
	/// Subclasses override this; the base only assigns a fixed value.
	/// </summary>
	public virtual void SetCalculateBattlePower()
	{
		this.battlePower = 2000;
	}

	public virtual System.Collections.IEnumerator CreateOverheadUIGauge()
	{
		yield return null;
	}

	public virtual void CreateUnitOverheadUI()
	{
		// No-Op : Turntable 에서 OverheadUI를 가져오지 않고 내부에서 만들어서 표시하기 위함.
	}

	public virtual System.Collections.IEnumerator OnRevive(int _hp, MapNavTile _tile, float _delay = 0.3f)
	{
		yield return null;
	}

	/// <summary>
	/// Runs only when a BattleController exists. It resolves the tile index to startTile, plays the
	/// FX there, and starts OnRevive on the controller, not on this unit. DeadEffect deactivates
	/// this GameObject, and Unity cannot start a coroutine on an inactive object.
	/// </summary>
	public virtual void OnReviveWithFX(int _hp, ushort _tileIdx, GameObject _fxPrefab)
	{
		if (BattleController.Instance)
		{
			startTile = BattleController.Instance.mapNav.GetTile(_tileIdx);

			if (_fxPrefab)
			{
				UnitEffect unitEffect = new UnitEffect();
				unitEffect.Play(_fxPrefab, startTile.trans.position, true);
			}

			BattleController.Instance.StartCoroutine(OnRevive(_hp, startTile));
		}
	}

	public virtual void OnDead(Vector3 _attackDir, bool _instantDead = true)
	{
		//No-OP
	}

	public virtual System.Collections.IEnumerator OnBattleEvent()
	{
		yield return null;
    }

	/// <summary>
	/// Waits deadAnimTime, then starts an item drop once; the flag is cleared first, so a second
	/// run drops nothing. It reads the dead type for uniqueId from the Hero or Monster table,
	/// applies a dissolve, and deactivates the GameObject whichever type was found. For example,
	/// DEATHMATCH with dissolveTime 2 waits 1 s, spawns deadFX, then waits 2 s more.
	/// </summary>
	protected virtual System.Collections.IEnumerator DeadEffect(float deadAnimTime)
	{
		
		yield return new WaitForSeconds(deadAnimTime);

		if (onItemDrop == true)
        {
			onItemDrop = false;
			BattleController.Instance.StartCoroutine(
				BattleController.Instance.DropItems(trans.position, 0.1f));
		}
		int index = 0;
		var deadType = TypeUNITDEADTYPE.UNIT_DEAD_TYPE.SMOKE;

		if (TypeMONSTERTYPE.MONSTER_TYPE.HERO == this.unitType)
        {
			deadType = (TypeUNITDEADTYPE.UNIT_DEAD_TYPE)ClientTableDataBaseDefine.Hero.GetintColumn(this.uniqueId, FieldHero.FIELD.BATTLE_DEAD);
        }
		else
        {
			deadType = (TypeUNITDEADTYPE.UNIT_DEAD_TYPE)
				ClientTableDataBaseDefine.Monster.GetintColumn(this.uniqueId, FieldMonster.FIELD.BATTLE_DEAD);
        }
		switch (deadType)
        {
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.SMOKE:
				{
					ShaderManager.Instance.Dissolve(this);
					// The code treats the last entry as the state the preceding ShaderManager call
					// produced and casts it to match. With an empty list the index is -1, so both
					// the effect and its wait are skipped.
					index = shaderStateList.lstShaderState.Count - 1;
					if (index >= 0)
					{
						ShaderStateDissolve ssd = (ShaderStateDissolve)shaderStateList.lstShaderState[index];
						ssd.dissolveColor = Color.white;
						ssd.dissolveBloomColor = Color.blue;
						ssd.Apply(model.renderNodesAll, this.gameObject);

						yield return new WaitForSeconds(ssd.dissolveTime);
					}
				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.DEATHMATCH:
				{
					ShaderManager.Instance.Dissolve(this);
					index = shaderStateList.lstShaderState.Count - 1;
					if (index >= 0)
					{
						ShaderStateDissolve ssd = (ShaderStateDissolve)shaderStateList.lstShaderState[index];
						ssd.dissolveColor = Color.white;
						ssd.dissolveBloomColor = new Color(36.0f / 255.0f, 77.0f / 255.0f, 12.0f / 255.0f, 1.0f);

						ssd.Apply(model.renderNodesAll, this.gameObject);
						yield return new WaitForSeconds(ssd.dissolveTime * 0.5f);

						// Without a loaded deadFX the second wait still runs; only the spawn is
						// skipped.
						if (deadFX)
						{
							SpawnPool.Spawn(deadFX, this.GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom).position, Quaternion.identity);
						}

						yield return new WaitForSeconds(ssd.dissolveTime);
					}
				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.DARK_EVEL:
				{
					ShaderManager.Instance.DissolveStoneDir(this);
					index = shaderStateList.lstShaderState.Count - 1;
					if (index >= 0)
					{
						ShaderStateDissolveStoneDir ssd = (ShaderStateDissolveStoneDir)shaderStateList.lstShaderState[index];
						ssd.deathColor = new Color(99.0f / 255.0f, 99.0f / 255.0f, 99.0f / 255.0f, 1.0f);
						ssd.Apply(model.renderNodesAll, this.gameObject);

						yield return new WaitForSeconds(ssd.duration * 0.5f);

						if (deadFX)
						{
							SpawnPool.Spawn(deadFX, this.GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom).position, Quaternion.identity);
						}

						yield return new WaitForSeconds(ssd.duration);
					}
				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.DEMON:
				{
					ShaderManager.Instance.Dissolve(this);
					index = shaderStateList.lstShaderState.Count - 1;
					if (index >= 0)
					{
						ShaderStateDissolve ssd = (ShaderStateDissolve)shaderStateList.lstShaderState[index];
						ssd.dissolveColor = Color.white;
						ssd.dissolveBloomColor = new Color(45.0f / 255.0f, 56.0f / 255.0f, 58.0f / 255.0f, 1.0f);
						ssd.Apply(model.renderNodesAll, this.gameObject);

						yield return new WaitForSeconds(ssd.dissolveTime * 0.5f);

						if (deadFX)
						{
							SpawnPool.Spawn(deadFX, this.GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom).position, Quaternion.identity);
						}

						yield return new WaitForSeconds(ssd.dissolveTime);
					}
				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.FIRE:
				{
					ShaderManager.Instance.Dissolve(this);
					index = shaderStateList.lstShaderState.Count - 1;
					if (index >= 0)
					{
						ShaderStateDissolve ssd = (ShaderStateDissolve)shaderStateList.lstShaderState[index];
						ssd.dissolveColor = Color.white;
						ssd.dissolveBloomColor = Color.red;
						ssd.Apply(model.renderNodesAll, this.gameObject);

						yield return new WaitForSeconds(ssd.dissolveTime);
					}
				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.WATER:
				{
					ShaderManager.Instance.Dissolve(this);
					index = shaderStateList.lstShaderState.Count - 1;
					if (index >= 0)
					{
						ShaderStateDissolve ssd = (ShaderStateDissolve)shaderStateList.lstShaderState[index];
						ssd.dissolveColor = Color.white;
						ssd.dissolveBloomColor = new Color(118.0f / 255.0f, 91.0f / 255.0f, 27.0f / 255.0f, 1.0f);
						ssd.Apply(model.renderNodesAll, this.gameObject);

						yield return new WaitForSeconds(ssd.dissolveTime);
					}

				}
				break;
			default:
				break;
        }		
        
		// Reached for every dead type, including default, so the unit always ends hidden once the
		// waits finish.
		gameObject.SetActive(false);
	}

	protected virtual System.Collections.IEnumerator DamageEffect(float damageAnimTime)
	{
		yield return null;
	}

	public virtual void DoPlayDamageMotion()
	{
		//No-Op
	}

	public virtual bool CheckDodge()
	{
		return false;
	}

	public virtual bool CheckCritical()
	{
		return false;
	}

	public virtual bool CheckBlock()
	{
		return false;
	}

	#region Unit's common method

	/// <summary>
	/// A null tile or transform is reported to Bugsnag with the stage ID, name and type before
	/// positioning continues. The unit takes the tile's position with a yaw-only rotation and
	/// registers itself as the tile's occupant. The previous tile's tileOnUnit is left as it was;
	/// ResetPosition is the method that clears it.
	/// </summary>
	public virtual void SetTilePosition(MapNavTile _setTile, float _rotateAngle = 0f)
	{
		currentTile = _setTile;

		if (currentTile == null)
		{
			Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : StageID - {1}, Name - {2}, Type - {3}",
				"Dev Error currentTile == null", StageManager.StageUniqueID, name, unitType)));
		}

		if (trans == null)
		{
			Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : StageID - {1}, Name - {2}, Type - {3}",
				"Dev Error trans == null", StageManager.StageUniqueID, name, unitType)));
		}

		trans.position = _setTile.trans.position;
		trans.rotation = Quaternion.Euler(0f, _rotateAngle, 0f);
		currentTile.tileOnUnit = this;

		// The original model is re-centered under the unit and its shadow is re-cast at the new
		// spot.
		if (originModel)
		{
			originModel.transform.localPosition = Vector3.zero;
			originModel.ShowShadow(true);
			originModel.RaycastShadow();
		}
	}

	/// <summary>
	/// RequireComponent on the class guarantees a UnitVoice to fetch here.
	/// </summary>
	protected void Awake()
	{
		trans = transform;
		InitShaderStateObject();
		unitVoice = GetComponent<UnitVoice>();
	}

	/// <summary>
	/// Sets uniqueId and level before calling SetUnitStatus, so an override can read both.
	/// onItemDrop starts false, so DeadEffect drops nothing unless a caller sets it later.
	/// </summary>
	public virtual void Initialize(int _unitID
		, uint _level = 1)
	{
		onItemDrop = false;
		trans = base.transform;
		uniqueId = _unitID;
		level = _level;

		InitShaderStateObject();
		this.unitVoice = GetComponent<UnitVoice>();
		SetUnitStatus();
	}

	public virtual void CreateUnit()
	{
		//No-Op : 각 유닛에서 호출
	}

	public virtual void BattleCoreDllAddUnit()
	{
		//No-Op : 각 유닛에서 호출
	}

	/// <summary>
	/// Does nothing for dead units or units under crowd control, so an idle request cannot
	/// overwrite the stun pose PlayCrowdControlAnimation set.
	/// </summary>
	public virtual void DoIdle(float _fadeTime = 0.1f, string _aniName = "battlestand")
	{
		if (state == UnitState.Dead)
		{
			return;
		}

		if (crowControlState != UnitState.None)
		{
			return;
		}

		state = UnitState.Idle;

		PlayAnimation(_aniName, _fadeTime);
	}

	/// <summary>
	/// Waits for skill prefab creation to finish before loading the dead FX. CreateAllSkill starts
	/// the same load but calls LoadDeadFX right away, while the prefabs may still be loading.
	/// </summary>
	public System.Collections.IEnumerator InitSkillContainer()
	{
		yield return StartCoroutine(attack.CreateSkillPrefabs());

		this.LoadDeadFX(this.unitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO);
	}

	public void CreateAllSkill()
	{
		StartCoroutine(attack.CreateSkillPrefabs());

		this.LoadDeadFX(this.unitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO);
	}

	public void CheckMoveEffects()
	{
		if (BattleController.Instance == null)
		{
			return;
		}
		if (BattleController.Instance.tileAttributeFXs == null)
		{
			return;
		}

		// The ray starts 2 units above the unit and reaches 50 units down, so a unit at y = 0 is
		// tested from y = 2 to y = -48. Only colliders on the Land_Touch layer count.
		Vector3 rayPosition = trans.position;
		rayPosition.y += 2f;

		RaycastHit hit;
        int layerMask = 1 << (LayerMask.NameToLayer("Land_Touch"));
        if (Physics.Raycast(rayPosition, -Vector3.up, out hit, 50f, layerMask))
		{
			MapNavTile tile = hit.collider.GetComponent<MapNavTile>();

			if (tile)
			{
				// Only tile attributes that have an entry in tileAttributeFXs spawn anything; the
				// FX appears at the unit's bottom link node with the prefab's own rotation.
				if (BattleController.Instance.tileAttributeFXs.ContainsKey(tile.tileAttribute))
				{
					SpawnPool.Spawn(BattleController.Instance.tileAttributeFXs[tile.tileAttribute],
					GetLinkNode(ClientGameDefine.LinkNode.Link_Bottom).position,
					BattleController.Instance.tileAttributeFXs[tile.tileAttribute].transform.rotation);
				}
			}
		}
	}

	/// <summary>
	/// Walks three slots each of attack, buff and CC FX IDs; an ID of 0 is skipped. Each nonzero ID
	/// is registered with the battle core under this unit's battleId and the skill ID, with timing,
	/// target and probability read from the hero skill tables. SettingDllMonsterSkill makes the
	/// same core calls but reads the monster tables.
	/// </summary>
	public void SettingDllSkill(SkillBase _skill)
	{
		uint fxId = 0;

		for (int i = 0; i < 3; ++i)
		{
			fxId = _skill.AttackFxIDs[i];
			if (fxId > 0)
			{
				DllBattleCore.Core.AddHeroSkillLinkAttack(this.battleId, (int)_skill.uSkillID, (int)fxId,
					(byte)ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(fxId, FieldAttack.FIELD.EVENT_TIMING)
					, (byte)ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(fxId, FieldAttack.FIELD.PROBABILITY_TARGET)
					, ClientTableDataBaseDefine.Skill_Attack.GetIntColumn(fxId, FieldAttack.FIELD.PROBABILITY)
					);
			}

			fxId = _skill.BuffFxIDs[i];
			if (fxId > 0)
			{
				DllBattleCore.Core.AddHeroSkillLinkBuff(this.battleId, (int)_skill.uSkillID, (int)fxId,
					(byte)ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(fxId, FieldBuff.FIELD.EVENT_TIMING)
					, (byte)ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(fxId, FieldBuff.FIELD.TARGET)
					, ClientTableDataBaseDefine.Skill_Buff.GetIntColumn(fxId, FieldBuff.FIELD.PROBABILITY)
					);
			}
			fxId = _skill.CCFxIDs[i];
			if (fxId > 0)
			{
				DllBattleCore.Core.AddHeroSkillLinkCC(this.battleId, (int)_skill.uSkillID, (int)fxId,
					(byte)ClientTableDataBaseDefine.Skill_CC.GetIntColumn(fxId, FieldCC.FIELD.EXCUTE_TIMING)
					, (byte)ClientTableDataBaseDefine.Skill_CC.GetIntColumn(fxId, FieldCC.FIELD.TARGET)
					, ClientTableDataBaseDefine.Skill_CC.GetIntColumn(fxId, FieldCC.FIELD.PROBABILITY)
					);
			}
		}
	}

	public void SettingDllMonsterSkill(SkillBase _skill)
	{
		uint fxId = 0;

		for (int i = 0; i < 3; ++i)
		{
			fxId = _skill.AttackFxIDs[i];
			if (fxId > 0)
			{
				DllBattleCore.Core.AddHeroSkillLinkAttack(this.battleId, (int)_skill.uSkillID, (int)fxId,
					(byte)ClientTableDataBaseDefine.Skill_Attack_Monster.GetIntColumn(fxId, FieldAttackMonster.FIELD.EVENT_TIMING)
					, (byte)ClientTableDataBaseDefine.Skill_Attack_Monster.GetIntColumn(fxId, FieldAttackMonster.FIELD.PROBABILITY_TARGET)
					,ClientTableDataBaseDefine.Skill_Attack_Monster.GetIntColumn(fxId, FieldAttackMonster.FIELD.PROBABILITY)
					);
			}

			fxId = _skill.BuffFxIDs[i];
			if (fxId > 0)
			{
				DllBattleCore.Core.AddHeroSkillLinkBuff(this.battleId, (int)_skill.uSkillID, (int)fxId,
					(byte)ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(fxId, FieldBuffMonster.FIELD.EVENT_TIMING)
					, (byte)ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(fxId, FieldBuffMonster.FIELD.TARGET)
					, ClientTableDataBaseDefine.Skill_Buff_Monster.GetIntColumn(fxId, FieldBuffMonster.FIELD.PROBABILITY)
					);
			}
			fxId = _skill.CCFxIDs[i];
			if (fxId > 0)
			{
				DllBattleCore.Core.AddHeroSkillLinkCC(this.battleId, (int)_skill.uSkillID, (int)fxId,
					(byte)ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(fxId, FieldCCMonster.FIELD.EXCUTE_TIMING)
					, (byte)ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(fxId, FieldCCMonster.FIELD.TARGET)
					, ClientTableDataBaseDefine.Skill_CC_Monster.GetIntColumn(fxId, FieldCCMonster.FIELD.PROBABILITY)
					);
			}
		}
	}

	/// <summary>
	/// Destroys the skill components and releases this unit's shader states.
	/// </summary>
	void OnDestroy()
	{
		ClearSkillObjectList();

		if(shaderStateList)
			shaderStateList.ReleaseShaderState();
	}

	/// <summary>
	/// Toggles the overhead gauge, the model and every FX transform in health.applyFXEffect; null
	/// FX entries are skipped. Showing also reparents the unit under the Unit root and refreshes
	/// the model shadow.
	/// </summary>
	public void Show(bool _show)
	{
		ShowOverheadUI(_show);

		if (model != null)
		{
			model.Show(_show);

			// 이펙트가 풀리기전에 그림자를 다시 설정해주기 위함.
			if (_show)
			{
				model.UpdateShadow();
			}
		}
		if( _show ){
			transform.parent = ClientGameDefine.GetRoot( ClientGameDefine.RootType.Unit );
		}

		foreach (List<Transform> applyFx in health.applyFXEffect.Values) {
			foreach(Transform fx in applyFx) {
				if(fx != null)
					fx.gameObject.SetActive(_show);
			}
		}
	}

	/// <summary>
	/// Model-load callback. A null instance is logged and returns false. On success it counts the
	/// resource for the loading screen, then starts the clip loads, which need the model that
	/// SetUnitModel assigns.
	/// </summary>
	protected bool InstanceModel(Object instance, string abName)
	{
		if (instance == null)
		{
			Debug.LogError("Instantiate Model is Fail!! - " + abName);
			return false;
		}

		if (SetUnitModel((GameObject)instance))
		{
			LoadingScreen.Instance.IncreaseLoadedResourceCount(abName, false);
			LoadAnimationData();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Parents and aligns the instance to the unit and copies the layer. It returns false when the
	/// object has no GameModel. The model is stored as both model and originModel so
	/// RestoreGameModel can return to it after ChangeGameModel.
	/// </summary>
	protected bool SetUnitModel(GameObject _model)
	{
		_model.transform.parent = transform;
		_model.transform.rotation = transform.rotation;
		_model.transform.position = transform.position;
		_model.layer = gameObject.layer;

		model = _model.GetComponent<GameModel>();
		if (model == null)
		{
			Debug.LogError("Invalid GameModel! unit = " + this);
			return false;
		}

		originModel = model;
		model.OwnerUnit = this;
		modelAnimation = model.GetComponent<Animation>();

		DoIdle(0.1f, "battlestand");

		return true;
	}

	/// <summary>
	/// True when there is no tile in the attack direction or the height step to it is more than 30.
	/// For example, h 10 beside h 45 differs by 35, which gives true.
	/// </summary>
	protected bool IsCheckRagdoll(Vector3 _attackDir)
	{
		MapNavTile directionTile = currentTile.GetDirectionTile(_attackDir);
		if (directionTile == null)
		{
			return true;
		}

		if (Mathf.Abs(directionTile.h - currentTile.h) > 30)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Hides the current model and swaps in the new one, leaving originModel untouched. A null
	/// object, or one without a GameModel, is ignored.
	/// </summary>
	public void ChangeGameModel(GameObject _model)
	{
		if (_model == null)
		{
			return;
		}

		GameModel gameModel = _model.GetComponent<GameModel>();
		if (gameModel == null)
		{
			return;
		}

		model.gameObject.SetActive(false);
		model = gameModel;
		model.OwnerUnit = this;
		modelAnimation = model.GetComponent<Animation>();

		DoIdle(0.1f, "battlestand");
	}

	/// <summary>
	/// Returns the swapped-in model to SpawnPool, reactivates originModel and puts the unit back
	/// into battlestand.
	/// </summary>
	public void RestoreGameModel()
	{
		SpawnPool.Disable(model.gameObject);
		model = originModel;
		model.gameObject.SetActive(true);
		model.OwnerUnit = this;
		modelAnimation = model.GetComponent<Animation>();

		DoIdle(0.1f, "battlestand");
	}

	public void StoreDurationEffects(Transform _durationFX)
	{
		durationEffects.Enqueue(_durationFX);
	}

	/// <summary>
	/// Disables each stored duration FX that still exists, empties the queue, then restores the
	/// unit's shader state.
	/// </summary>
	public void ResetDurationEffects()
	{
		foreach (Transform durationFX in durationEffects)
		{
			if (durationFX != null)
			{
				SpawnPool.Disable(durationFX.gameObject);
			}
		}

		durationEffects.Clear();
		ShaderManager.Instance.RestoreState(this, false);
	}

    #region skill
    /// <summary>
    /// Only DEATHMATCH, DARK_EVEL and DEMON load an FX, from the common effect bundle. These are
    /// the same three types for which DeadEffect spawns deadFX. SMOKE, FIRE, WATER and unknown
    /// types load nothing.
    /// </summary>
    public void LoadDeadFX(bool _hero = true)
    {
		var deadType = TypeUNITDEADTYPE.UNIT_DEAD_TYPE.SMOKE;

		if (_hero)
		{
			deadType = (TypeUNITDEADTYPE.UNIT_DEAD_TYPE)ClientTableDataBaseDefine.
				Hero.GetintColumn(this.uniqueId, FieldHero.FIELD.BATTLE_DEAD);
		}
		else
		{
			deadType = (TypeUNITDEADTYPE.UNIT_DEAD_TYPE)ClientTableDataBaseDefine.
				Monster.GetintColumn(this.uniqueId, FieldMonster.FIELD.BATTLE_DEAD);
		}

		string abName = "effect/common.abd";

		switch (deadType)
		{
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.SMOKE:
				{

				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.DEATHMATCH:
				{
					this.StartCoroutine(
						AssetBundleManager.Instance.DoLoadCoroutine(
							abName, "DeadFx_Elf", CallbackLoadDeadFX,
							SafeInstantiater.InstantiateType.None, false
							, ABLoadingType.None)
						);
				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.DARK_EVEL:
				{
					this.StartCoroutine(
						AssetBundleManager.Instance.DoLoadCoroutine(
							abName, "DeadFx_DarkElf", CallbackLoadDeadFX,
							SafeInstantiater.InstantiateType.None, false
							, ABLoadingType.None)
						);
				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.DEMON:
				{
					this.StartCoroutine(
						AssetBundleManager.Instance.DoLoadCoroutine(
							abName, "DeadFx_Demon", CallbackLoadDeadFX,
							SafeInstantiater.InstantiateType.None, false
							, ABLoadingType.None)
						);
				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.FIRE:
				{

				}
				break;
			case TypeUNITDEADTYPE.UNIT_DEAD_TYPE.WATER:
				{

				}
				break;
			default:
				break;
		}	
			
	}

	/// <summary>
	/// Keeps the loaded prefab in deadFX, then spawns one instance far below the map at y = -1000
	/// and deactivates it, so SpawnPool has handled this prefab before DeadEffect spawns it.
	/// </summary>
	private bool CallbackLoadDeadFX(Object _obj, string _abName)
    {
		if (_obj == null)
		{
			return false;
		}

		this.deadFX = (GameObject)_obj;

		var findObject = SpawnPool.Spawn(
								this.deadFX, new Vector3(0f, -1000f),
								Quaternion.identity);
		findObject.SetActive(false);

		return true;
	}

	public void LoadAnimationData()
	{
		// The count is taken before the loads start. CallbackLoadAnimation decrements it once per
		// clip load that calls back, and CheckEndAction waits for it to reach 0.
		loadAnimationCount = model.animationNames.Length;
		if (loadAnimationCount > 0)
		{
			string prefabAbName;
			if (unitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO)
				prefabAbName = ClientTableDataBaseDefine.Hero.GetStringColumn(uniqueId, FieldHero.FIELD.PREFAB_NAME, false);
			else
				prefabAbName = ClientTableDataBaseDefine.Monster.GetStringColumn(uniqueId, FieldMonster.FIELD.PREFAB_NAME, false);

			// Each clip's bundle name is the prefab bundle name with "prefab" replaced by the clip
			// name; "hero_a_prefab" with clip "attack01" becomes "hero_a_attack01".
			for (int i = 0; i < loadAnimationCount; i++)
			{
				string animationClipAbName = prefabAbName.Replace("prefab", model.animationNames[i]);

				StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(
					animationClipAbName,
					model.animationNames[i]
					, this.CallbackLoadAnimation,
					SafeInstantiater.InstantiateType.None, true
					, ABLoadingType.None)
					);
			}
			// The coroutine arguments were evaluated when each load started, so emptying the array
			// here does not affect pending loads. A later call finds Length 0 and leaves the
			// counter unchanged.
			System.Array.Clear(model.animationNames, 0, model.animationNames.Length);
			System.Array.Resize<string>(ref model.animationNames, 0);
		}
	}

	/// <summary>
	/// Decrements the pending count on both failure and success so CheckLoadAnimation can finish.
	/// The clip is registered without the "(Clone)" suffix, so PlayAnimation finds it by its plain
	/// name.
	/// </summary>
	private bool CallbackLoadAnimation(Object _obj, string _abName)
	{
		if (_obj == null)
		{
			loadAnimationCount--;
			return false;
		}

		AnimationClip animationClip = (AnimationClip)_obj;
		string clipName = animationClip.name.Replace("(Clone)", string.Empty);
		modelAnimation.AddClip(animationClip, clipName);

		loadAnimationCount--;

		Debug.Log("unit : " + this + ", anim load! " + clipName + ", remain count = " + loadAnimationCount);

		return true;
	}
	#endregion

	#region effects

	/// <summary>
	/// Stun plays the stun clip with no fade. Freeze plays nothing, so the current pose stays. Any
	/// other state calls DoIdle, which itself does nothing unless crowControlState is None.
	/// </summary>
	public void PlayCrowdControlAnimation(float _fadeTime = 0.0f)
	{
		if (state == UnitState.Dead)
		{
			return;
		}

		if (crowControlState == UnitState.Stun)
		{
			PlayAnimation("stun", 0.0f);
		}
		else if (crowControlState == UnitState.Freeze)
		{
		}
		else
		{
			DoIdle(0.1f);
		}
	}

	//이 유닛이 애니메이션 연출중인지 확인한다
	public bool IsPlayAnimation(string _name)
	{
		if (modelAnimation == null || modelAnimation.GetClip(_name) == null)
		{
			return false;
		}
		return modelAnimation.IsPlaying(_name);
	}

	// The clip's length, or 0 when the model has no such clip.
	public float GetAnimationLength(string _name)
	{
		AnimationClip clip = modelAnimation != null ? modelAnimation.GetClip(_name) : null;
		return clip != null ? clip.length : 0.0f;
	}
	/// <summary>
	/// 애니메이션만 바꿈.. 상태는 이곳에서 바꾸지 않음.
	/// </summary>
	public float PlayAnimation(string _name, float _fadeTime = 0f)
	{
		if (modelAnimation == null) {
			Debug.LogError("Animation is not exist! - " + name + " : " + _name);
			return 0.0f;
		}

		if( modelAnimation.GetClip(_name) == null ){
			return 0.0f;
		}

		if (state == UnitState.Dead)
		{
			return 0f;
		}

		if (_name == "attack01" || _name == "attack02"
			|| _name == "skill01" || _name == "skill02" || _name == "skill03" || _name == "skill04")
		{
			modelAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
		}

		currentAnimation = _name;

		modelAnimation.CrossFade(_name, _fadeTime);
		modelAnimation[_name].speed = 1;

		return modelAnimation[_name].length;
	}

	public void StopAnimation()
	{
		if (modelAnimation == null) {
			return;
		}
		modelAnimation.Stop();
	}
	#endregion

	/// <summary>
	/// Sets Victory directly and strips applied FX. It waits out the victory clip, or no time when
	/// the clip is missing, then starts the loop clip.
	/// </summary>
	private System.Collections.IEnumerator PlayVictoryMotion()
	{
		state = UnitState.Victory;

		health.RemoveApplyFXEffect(false);

		float length = PlayAnimation("victory", 0.0f);

		yield return new WaitForSeconds(length);

		PlayAnimation("victory_loop", 0.0f);
	}

	public void ShowOverheadUI(bool _show)
	{
		if (overheadGauge == null) return;
		overheadGauge.gameObject.SetActive(_show);
	}

	/// <summary>
	/// Returns null when there is no model. Otherwise the model's skill is cleared first, so an
	/// unknown name leaves the model with none.
	/// </summary>
	public SkillBase SetSkill(string skillName) {
		if (model == null) {
			return null;
		}
		model.SetSkill(null);

		SkillBase skill = GetSkill(skillName);
		if (skill) {
			model.SetSkill(skill.gameObject);
		}
		return skill;
	}

	/// <summary>
	/// Refuses a name already present and a component already stored under another name. Accepted
	/// entries are kept sorted by key, which sets the order the lookups below scan.
	/// </summary>
	public bool AddSkillObjectList(string _name, SkillBase _skill)
	{
		if(skillObjectList.ContainsKey(_name) == true ||
		skillObjectList.ContainsValue(_skill) == true)
        {
			return false;
        }

		skillObjectList.Add(_name, _skill);

		return true;
	}

	public bool AddExtraMotionSkill(SkillBase _skill) {
		if (extraMotionSkillList.Contains(_skill)) {
			return false;
		}
		extraMotionSkillList.Add(_skill);
		return true;
	}

	/// <summary>
	/// Linear scan in key order; the first skill with a matching uSkillID wins.
	/// </summary>
	public SkillBase GetSkill( uint _skillIdx ){
		IEnumerator<KeyValuePair<string, SkillBase>> enumerator = skillObjectList.GetEnumerator();
		while ( enumerator.MoveNext()) {
			if (enumerator.Current.Value.uSkillID == _skillIdx ) {
				return enumerator.Current.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// ResetPosition uses this overload with FLAG.MAX to choose the unit's default skill.
	/// </summary>
	public SkillBase GetSkill(Hero_Skill.FLAG _skillType)
	{
		IEnumerator<KeyValuePair<string, SkillBase>> enumerator = skillObjectList.GetEnumerator();
		while(enumerator.MoveNext())
        {
			if(enumerator.Current.Value.type == _skillType)
            {
				return enumerator.Current.Value;
            }
        }
		return null;
	}

	public SkillBase GetSkill(string skillName)
	{
		SkillBase skill;
		skillObjectList.TryGetValue(skillName, out skill);
		return skill;
	}

	public SkillBase GetExtraMotion(uint _skillID) {
		foreach (SkillBase extraMotionSkill in extraMotionSkillList) {
			if (extraMotionSkill.uSkillID == _skillID) {
				return extraMotionSkill;
			}
		}
		return null;
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, but both lists are emptied at once, so
	/// the lookups stop finding these skills right away.
	/// </summary>
	public void ClearSkillObjectList()
	{
		for (int i = 0; i < extraMotionSkillList.Count; i++)
			Destroy(extraMotionSkillList[i]);

		foreach (var skillBase in skillObjectList.Values)
		{
			Destroy(skillBase);
		}

		extraMotionSkillList.Clear();
		skillObjectList.Clear();
	}

	/// <summary>
	/// True as soon as any stored skill has a patternIdx of 0 or more.
	/// </summary>
	public bool IsPatternSkill()
	{
		IEnumerator<KeyValuePair<string, SkillBase>> enumerator = skillObjectList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.patternIdx > -1)
			{
				return true;
			}
		}

		return false;
	}

	public void AddPatternSkillLists(List<SkillBase> _patternList)
    {
		patternSkillLists.Add(_patternList);
    }

	public SkillBase GetPatternSkillToIndex(int _patternIdx, int _arrIdx)
    {
		if (patternSkillLists.Count > _patternIdx &&
			patternSkillLists[_patternIdx].Count > _arrIdx)
        {
			return patternSkillLists[_patternIdx][_arrIdx];
        }

		return null;
    }

	#region UnitVoice

	public void PlayVoice(VoiceType _type, int _voiceIndex = 0)
	{
		if (unitVoice != null)
		{
			unitVoice.Play(_type, _voiceIndex);
		}
	}

	public void PlaySkillSound(int _soundIdx)
	{
		if (attack != null && attack.CurrentSkill != null)
		{
			attack.CurrentSkill.OnPlaySkillSound(_soundIdx);
		}
	}
	#endregion

	#endregion

	/// <summary>
	/// The status enum value is the array index; anything at or past 20 returns 0.
	/// </summary>
	public int GetStatusValue(TypeUNITSTATUS.UNIT_STATUS _type)
	{
		int status = (int)_type;
		if ( status >= this.totalStatus.Length )
		{
			return 0;
		}

		return this.totalStatus[status];
	}

    public float CalculateExpectDamage(UnitBase _target)
	{
		if (attack == null || attack.CurrentSkill == null)
        {
			return 0f;
        }

		float damage = 0;

		return damage;
	}

	/// <summary>
	/// Falls back to the unit's own transform when there is no model, when the index is past
	/// LinkNodes (this case also logs a warning), or when that slot is empty.
	/// </summary>
	public Transform GetLinkNode(ClientGameDefine.LinkNode _link)
	{
		if (model == null)
		{
			return trans;
		}

		if (model.LinkNodes.Length <= (int)_link)
		{
			Debug.LogWarning(base.name + " LinkNodeError: " + _link);
			return trans;
		}

		if (model.LinkNodes[(int)_link])
		{
			return model.LinkNodes[(int)_link];
		}

		return trans;
	}

	/// <summary>
	/// Needs a target tile with a unit on it. Tile color: SUPPORT skills always get the buff color,
	/// DEFENCE skills get the buff color when the target has the same unitType and the target
	/// marker otherwise, and all other skills get the target marker. When the target is another
	/// unit, this unit turns to face it and the turn table is given every current skill target
	/// except itself.
	/// </summary>
	public void SeeTarget()
	{
		if (BattleController.skillTargetTile == null)
		{
			return;
		}

		UnitBase targetUnit = BattleController.skillTargetTile.tileOnUnit;
		if (targetUnit == null)
		{
			return;
		}

		BattleUI.ShowTargetUnitWindow(true, this, targetUnit);

		if (attack.CurrentSkill)
		{
			if (attack.CurrentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.SUPPORT)
			{
				BattleController.skillTargetTile.EnableTile(this, TileColorType.BuffRangeDirection);
			}
			else if (attack.CurrentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.DEFENCE)
			{
				if (this.unitType == targetUnit.unitType)
				{
					BattleController.skillTargetTile.EnableTile(this, TileColorType.BuffRangeDirection);
				}
				else
				{
					BattleController.skillTargetTile.EnableTile(this, TileColorType.TargetMarker);
				}
			}
			else
			{
				BattleController.skillTargetTile.EnableTile(this, TileColorType.TargetMarker);
			}
		}

		if (targetUnit != this)
		{
			Vector3 dir = targetUnit.Trans.position - this.Trans.position;
			// Zeroing y keeps the facing horizontal so the unit does not tilt toward targets
			// standing higher or lower.
			dir.y = 0;
			dir.Normalize();

			trans.forward = dir;

			if (BattleController.Instance)
			{
				BattleController.Instance.marker.RaycastMarker();
			}

			if (BattleUI.Instance)
			{
				List<UnitBase> lockOnUnits = new List<UnitBase>();

                for ( int i = 0; i < BattleController.skillTargetLists.Count; ++i ) {
                	if( this != BattleController.skillTargetLists[ i ] ) {
						lockOnUnits.Add( BattleController.skillTargetLists[ i ] );
					}
				}
            	BattleUI.Instance.turnTable.ShowSelectTarget( lockOnUnits );
			}
		}
	}

	public IEnumerator OnDotDamageDie()
	{
		// Waits for the length of the "dead" clip, or no time when the model has no dead clip.
		float _delay = GetAnimationLength("dead");
		yield return new WaitForSeconds(_delay);

		// Reports the action to the controller only after that wait.
		BattleController.SendBattle_Action(true, null);
	}

	/// <summary>
	/// 유닛의 행동 단계에 대한 처리..
	/// </summary>
	public bool OnMyTurn()
	{
		if( health == null ) {
			return false;
		}
		StopCoroutine("DamageEffect");

		// DrainHP 에 의해 사망한 경우 턴을 돌리지 않음.
		if( health.HP <= 0 ){
			return false;
		}

		attack.showTile = false;
		attack.UpdateNetSkillInfo();
		onTurn = true;

		if (myUnit == false)
		{
			ResetPosition(Quaternion.identity);
			return true;
		}

		if( health.CheckCCState() ) {
			// cc에 의해 후속 처리가 더이상 필요 없음.
			BattleController.SendBattle_Action(true, null);
			return false;
		}

		// onAuto is cleared unless autoMode is on, before CheckAutoMode runs.
		if (!BattleController.autoMode)
		{
			BattleController.onAuto = false;
		}

		BattleController.CheckAutoMode();

		ResetPosition(Quaternion.identity);

		return false;
	}

	/// <summary>
	/// Player objects check crowd control and get their attack tiles and skill icons. A unit with
	/// HP 0 or less logs a warning and returns before onTurn is set. A unit with myUnit false then
	/// starts ProcessBattleMove.
	/// </summary>
	public void TestOnMyTurn()
	{
		attack.showTile = false;

		if (objectType == ClientGameDefine.ObjectType.Player)
		{
			health.CheckCCState();
			attack.showTile = true;


			if (BattleUI.Instance)
			{
				BattleUI.Instance.attackButtons.ChangeActiveSkillIcon(this);
			}
		}

		StopCoroutine("DamageEffect");

		if (health.HP <= 0)
		{
			Debug.LogWarning("!!!!OnMyTurn Error!!!!" + trans + " - health.HP <= 0");
			return;
		}
		onTurn = true;

		ResetPosition(Quaternion.identity);

		if (!myUnit)
		{
			BattleController.ProcessBattleMove();
		}
	}

	
    /// <summary>
    /// A commandStep above 0 means a choice was under way. In that case the target, target list,
    /// range tiles and move are undone, the rotation is applied, and the unit is optionally moved
    /// back to _originTile with tile occupancy updated. Markers are then hidden and the camera
    /// refocused on the top node. On every call commandStep becomes 0, the default FLAG.MAX skill
    /// is chosen if none is current, and its range is shown.
    /// </summary>
    public void ResetPosition(Quaternion _rot, MapNavTile _originTile = null)
    {
        if (commandStep > 0)
        {
				BattleController.skillTargetTile = null;
				BattleController.ClearSkillTargetLists();

            if (attack)
            {
                attack.ClearAttackRangeTiles();
            }
            if (movement)
            {
                movement.ResetMove();
            }

            trans.rotation = _rot;

            if (_originTile)
            {
                trans.position = _originTile.trans.position;

                currentTile.tileOnUnit = null;
                currentTile = _originTile;
                currentTile.tileOnUnit = this;

                model.RaycastShadow();
            }


            BattleController.Instance.attackMarker.AllDisable();
            BattleController.PlayFocus(GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, false);
        }

        commandStep = 0;

        if (attack)
        {
            if (attack.CurrentSkill == null)
            {
                attack.CurrentSkill = GetSkill(Hero_Skill.FLAG.MAX);
            }

            attack.DllShowAddSkillRange();
        }
    }

	/// <summary>
	/// Starts a hide coroutine only for the range sets that still hold tiles.
	/// </summary>
	public void HideAllRange()
	{
		if (movement && movement.canMoveTile.Count > 0)
		{
			StartCoroutine(movement.HideMoveRangeCoroutine());
		}

		if (attack)
		{
			if (attack.canAttackTile.Count > 0 ||
				attack.moveRangeAddAttackRange.Count > 0 ||
				attack.canSkillFxTile.Count > 0)
			{
				StartCoroutine(attack.HideAttackRangeCoroutine());
			}
		}
	}

	/// <summary>
	/// With clip loads pending it goes through CheckLoadAnimation first, so a queued step does not
	/// run before its animations are registered.
	/// </summary>
	public void CheckEndAction(float _endDelay = 0f)
	{
		if (loadAnimationCount > 0)
		{
			StartCoroutine(CheckLoadAnimation(_endDelay));
		}
		else
		{
			StartCoroutine(CheckEndActionCoroutine(_endDelay));
		}
	}

	public IEnumerator CheckLoadAnimation(float _endDelay)
	{
		// Polls once per frame until every clip requested by LoadAnimationData has called back through
		// CallbackLoadAnimation. If a clip load never calls back, this loop never exits and the
		// turn never ends.
		while (loadAnimationCount != 0)
		{
			yield return null;
		}

		StartCoroutine(CheckEndActionCoroutine(_endDelay));
	}


	/// <summary>
	/// Each call consumes at most one queued step, after the end delay and a 0.2 s pause. The next
	/// step runs only when CheckEndAction is called again. With MoveBehavior's Move then Idle, the
	/// first call moves, the second returns to idle, and the third finds the queue empty and ends
	/// the turn. A dequeued state other than Idle, Move or Attack is stored but nothing runs.
	/// </summary>
	public IEnumerator CheckEndActionCoroutine(float endDelay)
	{
		isAction = true;

		yield return new WaitForSeconds(endDelay);
		HideAllRange();

		if (actionQueue.Count > 0 && !forceEndTurn)
		{
			state = actionQueue.Dequeue();

			switch (state)
			{
				case UnitState.Idle:

					yield return new WaitForSeconds(0.2f);
					ActionIdle();
					break;
				case UnitState.Move:

					yield return new WaitForSeconds(0.2f);
					if (movement)
					{
						movement.OnMove();
					}
					break;
				case UnitState.Attack:

					//턴테이블 중일땐 버튼 사라지도록, 공격 버튼 누를때 턴테이블 끔
					if (BattleUI.Instance)
					{
						BattleUI.Instance.attackButtons.HideAttackButtons();
					}

					yield return new WaitForSeconds(0.2f);
					if (attack)
					{
						attack.OnSkill();
					}
					break;
			}
		}
		else
		{
			StartCoroutine(EndTurn(false));
		}
	}

	/// <summary>
	/// With steps pending it only sets the flag, so the current step finishes and the next
	/// CheckEndActionCoroutine ends the turn; with an empty queue the turn ends now.
	/// </summary>
	public void ForceEndTurn()
	{
		int count = actionQueue.Count;
		if (count > 0)
		{
			forceEndTurn = true;
		}
		else
		{
			StartCoroutine(EndTurn(false));
		}
	}

	/// <summary>
	/// Both branches wait 0.1 s; only the non-delayed branch hides the attack buttons first. Buff
	/// and CC turn counts update before PlayCrowdControlAnimation, so the pose matches the updated
	/// state. Target HPs are synced against this unit's position before the target list is cleared,
	/// and the turn fields are reset before FinishTurn passes control on.
	/// </summary>
	public IEnumerator EndTurn(bool turnChangeDelay)
	{
		isAction = true;
		HideAllRange();		

		if (turnChangeDelay)
		{
			yield return new WaitForSeconds(0.1f);
		}
		else
		{
			if( BattleUI.Instance && BattleUI.Instance.attackButtons)
				BattleUI.Instance.attackButtons.HideAttackButtons();

			yield return new WaitForSeconds(0.1f);
		}

		if (health)
        {
			health.CheckShaderEffect();
			health.UpdateBuffCCTurnCount(true);
		}

		actionQueue.Clear();
		PlayCrowdControlAnimation();
		BattleController.ProcessParameterUpdate();

		for( int i = 0; i < BattleController.skillTargetLists.Count; ++i ){
			BattleController.skillTargetLists[ i ].Health.ExactlyHP( trans.position );
		}

		BattleController.skillTargetTile = null;
		BattleController.ClearSkillTargetLists();

		if (attack)
		{
			attack.CurrentSkill = null;
		}

		if (ai)
		{
			ai.startThinking = false;
		}

		onTurn = false;
		isAction = false;
		forceEndTurn = false;
		commandStep = 0;

		BattleController.FinishTurn();
	}

	/// <summary>
	/// The battle core picks the tile to move to, and a negative index is clamped to tile 0. It
	/// returns false when that tile is occupied, or when no path exists, which includes already
	/// standing on it. Otherwise the path is given to movement and true is returned.
	/// </summary>
	public bool SetDestMoveTileToTarget(int _targetBattleID)
	{
		int moveTileIndex = DllBattleCore.Core.GetSkillMoveTileToTarget(this.battleId, _targetBattleID,
            (int)this.attack.CurrentSkill.uSkillID);

		moveTileIndex = Mathf.Max(moveTileIndex, 0);

		if (BattleController.Instance)
        {
			MapNavTile nTile= BattleController.Instance.mapNav.GetTile(moveTileIndex);
			if (nTile && nTile.tileOnUnit != null)
			{
				this.movement.moveDestTile = null;
				return false;
			}
		}

		List<int> path = new List<int>();

		if (moveTileIndex != currentTile.idx)
		{
			DllBattleCore.Core.GetMovePathA(this.battleId, moveTileIndex, ref path);
		}

		if (path.Count > 0)
		{
			if (movement)
			{
				movement.SetFollowPath(path);
				movement.SetFollowMaxmoves();
			}
		}
		else
		{
			movement.moveDestTile = null;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns -1 when the skill is lock-on or the same tile is picked again, and 0 in every other
	/// case, including after the target has been switched. A switch happens only when the tile is
	/// inside canAttackTile. The old target tile is recolored first, then targets are recomputed
	/// for the new tile.
	/// </summary>
	public int IsChangeAttackTarget(MapNavTile _targetTile)
	{
		if (this.attack && attack.CurrentSkill)
		{
			//lock on 모드에 대한 예외처리..
			if (this.attack.CurrentSkill.skillRangeType == TypeSKILLUSEAREA.SKILL_USE_AREA.LOCKON)
			{
				return -1;
			}

			if (BattleController.skillTargetTile)
			{
				//이전에 잡아논 타겟 타일이랑 선택한 타일이랑 같을때..
				if (_targetTile == BattleController.skillTargetTile)
				{
					return -1;  //NO CHANGE..
				}

				bool bExistTile = false;
				foreach (MapNavTile navTile in attack.canAttackTile)
				{
					if (navTile == _targetTile) { bExistTile = true; break; }
				}

				//이동 가능한 지역 안에서 타일 변경이 된건지 체크..
				if (bExistTile == false)
				{
					return 0;
				}

				//해당 타일로 이동할 수 잇으므로 처리함.

				BattleController.Instance.attackMarker.AllDisable();

				BattleController.skillTargetTile.EnableTile(this, TileColorType.AddAttackRangeEnemy);
				attack.ClearAttackRangeTiles();
				BattleController.skillTargetTile = _targetTile;
				BattleController.ClearSkillTargetLists();
				attack.DllCheckTarget();
			}
			else
			{
				return 0;
			}
		}

		return 0;
	}

	//imp : 실제 엑션을 하기 전 상태로 되돌아오면 해줘야 할 모든 것을 담당하는 함수..
	//초기 턴 준비도중
	public void ActionIdle()
	{
		//행동을 선택할 수 있는 시간이 끝난 관전 또는 이전 턴을 체크 하기 위함..
		if( BattleController.Phase >= TypeBattlePhase.BattlePhase.PHASE_WAIT ) {
			return;
		}

		// Marks that selection has begun; ResetPosition undoes the choice only when commandStep is
		// above 0.
		commandStep = 1;
		isAction = false;

		// Manual control shows the cancel button and recomputes targets. The other branch hands
		// the action to the controller, except in Arena battles.
		if (myUnit && 
			BattleController.onAuto == false &&
			BattleController.autoMode == false
			)
		{
			if (BattleUI.Instance == null)
			{
				return;
			}
			BattleUI.Instance.attackButtons.cancelActionButton.gameObject.SetActive(true);

			if (attack)
			{
				BattleController.ClearSkillTargetLists();
				attack.DllCheckTarget();
			}
		}
		else
		{
			//내유닛이 아니거나 auto모드일 따...
			//AUTO 인 상태에서 스테이지 전투 신호가 와서 휴식이 가버리는 현상 예외.
			if (StageManager.BattleType != ClientGameDefine.BattleType.Arena)
			{
				BattleController.ProcessBattleAction();
			}
		}

		// The camera focuses on the target unit's damage node when one stands on the target tile,
		// otherwise on the tile itself.
		if (BattleController.skillTargetTile)
		{
			if (BattleController.skillTargetTile.tileOnUnit)
            {
				BattleController.PlayFocus(BattleController.skillTargetTile.tileOnUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Damage).position, true);
			}
            else
            {
				BattleController.PlayFocus(BattleController.skillTargetTile.trans.position, true);
			}
		}
	}

	/// <summary>
	/// Queues Move then Idle, so after moving the unit comes back to action selection. Without a
	/// movement component the turn ends instead.
	/// </summary>
	public void MoveBehavior()
	{
		if(movement)
		{
			movement.SetFollowMaxmoves();
			actionQueue.Enqueue(UnitState.Move);
			actionQueue.Enqueue(UnitState.Idle);

			CheckEndAction();
		}
		else
		{
			StartCoroutine(EndTurn(false));
		}
	}

	/// <summary>
	/// Queues a single Attack step; without an attack component the turn ends instead.
	/// </summary>
	public void AttackBehavior()
	{
		if (attack) {
			actionQueue.Enqueue(UnitState.Attack);
			CheckEndAction();
		} else {
			StartCoroutine(EndTurn(false));
		}
	}

	/// <summary>
	/// Returns false without a movement component. CheckCanAddAttackTile and
	/// CheckCanUseSkillRangeTile test moveRangeAddAttackRange and canAttackTile on attack in the
	/// same way.
	/// </summary>
	public bool CheckCanMoveTile(MapNavTile _targetTile)
    {
		if (movement)
		{
			return movement.canMoveTile.Contains(_targetTile as MapNavTile);	
		}
		return false;
	}

	public bool CheckCanAddAttackTile(MapNavTile _targetTile)
    {
		if (attack)
        {
			return attack.moveRangeAddAttackRange.Contains(_targetTile as MapNavTile);
		}
		return false;
    }


	public bool CheckCanUseSkillRangeTile(MapNavTile _targetTile)
    {
		if (attack)
        {
			return attack.canAttackTile.Contains(_targetTile as MapNavTile);
		}
		return false;
    }

	//유저 선택에 대한 관련 처리 - 행동을 바로하는 경우(지정형, 타겟형) / 경우를 세분화해야한다.
	public bool SelectBehavior(int targetDistance)
    {
		// The local isAction is separate from the field; it is the return value and is true only
		// when an Attack step was queued.
		bool isAction = false;

		// A positive distance with a unit on the target tile means moving toward it. The path ends
		// on the tile the core picks for the current skill, clamped to 0.
		if (targetDistance > 0 && BattleController.skillTargetTile && BattleController.skillTargetTile.tileOnUnit)
		{
            int moveTileIndex = DllBattleCore.Core.GetSkillMoveTileToTarget(this.battleId, BattleController.skillTargetTile.tileOnUnit.battleId,
                (int)this.Attack.CurrentSkill.uSkillID);

            moveTileIndex = Mathf.Max(moveTileIndex, 0);

            List<int> path = new List<int>();
            DllBattleCore.Core.GetMovePathA(this.battleId, moveTileIndex,ref path);
	

			// An empty path queues nothing, so the CheckEndAction below finds an empty queue and
			// ends the turn.
			if (path.Count > 0)
			{
				if (movement)
				{
					movement.SetFollowPath(path);
					movement.SetFollowMaxmoves();
					actionQueue.Enqueue(UnitState.Move);
				}

				// After moving, the unit attacks only when the AI has started thinking; otherwise
				// it returns to idle selection.
				if (ai.startThinking)
				{
					isAction = true;
                    actionQueue.Enqueue(UnitState.Attack);
				}
				else 
				{
					actionQueue.Enqueue(UnitState.Idle);
				}
			}

			CheckEndAction();
		}
		else
		{
			actionQueue.Enqueue(UnitState.Attack);
			isAction = true;
			//여기가 영웅의 자동 공격에 대한 처리.

			CheckEndAction();
		}

		return isAction;
    }

	//유저 선택에 대한 관련 처리 - 행동을 바로하는 경우(지정형, 타겟형) / 경우를 세분화해야한다.
	public bool SelectAIBehavior( int _distance, int _tarPos )
	{
		bool isAction = false;

		if (_distance > 0)
		{
			_tarPos = Mathf.Max(_tarPos, 0);
			
			List<int> path = new List<int>();
			DllBattleCore.Core.GetMovePathA(this.battleId, _tarPos ,ref path);
			
			if (path.Count > 0)
			{
				if (movement)
				{
					movement.SetFollowPath(path);
					movement.SetFollowMaxmoves();
					actionQueue.Enqueue(UnitState.Move);
				}
				
				if (ai.startThinking)
				{
					isAction = true;
					actionQueue.Enqueue(UnitState.Attack);
				}
				else 
				{
					actionQueue.Enqueue(UnitState.Idle);
				}
			}
			
			CheckEndAction();
		}
		else
		{
			actionQueue.Enqueue(UnitState.Attack);
			isAction = true;

			//여기가 영웅의 자동 공격에 대한 처리.

			CheckEndAction();
		}
		
		return isAction;
	}

	/// <summary>
	/// Creates a child object named ShaderState holding a ShaderStateList owned by this unit; a new
	/// one is created on each call.
	/// </summary>
	protected void InitShaderStateObject()
    {
		GameObject tempObj = new GameObject("ShaderState");
		shaderStateList = tempObj.AddComponent<ShaderStateList>();
		shaderStateList.owner = this;
		tempObj.transform.parent = this.transform;
	}

    #endregion

    #region Type Define & Private Methods
		#region TypeDeficne
		public enum BattleEventState : int
        {
			None = 0,
			Spawn = 1,
			ChangePhase = 2,
			Dead = 3,
		}

		/// <summary>
		/// Idle, Move and Attack serve as queued turn steps; Stun and Freeze are read from
		/// crowControlState; Dead and Victory are set on state.
		/// </summary>
		public enum UnitState : int
		{
			None = 0,
			Idle = 1,
			SearchTarget = 2,
			Move = 3,
			Attack = 4,
			Skill = 5,
			Damage = 6,
			Dead = 7,
			Stun = 8,
			Freeze = 9,
			Victory = 10,
			ReserveRevive = 11,
			TestMode = 12
		};
		#endregion
	#endregion
}
