/*
 * Runs one turn-based battle on the client. It keeps static battle state (phase, turn state,
 * active unit, units by battle id) that survives scene loads, and moves through phases with
 * ChangeBattleState, while Update calls the phase's per-frame callback. Server packets are
 * registered through RecvAddBattlePackets before each start request. Unit-info packets either load
 * prefabs asynchronously or refresh units that already exist, and turn, move and action packets
 * are stored and then replayed through the Process* methods. Touch input goes through
 * BattleTouchEvent to two command steps, which send packets in network mode or drive the units
 * locally when offline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static DllBattleCore;


public class BattleController : MonoBehaviour
{
	/// <summary>
	/// Singleton reference: assigned in Awake and set back to null in ResetBattle. Most static
	/// helpers below read Instance without a null check, so they may only be called while a
	/// controller exists.
	/// </summary>
	protected static BattleController instance = null;
	public static BattleController Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Shared camera used by PlayFocus and by touch dragging, rotation and zoom. PlayFocus skips
	/// the call when it is null, but the input paths use it directly.
	/// </summary>
	protected static CameraControler cameraController = null; 
	/// <summary>
	/// Clears movingCamera before focusing, so the next single-finger touch calls ReadyTouchMoving
	/// again and starts a fresh drag anchor instead of continuing the drag from before the focus.
	/// </summary>
	public static void PlayFocus(Vector3 _pos, bool _halfMoving = true) {
		if(cameraController) {
			BattleController.movingCamera = false;
			cameraController.PlayFocus(_pos, _halfMoving);
		}
	}

	/// <summary>
	/// Unit whose turn is running. ProcessBattleTurn sets it to slot 0 of the turn table, and
	/// FinishTurnCoroutine clears it. Most touch and send paths need it to be non-null.
	/// </summary>
	protected static UnitBase currentActiveUnit;
	public static void SetCurrentActiveUnit(UnitBase _unit) {
		currentActiveUnit = _unit;
	}
	public static UnitBase CurrentActiveUnit {
		get {
			return currentActiveUnit;
		}
	}
	/// <summary>
	/// Current phase. ChangeBattleState assigns it, but several packet handlers and
	/// SetBattlePhaseBattleFinish write it directly, which skips that method's side effects.
	/// RecvBattleTurn compares phases by their integer value, so the order of the enum members
	/// matters.
	/// </summary>
	protected static BattlePhase battlePhase;
	public static BattlePhase Phase {
		get {
			return battlePhase;
		}
	}
    
	/// <summary>
	/// Assigns the phase directly, so no coroutine starts and updateBattleCallback is left as it
	/// was.
	/// </summary>
	public static void SetBattlePhaseBattleFinish()
	{
		battlePhase = BattlePhase.BattleFinish;
	}

	/// <summary>
	/// Phase to return to after a battle event. RestoreBattleState applies it once battleEventUnits
	/// is empty. The BattleEvent branch and the None branch of ChangeBattleState write it.
	/// </summary>
	protected BattlePhase nextBattlePhase;
	/// <summary>
	/// Reset to TurnWait when the Battle phase starts and again after each finished turn.
	/// UpdateCheckBattleEvent starts queued events only in TurnWait, and CanUnitInput accepts
	/// touches only in TurnOn.
	/// </summary>
	protected static BattleTurnState battleTurnState = BattleTurnState.TurnWait;     
	public static BattleTurnState TurnState {
		get {
			return battleTurnState;
		}
	}
	
	/// <summary>
	/// Every loaded unit, keyed by its server battle id. It is static, so Awake and ResetBattle
	/// clear it explicitly. AddBattleUnits keeps the first unit added for an id.
	/// </summary>
	protected static System.Collections.Generic.Dictionary<int, UnitBase> battleUnits = new Dictionary<int, UnitBase>(20);
	
	/// <summary>
	/// Value written to Time.timeScale while the battle runs: 1.2 normally and 1.8 in double-speed
	/// mode, as set by UpdateDoubleSpeedMode.
	/// </summary>
	public static float battleSpeed = 1.2f;
	public static bool doubleSpeedMode = false;
	public static bool pause = false;

	/// <summary>
	/// Kind of action last sent or processed. SendBattleTurn resets it to TURN_END, and
	/// CancelTouchAction reads it to decide whether a server-side move cancel is needed.
	/// </summary>
	protected static _CM_QRY_BATTLE_ACTION_FLAG.FLAG playerActionType = _CM_QRY_BATTLE_ACTION_FLAG.FLAG.TURN_END;
	/// <summary>
	/// Set by the first RecvBattleTurn after a start, so the wait indicator is hidden only once.
	/// Awake resets it.
	/// </summary>
	public static bool isRecvTurnTablePacket = false;
	/// <summary>
	/// Marks that a turn table is waiting to be applied. ProcessBattleTurn applies it only when
	/// this is true and clears it first, so each turn table is applied once.
	/// </summary>
	protected static bool recvTurnInfo = false;
	/// <summary>
	/// When true, FinishTurnCoroutine skips _turnEndHandler once and then clears the flag.
	/// </summary>
	protected static bool recvCheckPVPTurnTimePacket = false;		// 한 턴만 체크
	/// <summary>
	/// True from the moment this client sends a move, move cancel or action until the matching
	/// reply arrives. While it is set, CanUnitInput rejects touches. Receive handlers read it to
	/// tell replies to this client's own requests from other traffic.
	/// </summary>
	public static bool checkSendPacket = false;
	/// <summary>
	/// Cleared in Arena and Raid battles once an action or turn end is processed.
	/// </summary>
	public static bool updateTurnTimeCount;
	public delegate void SendPacketBattleAction(_CM_QRY_BATTLE_ACTION_FLAG.FLAG _actionType);
	public delegate void TurnEndHandler();
	public SendPacketBattleAction DelegateSendBattleAction;
	/// <summary>
	/// Invoked by FinishTurnCoroutine after each turn, unless recvCheckPVPTurnTimePacket asks to
	/// skip it.
	/// </summary>
	public TurnEndHandler _turnEndHandler;
	/// <summary>
	/// Tile that the current command targets. The touch steps set it, and so do the effect packets
	/// (from the action's target tile). BattleTouchStep2 compares a second tap with it to confirm
	/// the action.
	/// </summary>
	public static MapNavTile skillTargetTile;
	/// <summary>
	/// Units picked or hit by the current action. AddSkillTargetLists keeps it free of nulls and
	/// duplicates, and a move or skill packet clears it before it is rebuilt.
	/// </summary>
	public static List<UnitBase> skillTargetLists = new List<UnitBase>();

	public static bool isVictory {
		get; set;
	}

	/// <summary>
	/// The two team lists are filled by AddBattleUnits (split by myUnit) or AddTeamUnit (split by
	/// ObjectType). Their combined count is the number of unit turns per round in
	/// CalculateTurnCount.
	/// </summary>
	protected List<UnitBase> playerTeamUnits = new List<UnitBase>();
	protected List<UnitBase> enemyTeamUnits = new List<UnitBase>();
	public List<UnitBase> PlayerTeamUnits {
		get { return playerTeamUnits; }
	}
	public List<UnitBase> EnemyTeamUnits {
		get { return enemyTeamUnits; }
	}
	/// <summary>
	/// Searched by battle id in GetDeadUnit, and cleared when a continued game restores its units.
	/// </summary>
	public Queue<UnitBase> deadUnits = new Queue<UnitBase>();
	/// <summary>
	/// Units with a pending event. BattleStart, UpdateCheckBattleEvent and RestoreBattleState each
	/// take one unit at a time, so events run one after another.
	/// </summary>
	public Queue<UnitBase> battleEventUnits = new Queue<UnitBase>();

	public AnimationCurve cameraInterpolation;
	public float turnCameraFocusDelay = 1.0f;

	/// <summary>
	/// Rebuilt from every turn packet in server order. Slot 0 is the unit acting now.
	/// </summary>
	protected List<UnitBase> turnOrderUnits = new List<UnitBase>();

	public GameObject markMovePos; 
	public GameObject dropGoldFX;
    public GameObject commonRegenFX;
    /// <summary>
    /// Reward kinds announced by die-reward packets, used up by DropItems.
    /// </summary>
    protected System.Collections.Generic.Queue<TypeREWARDTYPE.REWARD_TYPE> dropItemKinds = new Queue<TypeREWARDTYPE.REWARD_TYPE>();
    /// <summary>
    /// Cached loaded prefabs, one for books and one for material and quest items.
    /// CreateItemPocketFX loads each only while its slot is null, so each prefab is loaded at most
    /// once per controller.
    /// </summary>
    protected GameObject dropItemPocket1 = null;
    protected GameObject dropItemPocket2 = null;

	/// <summary>
	/// Created in GetMapNavSpawnPoint only when the map has attribute tiles. CallbackAttributeFx
	/// keeps the first prefab loaded for each attribute.
	/// </summary>
	public Dictionary<BattleCoreDll.PublicCore_AttributeMapTile, GameObject> tileAttributeFXs;

	/// <summary>
	/// Writes Time.timeScale immediately, whatever the pause flag is.
	/// </summary>
	public static void UpdateDoubleSpeedMode()
	{
		if(doubleSpeedMode)
		{
			battleSpeed = 1.8f;
		}
		else
		{
			battleSpeed = 1.2f;
		}
        Time.timeScale = battleSpeed;
	}

    /// <summary>
    /// In Raid and Arena the flag is stored but Time.timeScale is left alone, so those battles keep
    /// running. The flag still blocks camera input there.
    /// </summary>
    public static void TogglePause(bool _pause)
    {
        pause = _pause;

        if( (StageManager.BattleType == ClientGameDefine.BattleType.Raid)
         || (StageManager.BattleType == ClientGameDefine.BattleType.Arena) )
        {
            return;
        }

        if(pause)
        {
            Time.timeScale = 0.0f;
        }
        else
        {
            Time.timeScale = battleSpeed;
        }
    }
    
	public static _CM_QRY_BATTLE_ACTION_FLAG.FLAG PlayerActionType {
		get { return playerActionType; }
	}

	/// <summary>
	/// Defaults for subclasses. The base controller acts as the raid leader and never reports the
	/// other user's auto mode.
	/// </summary>
	public virtual TeamMember.FLAG GetRaidTeamType()
	{
		return TeamMember.FLAG.LEADER;
	}

	public virtual bool GetOtherUserAutoModeState()
	{
		return false;
	}

	public virtual void SetOtherUserAutoModeState(bool _isOn)
	{

	}

	/// <summary>
	/// While set, touches are ignored (IsCanBattleTouch, On_TouchDown) and CheckAutoMode sends the
	/// auto request instead of showing skill tiles.
	/// </summary>
	public static bool autoMode {
		get; set;
	}

	public static bool onAuto {
		get; set;
	}

	public static Hero_Skill_Slot.FLAG battleButtonSlot {
		get; set;
	}

	public static void ClearSkillTargetLists() {
		skillTargetLists.Clear();
	}

	/// <summary>
	/// Returns false for a null or repeated target, so each unit appears at most once even when
	/// several effect packets hit it.
	/// </summary>
	public static bool AddSkillTargetLists(UnitBase _target) {
		if(_target == null) {
			return false;
		}
		if(skillTargetLists.Contains(_target)) {
			return false;
		}

		skillTargetLists.Add(_target);
		return true;
	}

	public void ClearTurnOrderUnits()
	{
		turnOrderUnits.Clear();
	}

	/// <summary>
	/// OBJECT-type units never enter the turn order. Returns true only when the unit was actually
	/// appended.
	/// </summary>
	public bool AddTurnOrderUnits(UnitBase addListUnit)
	{
		if(addListUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.OBJECT)
		{
			return false;
		}
		if(turnOrderUnits.Contains(addListUnit) == false)
		{
			turnOrderUnits.Add(addListUnit);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same OBJECT rule as AddTurnOrderUnits; a unit not in the list is ignored.
	/// </summary>
	public void RemoveTurnOrderUnits(UnitBase removeListUnit)
	{
		if(removeListUnit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.OBJECT)
		{
			return;
		}
		if(turnOrderUnits.Contains(removeListUnit))
		{
			turnOrderUnits.Remove(removeListUnit);
		}
	}

	/// <summary>
	/// Slot 0 holds the acting unit. Returns null before the first turn table arrives.
	/// </summary>
	public UnitBase GetCurrentTurnUnit()
	{
		if(turnOrderUnits.Count > 0)
		{
			return turnOrderUnits[0];
		}
		return null;
	}

	public int remainBattleTurn {
		get; set;
	}
	public int currentUnitTurnCount {
		get; set;
	}
	/// <summary>
	/// Advances the per-unit turn counter and, after every unit has acted, uses up one round.
	/// Example with 3 player and 2 enemy units: the counter runs 1 to 5, and on the sixth call it
	/// exceeds 5, goes back to 1 and remainBattleTurn drops by one. The vignette turns on when 3
	/// rounds are left (style 0) and when 1 is left (style 1).
	/// </summary>
	protected void CalculateTurnCount() {

		currentUnitTurnCount++;
		int battleUnitsCount = playerTeamUnits.Count + enemyTeamUnits.Count;
		if (currentUnitTurnCount > battleUnitsCount) {
			currentUnitTurnCount = 1;
			remainBattleTurn--;

            if( remainBattleTurn == 3 )
            {
                if(BattleUI.Instance.uiVignette)
                {
                    BattleUI.Instance.uiVignette.EnableVignette(0);
                }
            }
            else if( remainBattleTurn == 1)
            {
                if(BattleUI.Instance.uiVignette)
                {
                    BattleUI.Instance.uiVignette.EnableVignette(1);
                }
            }

			// The clamp comes after the vignette checks, so the UI never shows a negative round
			// count.
			remainBattleTurn = Mathf.Max(0, remainBattleTurn);
		}

		// Shows the limit-turn widget the first time it is needed, then refreshes both numbers on
		// every call.
		if (BattleUI.Instance.battleLimitTurn) {
			if (!BattleUI.Instance.battleLimitTurn.gameObject.activeSelf) {
				BattleUI.Instance.battleLimitTurn.gameObject.SetActive(true);
			}
			BattleUI.Instance.battleLimitTurn.SetTotalLimitTurnValue(remainBattleTurn);
			BattleUI.Instance.battleLimitTurn.SetTurnCountValue(currentUnitTurnCount, battleUnitsCount);
		}
	}

	/// <summary>
	/// Plays the damage-over-time event of every unit in both teams. The returned time comes from
	/// the final PlayDotEvent call: the last enemy's, or the last player's when there are no
	/// enemies, and 0 when both lists are empty.
	/// </summary>
	protected float PlayDotEffectEvent() {
		float time = 0.0f;
		for(int i = 0; i < playerTeamUnits.Count; i++)
		{
				time = playerTeamUnits[i].Health.PlayDotEvent();
		}
		for(int i = 0; i < enemyTeamUnits.Count; i++)
		{
				time = enemyTeamUnits[i].Health.PlayDotEvent();
		}
		return time;	
	}

	/// <summary>
	/// Goes through every registered unit, skipping destroyed ones and those without Health. It
	/// applies their queued parameter updates and refreshes their damage-over-time display.
	/// </summary>
	public static void ProcessParameterUpdate()
	{
		Dictionary<int, UnitBase>.Enumerator iter = battleUnits.GetEnumerator();
		while(iter.MoveNext())
		{
			if(iter.Current.Value)
			{
				if(iter.Current.Value.Health)
				{
					iter.Current.Value.Health.ProcessParameterUpdate(true);
					iter.Current.Value.Health.ShowDotValue();
				}
			}
		}	
	}

    /// <summary>
    /// Entry coroutine of the StartEvent phase. It passes eight integers from row 1 of the battle
    /// rule table to the core, column 7 first and then columns 0 to 6, plays the intro, and moves
    /// to Start.
    /// </summary>
    protected virtual IEnumerator BattleStartEvent()
    {
        DllBattleCore.Core.SetGlobalValue(ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, (FieldBattleRule.FIELD)7),
									 ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, (FieldBattleRule.FIELD)0), 
									 ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, (FieldBattleRule.FIELD)1),
									 ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, (FieldBattleRule.FIELD)2), 
									 ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, (FieldBattleRule.FIELD)3),
									 ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, (FieldBattleRule.FIELD)4), 
									 ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, (FieldBattleRule.FIELD)5),
									 ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, (FieldBattleRule.FIELD)6));
       
        // When a camera sequence exists, the 1-second UI intro runs alongside it and the coroutine
        // waits for the sequence to finish. Otherwise the camera faces south and the coroutine
        // waits for the full 3.5-second UI intro.
        CameraDirectionSequence _cameraSequence = FindObjectOfType<CameraDirectionSequence>();
        if (_cameraSequence != null)
        {
            _cameraSequence.Initialize();
            StartCoroutine(BattleUI.Instance.OnBattleStart(1.0f));
            yield return StartCoroutine(_cameraSequence.CheckFinish());
        }
        else
        {
            cameraController.SetCameraBearing(CameraControler.CameraBearing.South);
            yield return StartCoroutine(BattleUI.Instance.OnBattleStart(3.5f));
        }
     
        // Shows the HUD, plays transition effect 1 and the battle-start banner, waits one second,
        // hides the transition, and only then enters Start.
        BattleUI.ShowUI(true);
		if(BattleUI.Instance.uiTransition)
		{
			BattleUI.Instance.uiTransition.StartEffect(1);
		}
		BattleUI.Instance.battleStart.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		if(BattleUI.Instance.uiTransition)
		{
			BattleUI.Instance.uiTransition.gameObject.SetActive(false);
		}
        ChangeBattleState(BattlePhase.Start); 
    }
    
    /// <summary>
    /// When a unit event is queued, it switches to BattleEvent and runs that event, and the Battle
    /// phase is left to RestoreBattleState. Otherwise it waits one frame, starts the battle timer,
    /// sends the Arena ready signal and enters Battle.
    /// </summary>
    protected virtual IEnumerator BattleStart()
    {
		bool _onEvent = false;
		if(battleEventUnits.Count > 0)
		{
			ChangeBattleState(BattlePhase.BattleEvent);
			UnitBase _unit = battleEventUnits.Dequeue();
			StartCoroutine(_unit.OnBattleEvent());
			_onEvent = true;
		}
		yield return null;
		if(_onEvent == false)
		{
			BattleUI.Instance.StartBattleTimer();
			SendPvpPlayReady();
	       	ChangeBattleState(BattlePhase.Battle);
	    }	
    }
    /// <summary>
    /// Called every frame while the phase is Battle and no event started that frame (see Update).
    /// </summary>
    protected virtual void UpdateBattle()
    {
    }

    protected virtual IEnumerator BattleEnd()
    {
		yield return null;
    }

	protected delegate void BattleEndCustomHandler();
	protected BattleEndCustomHandler _battleEndCustomHandler;

	/// <summary>
	/// Runs the optional end handler first, then holds for 3 seconds.
	/// </summary>
	protected virtual IEnumerator BattleEndEvent()
	{
		if(_battleEndCustomHandler != null)
		{
			_battleEndCustomHandler();
		}
        yield return new WaitForSeconds(3.0f);
	}

	/// <summary>
	/// Stores the outcome before the phase changes, so BattleEnd and OnResultUI can read isVictory.
	/// </summary>
	public void SetBattleEnd(bool _isVictory) {
		isVictory = _isVictory;
		ChangeBattleState(BattlePhase.End);
	}

	/// <summary>
	/// Adds one enemy's share of the clear-reward gold. enemyCount must be non-zero because of the
	/// integer division. Example: a reward of 1000 with 3 enemies gives 333 for each of the first
	/// two drops. When the enemy list is empty (the last one was removed), the drop is 1000 - 666 =
	/// 334, so the total matches the reward exactly.
	/// </summary>
	public void DropItem(Vector3 dropPos)
	{
		if(dropGoldFX)
		{
			UnitEffect unitEffect = new UnitEffect();
			unitEffect.Play(dropGoldFX, dropPos, false);
		}

		int dropGold = ItemDataManager.Instance.battleClearRewardGold / enemyCount;
		if(enemyTeamUnits.Count == 0)
		{
			dropGold = ItemDataManager.Instance.battleClearRewardGold - gainedGold;
		}
		gainedGold += dropGold;
		BattleUI.Instance.SetGold(gainedGold);
	}

	/// <summary>
	/// Chooses a prefab only for book or bag kinds whose cache is still empty. An empty name means
	/// nothing is loaded. The loaded object reaches the cache through CallbackCreateItemPockets.
	/// </summary>
	public IEnumerator CreateItemPocketFX(TypeREWARDTYPE.REWARD_TYPE _rewardType)
	{
		string prefabName = string.Empty;
		if(_rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_BOOK)
		{
			if(dropItemPocket1 == null)
			{
				prefabName = "Item_RedBook";
			}
		}
		else if(_rewardType == TypeREWARDTYPE.REWARD_TYPE.MATERIAL_ITEM ||
		        _rewardType == TypeREWARDTYPE.REWARD_TYPE.QUEST_ITEM)
		{
			if(dropItemPocket2 == null)
			{
				prefabName = "Item_Pocket";
			}
		}

		if(prefabName.Length > 0)
		{
			string effectUIBundleName = "effect/common.abd";
			yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(effectUIBundleName, prefabName,
			                                        CallbackCreateItemPockets, (int)_rewardType,
			                                        SafeInstantiater.InstantiateType.Effect, false, ABLoadingType.None));
		}
	}

	/// <summary>
	/// Works in two passes. The first loads each needed prefab at most once (flag slot 0 for books,
	/// slot 1 for bags). dropItemKinds must not change during this pass, because a Queue enumerator
	/// throws once the queue has been modified.
	/// </summary>
	public IEnumerator DropItems(Vector3 _dropPos, float _delay)
	{
		bool[] _loadCheck = new bool[3];
		Queue<TypeREWARDTYPE.REWARD_TYPE>.Enumerator _iter = dropItemKinds.GetEnumerator();
		while(_iter.MoveNext())
		{
			if(_iter.Current == TypeREWARDTYPE.REWARD_TYPE.ITEM_BOOK)
			{
				if(_loadCheck[0] == false)
				{
					_loadCheck[0] = true;
					yield return StartCoroutine(CreateItemPocketFX(_iter.Current));
				}
			}
			else if(_iter.Current == TypeREWARDTYPE.REWARD_TYPE.MATERIAL_ITEM ||
			        _iter.Current == TypeREWARDTYPE.REWARD_TYPE.QUEST_ITEM)
			{
				if(_loadCheck[1] == false)
				{
					_loadCheck[1] = true;
					yield return StartCoroutine(CreateItemPocketFX(_iter.Current));
				}
			}
		}

		// Takes only as many items as were queued at the start. It spawns a pocket for each item
		// that has a cached prefab and waits _delay after every item, even when nothing was
		// spawned for it.
		int _loopCount = dropItemKinds.Count;
		TypeREWARDTYPE.REWARD_TYPE _itemKind;
		for(int i = 0; i < _loopCount; i++)
		{
			_itemKind = dropItemKinds.Dequeue();
			if(_itemKind == TypeREWARDTYPE.REWARD_TYPE.ITEM_BOOK)
			{
				if(dropItemPocket1)
				{
					SpawnPool.Spawn(dropItemPocket1, _dropPos, Quaternion.identity, null);
				}
			}
			else if(_itemKind == TypeREWARDTYPE.REWARD_TYPE.MATERIAL_ITEM ||
			        _itemKind == TypeREWARDTYPE.REWARD_TYPE.QUEST_ITEM)
			{
				if(dropItemPocket2)
				{
					SpawnPool.Spawn(dropItemPocket2, _dropPos, Quaternion.identity, null);
				}
			}
			yield return new WaitForSeconds(_delay);
		}
		// Empties the queue, which also drops any kinds queued while this coroutine was waiting.
		ClearDropItemKinds();
	}

	/// <summary>
	/// Load callback. The int argument is the reward type passed to DoLoadCoroutine, and it decides
	/// which cache slot receives the prefab. Returns false when nothing was loaded.
	/// </summary>
	private bool CallbackCreateItemPockets(Object _obj, int _type)
	{
		if(_obj == null)
		{
			return false;
		}

		GameObject prefab = _obj as GameObject;
		if(_type == (int)TypeREWARDTYPE.REWARD_TYPE.ITEM_BOOK)
		{
			dropItemPocket1 = prefab;
		}
		else if(_type == (int)TypeREWARDTYPE.REWARD_TYPE.MATERIAL_ITEM ||
		        _type == (int)TypeREWARDTYPE.REWARD_TYPE.QUEST_ITEM)
		{
			dropItemPocket2 = prefab;
		}
		return true;
	}

	/// <summary>
	/// On victory it first waits finishEventTime, the death-animation length of the last unit
	/// removed, then starts every player unit's victory motion. It plays the victory BGM once,
	/// queues the battle BGM after it, and skips the end UI when the scenario check reports true.
	/// On defeat the end UI opens without a wait.
	/// </summary>
	public IEnumerator OnResultUI()
	{
		if(isVictory)
		{
			yield return new WaitForSeconds(finishEventTime);
			for(int i = 0; i < playerTeamUnits.Count; i++)
			{
				playerTeamUnits[i].StartCoroutine("PlayVictoryMotion");
			}
			SoundManager.Instance.PlayBGM("BGM_Victory", false);
			SoundManager.Instance.PlayBGMQueue(_currentBattleBGM);
			if(ScenarioManager.Instance.CheckBardScenario() == false)
			{
				yield return StartCoroutine(BattleUI.Instance.OnBattleEnd());
			}
		}
		else
		{
			SoundManager.Instance.PlayBGM("BGM_Defeat", false);
			SoundManager.Instance.PlayBGMQueue(_currentBattleBGM);
			yield return StartCoroutine(BattleUI.Instance.OnBattleEnd());
		}
	}

	/// <summary>
	/// Tears the battle down. It hides every unit, restores a normal time scale, clears targets and
	/// pools, and then either destroys BattleUI or resets it and parks it inactive under the
	/// persistent root, so CreateBattleUI can reuse it. Clearing the static dictionary and the
	/// instance here matters because both outlive this object.
	/// </summary>
	public void ResetBattle(bool _destroyBattleUI = true)
	{
		if(battleUnits.Count > 0)
		{
			Dictionary<int, UnitBase>.Enumerator iter = battleUnits.GetEnumerator();
			while(iter.MoveNext())
			{
				if(iter.Current.Value != null)
				{
					if(iter.Current.Value.gameObject != null)
					{
						iter.Current.Value.gameObject.SetActive(false);
					}
				}
			}
		}

		Time.timeScale = 1.0f;
		skillTargetTile = null;
		ClearSkillTargetLists();
		CrowdControlFXManager.Instance.Destroy();
		SpawnPool.Instance.Destroy();

		if(_destroyBattleUI)
		{
			BattleUI.Instance.DestroyUI();
		}
		else
		{
			BattleUI.Instance.ResetBattleUI();
			BattleUI.Instance.transform.parent = ClientGameDefine.GetRoot(ClientGameDefine.RootType.DontDestroySingleton);
			BattleUI.Instance.gameObject.SetActive(false);
		}

		battleUnits.Clear();
		instance = null;
		Destroy(gameObject);
		LobbyManager.ClearHeroList();
		LobbyManager.ClearEnemyList();
	}

	/// <summary>
	/// SendAdventureStart is static, so it can still run after ResetBattle has destroyed this
	/// controller.
	/// </summary>
	public void OnBattleRestart()
	{
		ResetBattle(true);
		SendAdventureStart((ushort)StageManager.StageUniqueID, StageManager.FriendAccompanyID, (byte)StageManager.FriendAccompanyRelation);
	}

	public void OnBattleSceneEnd()
	{
		ResetBattle(true);
		ToLobby();
	}

	/// <summary>
	/// A non-empty cinematic name makes the loading screen lead into the cinematic instead of the
	/// lobby.
	/// </summary>
	public void ToLobby()
	{
		if(!string.IsNullOrEmpty(StageManager.CinematicName))
		{
			LoadingScreen.Instance.Show(LoadingType.Cinematic, true);
		}
		else
		{
			LoadingScreen.Instance.Show(LoadingType.Lobby, true);
		}
	}

	/// <summary>
	/// Non-null only during the Battle phase. Every phase change clears it first, so Update stops
	/// calling UpdateBattle as soon as the phase changes.
	/// </summary>
	private UpdateBattleCallback updateBattleCallback = null;
	private delegate void UpdateBattleCallback();
	/// <summary>
	/// Phase state machine. StartEvent runs BattleStartEvent, which ends in Start. Start runs
	/// BattleStart, which ends in Battle. End clears the core room and runs BattleEnd. BattleEvent
	/// records Battle as the phase to return to when coming from StartEvent or Battle. None saves
	/// the current phase as the return phase and drops pending turn info. battlePhase is assigned
	/// last, so every branch still sees the previous phase.
	/// </summary>
	protected void ChangeBattleState(BattlePhase _phase)     
	{
		updateBattleCallback = null;

		if(_phase == BattlePhase.StartEvent)
		{
			StartCoroutine(BattleStartEvent());
		}
		else if(_phase == BattlePhase.Start)
		{
			// The tutorial prompt turns off touch input until one of its buttons is pressed.
			// BattleStart still starts underneath it.
			if(tutorialStart)
			{
                Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("Tutorial_Battle_Explain_0100"), OnClickTutorialCancle, Localization.Get("Cancel"), OnClickTutorialConfirm, Localization.Get("Confirm"));
				EasyTouch.instance.enable = false;
			}			
			StartCoroutine(BattleStart());
		}
		else if(_phase == BattlePhase.Battle)
		{
			battleTurnState = BattleTurnState.TurnWait;		
			updateBattleCallback = UpdateBattle;
		}
		else if(_phase == BattlePhase.End)     
		{
            DllBattleCore.Core.ClearRoom();

			if(OptionManager.Instance.GetBattleEndVibration())
			{
				Handheld.Vibrate ();
			}
			StartCoroutine(BattleEnd());
		}
		else if(_phase == BattlePhase.BattleEvent)
		{
			if(battlePhase == BattlePhase.StartEvent)
			{
				nextBattlePhase = BattlePhase.Battle;
			}
			else if(battlePhase == BattlePhase.Battle)
			{
				nextBattlePhase = BattlePhase.Battle;
			}		
		}
		else if(_phase == BattlePhase.None)
		{		
			nextBattlePhase = battlePhase;
			SetRecvTurnInfo(false);
		}
		battlePhase = _phase;
	}
    
    private void OnClickTutorialConfirm()
	{
		BattleUI.Instance.OnTutorialStart();
	}

	private void OnClickTutorialCancle()
	{
		BattleUI.Instance.OnClickToLobby();
	}

	/// <summary>
	/// Lets the unit models settle for _changeDelay seconds before resuming, as RecvBattleHeroInfo
	/// does after a continue.
	/// </summary>
	public IEnumerator RestoreBattleStateCoroutine(float _changeDelay) {
		yield return new WaitForSeconds(_changeDelay);
		RestoreBattleState();
	}

	/// <summary>
	/// Runs the next queued unit event if there is one. Otherwise it returns to nextBattlePhase, so
	/// chained events run one by one before the battle resumes.
	/// </summary>
	public void RestoreBattleState()     
	{
		if(battleEventUnits.Count > 0)
		{
			UnitBase _unit = battleEventUnits.Dequeue();
			StartCoroutine(_unit.OnBattleEvent());
		}
		else
		{
			ChangeBattleState(nextBattlePhase);
		}
	}
	
	
	/// <summary>
	/// Static entry point. It does nothing when no controller exists, and the coroutine is started
	/// by name.
	/// </summary>
	public static void FinishTurn()
    {
       if(instance != null)
       {
        	instance.StartCoroutine("FinishTurnCoroutine");
       }
    }
    
    /// <summary>
    /// The Arena check must run before currentActiveUnit is cleared. When the finished turn
    /// belonged to the opponent, this client does not send the turn request.
    /// </summary>
    private IEnumerator FinishTurnCoroutine()
    {
        bool _sendBattleTurn = true;
        if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
        {
            if(currentActiveUnit!= null && currentActiveUnit.myUnit == false)
            {
                _sendBattleTurn = false;
            }
        }
        
		currentActiveUnit = null;    
        marker.DisableMarker();
        
		// Puts the emission rate of the move marker's particles back to 4 before the marker is
		// hidden.
		ParticleSystem[] particleSystemArray = markMovePos.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < particleSystemArray.Length; i++) {
			particleSystemArray[i].emissionRate = 4;
		}

        markMovePos.SetActive(false);
		attackMarker.AllDisable();
       
		if(BattleUI.state != BattleUIState.Battle)
		{
        	BattleUI.SetUIState(BattleUIState.Battle);
        }
		BattleUI.Instance.TouchReleaseUnitModel();

		yield return new WaitForSeconds(0.01f);
       
		// TurnWait is set only after the short wait. From here on, UpdateCheckBattleEvent may
		// start queued events, and the turn-end handler runs.
		battleTurnState = BattleTurnState.TurnWait;
		if (_turnEndHandler != null) {
			if (!recvCheckPVPTurnTimePacket) {
				_turnEndHandler();
			}
			recvCheckPVPTurnTimePacket = false;
		}

		// Waits until the turn table UI has finished its update, so the next turn request is not
		// sent while it is still animating.
		if (BattleUI.Instance)
		{
			while (BattleUI.Instance.turnTable.IsFinishUpdate == false)
			{
				yield return null;
			}
		}

        if(_sendBattleTurn)
        {
            if(networkMode)
            {
                SendBattleTurn();
            }
        }
    }
    
    /// <summary>
    /// Linear search that skips units of the other side. It returns the first match in the
    /// dictionary's enumeration order, or null.
    /// </summary>
    public static UnitBase GetBattleUnitToTeamArrayIdx(int _teamArrayIdx, bool _myTeam = true)
    {
       	Dictionary<int, UnitBase>.Enumerator iter = battleUnits.GetEnumerator();
        while(iter.MoveNext())
        {
            if(iter.Current.Value.myUnit != _myTeam)
            {
                continue;
            }
            if(iter.Current.Value.teamArrayIdx == _teamArrayIdx)
            {
                return iter.Current.Value;
            }
        }
       return null;
    }
    
    /// <summary>
    /// Direct lookup by server battle id; returns null for an unknown id.
    /// </summary>
    public static UnitBase GetBattleUnitFromBattleID(int _battleCharID)
	{
		if(battleUnits.ContainsKey(_battleCharID))
		{
			return battleUnits[_battleCharID];	
		}
		return null;
	}
    
	/// <summary>
	/// Linear search on lID, the id that LoadUnitPrefab copies from the hero-info packet (0 for
	/// monsters). Returns the first match or null.
	/// </summary>
	public static UnitBase GetBattleUnitFromlID(long _lID)
	{
		Dictionary<int, UnitBase>.Enumerator iter = battleUnits.GetEnumerator();
        while(iter.MoveNext())
        {
            if(iter.Current.Value.lID == _lID)
            {
                return iter.Current.Value;
            }
        }
		return null;
	}
    
	/// <summary>
	/// Does nothing when no controller exists.
	/// </summary>
	public static void ShowAllOverheadUI(bool _show)
    {
		if(Instance == null)
		{
			return;
		}

        for(int i = 0; i < Instance.PlayerTeamUnits.Count; i++)
		{
			Instance.PlayerTeamUnits[i].ShowOverheadUI(_show);
		}
        for(int i = 0; i < Instance.EnemyTeamUnits.Count; i++)
		{
            Instance.EnemyTeamUnits[i].ShowOverheadUI(_show);
		}
    }
    
    /// <summary>
    /// All toggles every unit. Caster and Targets toggle only those units and also hide their
    /// overhead UI. Any other group toggles everyone except the caster and the targets. Example:
    /// with caster A and targets [B], the teams A, B and C only change C.
    /// </summary>
    public static void ShowUnit(bool _show, ClientGameDefine.ShowTargetGroup _group, UnitBase _caster = null, List<UnitBase> _targets = null)
    {
       	if(_group == ClientGameDefine.ShowTargetGroup.All)
        {
            int totalCnt = 0;
		
			totalCnt = Instance.PlayerTeamUnits.Count;
			for(int i = 0; i < totalCnt; i++)
			{
				Instance.PlayerTeamUnits[i].Show(_show);
			}
			
			totalCnt = Instance.EnemyTeamUnits.Count;
			for(int i = 0; i < totalCnt; i++)
			{
				Instance.EnemyTeamUnits[i].Show(_show);
			}
        }
        else if(_group == ClientGameDefine.ShowTargetGroup.Caster)
        {
            if(_caster)
            {
                _caster.Show(_show);
                _caster.ShowOverheadUI(false);
            }
        }
        else if(_group == ClientGameDefine.ShowTargetGroup.Targets)
        {
            if(_targets != null)
            {
                for(int i = 0; i < _targets.Count; i++)
                {
                    _targets[i].Show(_show);
                    _targets[i].ShowOverheadUI(false);
                }
            }
        }
        else
        {
            int totalCnt = 0;
            bool targetExist = false;
            totalCnt = Instance.PlayerTeamUnits.Count;
            for(int i = 0; i < totalCnt; i++)
			{
                targetExist = false;
                if(_caster && _caster == Instance.PlayerTeamUnits[i])
                {
                    continue;
                }
                if(_targets != null)
                {
                    for(int a = 0; a < _targets.Count; a++)
                    {
                        if(_targets[a] == Instance.PlayerTeamUnits[i])
                        {
                            targetExist = true;
                            break;
                        }
                    }
                }
                if(targetExist)
                {
                    continue;
                }
				Instance.PlayerTeamUnits[i].Show(_show);
                Instance.PlayerTeamUnits[i].ShowOverheadUI(false);
			}
			
			totalCnt = Instance.EnemyTeamUnits.Count;
			for(int i = 0; i < totalCnt; i++)
			{
                targetExist = false;
                if(_caster && _caster == Instance.EnemyTeamUnits[i])
                {
                    continue;
                }
                if(_targets != null)
                {
                    for(int a = 0; a < _targets.Count; a++)
                    {
                        if(_targets[a] == Instance.EnemyTeamUnits[i])
                        {
                            targetExist = true;
                            break;
                        }
                    }
                }
                if(targetExist)
                {
                    continue;
                }
				Instance.EnemyTeamUnits[i].Show(_show);
                Instance.EnemyTeamUnits[i].ShowOverheadUI(false);
			}
            
        }
    }
    
	/// <summary>
	/// Skips null entries in both team lists and activates or deactivates the GameObject of every
	/// other unit.
	/// </summary>
	public static void SetActiveUnits(bool setVal)
    {
		for(int i=0;i<Instance.PlayerTeamUnits.Count;i++)
		{
            if(Instance.PlayerTeamUnits[i] != null)
            {
			    Instance.PlayerTeamUnits[i].gameObject.SetActive(setVal);
            }
		}
			
		for(int i=0;i<Instance.EnemyTeamUnits.Count;i++)
		{
            if(Instance.EnemyTeamUnits[i] != null)
            {
			    Instance.EnemyTeamUnits[i].gameObject.SetActive(setVal);
            }
		}
	}
    

    /// <summary>
    /// Sets every Renderer under go, including nested children, to the same enabled state.
    /// </summary>
    private static void ShowRenderer(GameObject go, bool show)
	{
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			renderer.enabled = show;
		}
	}

	public void AddBattleUnit(UnitBase _unit)
	{

	}
	
	/// <summary>
	/// With _insertStatistics false, the unit is only registered by id, with no team list and no
	/// statistics row. In Arena the hero callback first registers the unit that way, and
	/// LoadUnitPrefab adds it again with true once its side is known, so the dictionary add must
	/// ignore ids it already holds.
	/// </summary>
	public void AddBattleUnits(UnitBase _unit, bool _insertStatistics = true)
    {
		if(_insertStatistics)
		{
			if(_unit.myUnit)
			{
		        playerTeamUnits.Add(_unit);
				BattleUI.playerStatistics.Add(_unit.battleId);
			}
	        else
	        {
	            enemyTeamUnits.Add(_unit);
				BattleUI.enemyStatistics.Add(_unit.battleId);
	        }
		}
        
		if(battleUnits.ContainsKey(_unit.battleId) == false)
        {
            battleUnits.Add(_unit.battleId, _unit);
        }
    }
		
	/// <summary>
	/// Sorts by ObjectType, unlike AddBattleUnits, which sorts by myUnit.
	/// </summary>
	public void AddTeamUnit(UnitBase _unit)
	{
		if(_unit.ObjectType == ClientGameDefine.ObjectType.Player)
		{
			playerTeamUnits.Add(_unit);
		}
		else
		{
			enemyTeamUnits.Add(_unit);
		}
	}

	/// <summary>
	/// Records the length of the dead animation so that OnResultUI waits for it before the victory
	/// sequence.
	/// </summary>
	public void RemoveTeamUnit(UnitBase _unit)
    {
		float time = _unit.GetAnimationLength("dead");
		finishEventTime = time;
		if(_unit.ObjectType == ClientGameDefine.ObjectType.Player)
		{
			playerTeamUnits.Remove(_unit);
		}
		else
		{
			enemyTeamUnits.Remove(_unit);
		}
	}

    /// <summary>
    /// Linear search of the dead-unit queue by battle id; null when no dead unit matches.
    /// </summary>
    public UnitBase GetDeadUnit(int _battleIdx)
    {
        var iter = deadUnits.GetEnumerator();
        UnitBase result = null;
        while(iter.MoveNext())
        {
            if(iter.Current.battleId == _battleIdx)
            {
                result = iter.Current;
                break;
            }
        }
        return result;
	}

	/// <summary>
	/// Prefers the camera controller's perspective camera, then the main camera. With neither, it
	/// returns a default Ray (zero origin and zero direction).
	/// </summary>
	public Ray ScreenPointToRay(Vector3 _position)
	{
		if(CameraControler.CameraPerspective != null)
		{
			return CameraControler.CameraPerspective.ScreenPointToRay(_position);
		}
		else if(Camera.main)
		{
			return Camera.main.ScreenPointToRay(_position);
		}
		else
		{
			return new Ray();
		}
	}
    
	/// <summary>
	/// Same fallback chain. Without a camera it returns Vector3.zero.
	/// </summary>
	public Vector3 WorldToScreenPoint(Vector3 _position)
	{
		if(CameraControler.CameraPerspective != null)
		{
			return CameraControler.CameraPerspective.WorldToScreenPoint(_position);
		}
		else if(Camera.main)
		{
			return Camera.main.WorldToScreenPoint(_position);
		}
		else
		{
			return Vector3.zero;
		}
	}

	public CustomMapNavSquare mapNav {
		get; set;
	}
	public UnitMarkerFX marker {
		get; set;
	}
	public AttackMarker attackMarker {
		get; set;
	}

	public void ClearDropItemKinds()
    {
        dropItemKinds.Clear();
    }
    
    /// <summary>
    /// Only book, material and quest rewards are queued and counted. Any other kind is ignored. The
    /// counter setters also refresh the UI.
    /// </summary>
    public void AddDropItemKinds(TypeREWARDTYPE.REWARD_TYPE _rewardType)
    {
        if(_rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_BOOK)
        {
			GainedBookCount++;
            dropItemKinds.Enqueue(_rewardType);
        }
        else if(_rewardType == TypeREWARDTYPE.REWARD_TYPE.MATERIAL_ITEM ||
                _rewardType == TypeREWARDTYPE.REWARD_TYPE.QUEST_ITEM)
		{
			GainedBagCount++;
            dropItemKinds.Enqueue(_rewardType);
        }
    }
    
    /// <summary>
    /// Read when entering Start; when true, the tutorial prompt is shown.
    /// </summary>
    public bool tutorialStart = false;
    public void OnTutorialStart()
    {
        tutorialStart = true;
    }
    public bool IsTutorialStart()
    {
        return tutorialStart;
    }

    /// <summary>
    /// Set by RemoveTeamUnit and used as the victory delay in OnResultUI.
    /// </summary>
    public float finishEventTime {
        get; set;
    }

	/// <summary>
	/// Set by CheckGiveUpState. While true, SendPvpPlayReady sends nothing.
	/// </summary>
	public bool waitGiveUpState {
		get; set;
	}

	/// <summary>
	/// Divisor used in DropItem; it must be non-zero before any gold drops.
	/// </summary>
	public int enemyCount {
		get; set;
	}

	public int gainedGold {
		get; set;
	}

	/// <summary>
	/// The setter pushes the new count to BattleUI whenever a UI instance exists.
	/// </summary>
	public int GainedBookCount
	{
		get
		{
			return gainedBookCount;
		}
		set
		{
			gainedBookCount = value;
			if(BattleUI.Instance)
			{
				BattleUI.Instance.SetBookCount(gainedBookCount);
			}
		}
	}

	public int GainedBagCount
	{
		get
		{
			return gainedBagCount;
		}
		set
		{
			gainedBagCount = value;
			if(BattleUI.Instance)
			{
				BattleUI.Instance.SetBagCount(gainedBagCount);
			}
		}
	}

	public int GainedTresureBoxCount
	{
		get
		{
			return gainedTresureBoxCount;
		}
		set
		{
			gainedTresureBoxCount = value;
			if(BattleUI.Instance)
			{
				BattleUI.Instance.SetTreasureBoxCount(gainedTresureBoxCount);
			}
		}
	}

	/// <summary>
	/// Backing fields. OnBattleResult reads them directly for the result window.
	/// </summary>
	protected int gainedBookCount = 0;
	protected int gainedBagCount = 0;
	protected int gainedTresureBoxCount = 0;

    protected MainActorEffect mainActorEffect = null;
       

    /// <summary>
    /// Becomes the singleton and persists across scene loads. It needs a child UnitMarkerFX and an
    /// assigned markMovePos. It resets the static flags because statics keep the values of the
    /// previous battle.
    /// </summary>
    void Awake()     
    {
		instance = this;
		DontDestroyOnLoad(gameObject);

        marker = GetComponentInChildren<UnitMarkerFX>();
        marker.Init();
		marker.DisableMarker();
		markMovePos.SetActive(false);
		attackMarker = GetComponentInChildren<AttackMarker>();

		// Creates an EffectPool child that hosts SpawnPool, so pooled effects are parented under
		// the controller.
		GameObject effectPoolParent = new GameObject();
		effectPoolParent.AddComponent<SpawnPool>();
		effectPoolParent.name = "EffectPool";
		effectPoolParent.transform.parent = transform;

        battlePhase = BattlePhase.None;
        isRecvTurnTablePacket = false;
		recvCheckPVPTurnTimePacket = false;
		checkSendPacket = false;
        
		recvTurnInfo = false;
        sendAutoPacket = false;
        battleButtonSlot = Hero_Skill_Slot.FLAG.BASIC_ATTACK;
		updateTurnTimeCount = false;
		battleUnits.Clear();
		GainedBookCount = 0;
		GainedBagCount = 0;
		GainedTresureBoxCount = 0;

		// Adds ImageEffectOffset to the main camera when it is supported and missing.
		if (Camera.main && ImageEffectOffset.support) {
			ImageEffectOffset iefso = Camera.main.gameObject.GetComponent<ImageEffectOffset>();
			if(iefso == null) {
				Camera.main.gameObject.AddComponent<ImageEffectOffset>();
			}
		}
    }

	protected string _currentBattleBGM = string.Empty;

	/// <summary>
	/// Opens the pause UI when the app goes to the background. Resuming does nothing here.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			if(BattleUI.Instance)
			{
				BattleUI.Instance.OnClickPauseButton();
			}
		}
	}

	public virtual IEnumerator GetMapNav() {
		yield return null;
	}

	protected virtual IEnumerator LoadBattleData() {
		yield return null;
	}

	/// <summary>
	/// Load callback for the map. It logs and returns false when nothing loaded. Otherwise it
	/// parents the map navigation, connects it to the battle core and starts one effect load for
	/// each attribute tile returned. The dictionary exists only when at least one attribute tile is
	/// present, and CallbackAttributeFx depends on that.
	/// </summary>
	protected bool GetMapNavSpawnPoint(Object spawnPointObj, string bundleName)
	{
		if (spawnPointObj == null) {
			Debug.LogError("GetMapNavSpawnPoint() Error no create! bundleName = " + bundleName);
			return false;
		}
		GameObject spawnPointGO = spawnPointObj as GameObject;
		mapNav = spawnPointGO.GetComponent<CustomMapNavSquare>();
		mapNav.transform.SetParent(transform);
		mapNav.ConnectBattleCoreDll();
		Queue<BattleCoreDll.PublicCore_AttributeMapTile> attributes = mapNav.AttachMarkerAtTiles();
		int attributesSize = attributes.Count;
		if (attributesSize > 0) {
			tileAttributeFXs = new Dictionary<BattleCoreDll.PublicCore_AttributeMapTile, GameObject>();
			for(int i = 0; i < attributesSize; i++)
			{
				CreateAttributeFx(attributes.Dequeue());
			}
		}
		return true;
	}

    /// <summary>
    /// Loads the map first, then BattleUI. A fresh load uses the BattleUI loading type only in
    /// scenario battles and loads the UI parts in the background. A kept UI is just reactivated.
    /// Both paths count the resource as loaded and set loadedBattleUI, which the unit loaders wait
    /// on.
    /// </summary>
    public IEnumerator CreateBattleUI()
    {
		yield return StartCoroutine(GetMapNav());

		string battleUIName = "BattleUI";
        string battleUIBundleName = "ui/" + battleUIName.ToLower() + ".abd";
        
		if(BattleUI.Instance == null)
        {
	        ABLoadingType abtype = ABLoadingType.None;
			if(StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
			{
				abtype = ABLoadingType.BattleUI;
			}
            
			yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(battleUIBundleName, battleUIName, GetBattleUIPrefab, SafeInstantiater.InstantiateType.UI, true, abtype));

			StartCoroutine(BattleUI.Instance.LoadBattleUIParts());
		}
		else
        {
            LoadingScreen.Instance.IncreaseLoadedResourceCount(battleUIBundleName, false);
            BattleUI.Instance.gameObject.SetActive(true);
            loadedBattleUI = true;
        }  	
    }

    /// <summary>
    /// Puts the loaded UI at z = 100 locally and marks the UI as loaded.
    /// </summary>
    private bool GetBattleUIPrefab(Object obj, string abName)
    {
        LoadingScreen.Instance.IncreaseLoadedResourceCount(abName, false);

        GameObject prefab = obj as GameObject;
        prefab.transform.localPosition = new Vector3(0, 0, 100);
        loadedBattleUI = true;

        return true;
    }

	/// <summary>
	/// Any attribute not listed here uses the water effect.
	/// </summary>
	public void CreateAttributeFx(BattleCoreDll.PublicCore_AttributeMapTile _attribute) {
		string battleEffectBundleName = "effect/common.abd";
        string battleEffectPrefabName = "BT_water";

		if(_attribute == BattleCoreDll.PublicCore_AttributeMapTile.DESERT) {
			battleEffectPrefabName = "BT_desert";
		} else if(_attribute == BattleCoreDll.PublicCore_AttributeMapTile.FOREST) {
			battleEffectPrefabName = "BT_forest";
		} else if(_attribute == BattleCoreDll.PublicCore_AttributeMapTile.SNOW) {
			battleEffectPrefabName = "BT_snow";
		} else if(_attribute == BattleCoreDll.PublicCore_AttributeMapTile.STONE) {
			battleEffectPrefabName = "BT_stone";
		}

		StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(battleEffectBundleName, battleEffectPrefabName,
                                                CallbackAttributeFx, (int)_attribute, 
                                                SafeInstantiater.InstantiateType.Effect, false, ABLoadingType.None));
	}

	/// <summary>
	/// Keeps only the first effect loaded per attribute, even when the queue listed the same
	/// attribute several times.
	/// </summary>
	private bool CallbackAttributeFx(Object obj, int _attribute) {
        if(obj == null)
        {
            return false;
        }            
		BattleCoreDll.PublicCore_AttributeMapTile attribute = (BattleCoreDll.PublicCore_AttributeMapTile)_attribute;
		if(tileAttributeFXs.ContainsKey(attribute) == false) {
			tileAttributeFXs.Add(attribute, (GameObject)obj);
		}
        return true;
	}


	public virtual IEnumerator BattleInitialize()
    {
		yield return  null;
    }

	/// <summary>
	/// The event check runs first. On a frame where an event starts, the phase has just become
	/// BattleEvent and the callback was cleared, so the battle update is skipped.
	/// </summary>
	void Update()
    {
		if(UpdateCheckBattleEvent() == false && updateBattleCallback != null) {
			updateBattleCallback();
		}
    }

	/// <summary>
	/// Starts the next unit event only in the Battle phase while no turn is running. Returns true
	/// when it started one.
	/// </summary>
	protected bool UpdateCheckBattleEvent() {
		if(battlePhase == BattlePhase.Battle)
		{
			if(battleTurnState == BattleTurnState.TurnWait)
			{
				if(battleEventUnits.Count > 0)
				{
					ChangeBattleState(BattlePhase.BattleEvent);
					UnitBase _unit = battleEventUnits.Dequeue();
					StartCoroutine(_unit.OnBattleEvent());
					return true;
				}
			}	
		}
		return false;
	}

	public virtual IEnumerator OnUnitTurn() {
		yield return null;
	}

    public virtual void OnUpdateTotalTeamHP(UnitBase _unit)
	{

	}

	/// <summary>
	/// Comparison for List.Sort by tile distance from the active unit. Example: A 2 tiles away and
	/// B 5 tiles away gives -3, so A comes first. It returns 0 when either unit is null, both are
	/// the same unit, or no unit is active.
	/// </summary>
	protected static int SortUnitDistance(UnitBase _unitA, UnitBase _unitB)
	{
		if(_unitA == null || _unitB == null)
		{
			return 0;
		}
		if(_unitA == _unitB)
		{
			return 0;
		}
		if(currentActiveUnit == null)
		{
			return 0;
		}

		int unitADist = Core.GetTileDistance(currentActiveUnit.currentTile.idx, _unitA.currentTile.idx);
		int unitBDist = Core.GetTileDistance(currentActiveUnit.currentTile.idx, _unitB.currentTile.idx);	
		return unitADist - unitBDist;
	}

	/// <summary>
	/// Looks up the component on the main camera the first time it is needed and caches it.
	/// </summary>
	public MainActorEffect GetMainActorEffect()
	{
		if(mainActorEffect == null && Camera.main)
		{
			mainActorEffect = Camera.main.GetComponent<MainActorEffect>();
		}
		return mainActorEffect;
	}	

	#region network
	
	/// <summary>
	/// Set once a start reply succeeds. Every Send* method returns early while it is false.
	/// SendBattleExit and a failed continue clear it.
	/// </summary>
	protected static bool networkMode = false;
	public static bool NetworkMode {
		get { return networkMode; }
	}

	/// <summary>
	/// Taken from the start reply. When non-zero, RecvBattleHeroInfo treats the last hero in its
	/// list as the friend's unit.
	/// </summary>
	public static byte byFriendInBattle = 0;
	public static long lFriendUnitUID = 0;

	/// <summary>
	/// False until the processed units reach totalLoadUnitCount. After that, unit-info packets
	/// refresh existing units instead of loading new ones.
	/// </summary>
	protected static bool loadedUnits = false;
	public static bool LoadedUnits {
		get { return loadedUnits; }
	}

	/// <summary>
	/// Signed round limit from the turn packet. A negative value is shown as 0, and RecvBattleEnd
	/// offers a continue only when it is 0 or more.
	/// </summary>
	private static sbyte limitTurn = 0;
	/// <summary>
	/// 1 after a successful continue. Until RecvBattleHeroInfo resets it, RecvSetUnitInfo revives
	/// units instead of placing them.
	/// </summary>
	private static byte isContinueGame = 0;

	/// <summary>
	/// Per-category load counters. Their sum is compared with totalLoadUnitCount, and they also
	/// hand out teamArrayIdx values.
	/// </summary>
	private static byte heroUnitCount = 0;
	private static byte otherUnitCount = 0;
	private static byte objectCount = 0;
	
	/// <summary>
	/// Sum of the counts announced by the hero, monster and box info packets.
	/// </summary>
	private static byte totalLoadUnitCount = 0;	

	/// <summary>
	/// Set by SendBattleAuto, so the next action reply first plays the server's move.
	/// </summary>
	private static bool sendAutoPacket = false;
	
	/// <summary>
	/// The two gates that LoadUnitPrefab and LoadObjectPrefab poll before instantiating anything.
	/// </summary>
	public static bool loadedController = false;
    public static bool loadedBattleUI = false;

	/// <summary>
	/// Called before each start request, so the counters and pending packets of a previous battle
	/// cannot finish loading early.
	/// </summary>
	public static void InitLoadedUnits() {
		loadedController = false;
        loadedBattleUI = false;
		loadedUnits = false;
		totalLoadUnitCount = 0;
		heroUnitCount = 0;
		otherUnitCount = 0;
		objectCount = 0;

		SetRecvTurnInfo(false);
		networkBattleMove.recv = false;
		networkBattleAction.recv = false;
	}

	
	public static void SetNetworkMode() {
		networkMode = true;
	}

	/// <summary>
	/// Maps a server message to UI. Returns true only for in-battle command errors, which show a
	/// notice while the battle goes on. MSG_STATE_WRONG returns false silently. Currency and
	/// inventory errors show a popup and return false. Any other code shows a popup whose close
	/// runs OnClick.
	/// </summary>
	private static bool ProcessNetworkErrorMsg(ushort wMsg) {
		EN_MESSAGE_FLAG.FLAG msgResult = (EN_MESSAGE_FLAG.FLAG)wMsg;
		switch (msgResult) {
		case EN_MESSAGE_FLAG.FLAG.MSG_MANDOLIN_SHORTAGE:
            Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get("msg_NotEnoughKey"), null, null, null, null);
			break;
        
        case EN_MESSAGE_FLAG.FLAG.MSG_GARNET_SHORTAGE:
        case EN_MESSAGE_FLAG.FLAG.MSG_FREE_GARNET_SHORTAGE:
            Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get("msg_NotEnough_Garnet"), null, null, null, null);
		    break;

		case EN_MESSAGE_FLAG.FLAG.MSG_ITEM_INVENTORY_FULL:
		case EN_MESSAGE_FLAG.FLAG.MSG_MATERIAL_INVENTORY_FULL:
		case EN_MESSAGE_FLAG.FLAG.MSG_HERO_INVENTORY_FULL:
            Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get(msgResult.ToString()), null, null, null, null);
			break;

		case EN_MESSAGE_FLAG.FLAG.MSG_MOVE_TILE_WRONG:
		case EN_MESSAGE_FLAG.FLAG.MSG_MOVE_HAVE_NOT:
		case EN_MESSAGE_FLAG.FLAG.MSG_ACTION_WRONG:
		case EN_MESSAGE_FLAG.FLAG.MSG_STATE_TARGET_WRONG:
		case EN_MESSAGE_FLAG.FLAG.MSG_TURN_PLAYER_WRONG:
		case EN_MESSAGE_FLAG.FLAG.MSG_SKILL_APPLY_WRONG:
			if(BattleUI.Instance) {
				BattleUI.Instance.notifyMsgWindow.Show(Localization.Get(msgResult.ToString()));
			}
			return true;

		case EN_MESSAGE_FLAG.FLAG.MSG_STATE_WRONG:
			return false;

		default:
			// The flag stays false until OnClick sets it again, just before logging out.
			ExceptionToLoginPage._isUse = false;
            Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get(msgResult.ToString()), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, new PopupDialog.EndCallback(OnClick));
			return false;
		}

		return false;
	}

    /// <summary>
    /// Close handler for unexpected errors: it clears the core room, forces the End phase and logs
    /// out.
    /// </summary>
    private static void OnClick()
    {
        DllBattleCore.Core.ClearRoom();
        battlePhase = BattlePhase.End;
        ExceptionToLoginPage._isUse = true;
        Main.Instance.Logout();
    }

	/// <summary>
	/// Records one hit in both statistics tables. Damage from a player unit is GiveDmg for the
	/// player row and TakeDmg for the enemy row, and the reverse for enemy sources. A heal is
	/// credited only to the source's own side.
	/// </summary>
	private static void BattleAccumulate(UnitBase _srcUnit, UnitBase _destUnit, int _value, bool _heal = false)
	{
		if(_srcUnit.ObjectType == ClientGameDefine.ObjectType.Player)
		{
			if(_heal)
			{
				BattleUI.playerStatistics.AccumulateData(_srcUnit.battleId, BattleStatisticsType.Heal, _value);
			}
			else
			{
				BattleUI.playerStatistics.AccumulateData(_srcUnit.battleId, BattleStatisticsType.GiveDmg, _value);
				BattleUI.enemyStatistics.AccumulateData(_destUnit.battleId, BattleStatisticsType.TakeDmg, _value);
			}
		}
		else
		{
			if(_heal)
			{
				BattleUI.enemyStatistics.AccumulateData(_srcUnit.battleId, BattleStatisticsType.Heal, _value);
			}
			else
			{
				BattleUI.enemyStatistics.AccumulateData(_srcUnit.battleId, BattleStatisticsType.GiveDmg, _value);
				BattleUI.playerStatistics.AccumulateData(_destUnit.battleId, BattleStatisticsType.TakeDmg, _value);
			}
		}
	}

	/// <summary>
	/// Binds the server opcodes to their handlers; two opcodes lead to RecvAdventureStart. The
	/// start senders and RecvPvpInfo call it again before every battle.
	/// </summary>
	public static void RecvAddBattlePackets() {
		Net.Instance.AddNetworkFunction(46, RecvAdventureStart);
		Net.Instance.AddNetworkFunction(205, RecvScenarioStart);

		Net.Instance.AddNetworkFunction(145, RecvAdventureStart);
		Net.Instance.AddNetworkFunction(80, RecvBattleHeroInfo);
		Net.Instance.AddNetworkFunction(81, RecvBattleMonsterInfo);
		Net.Instance.AddNetworkFunction(82, RecvBattleBoxInfo);

		Net.Instance.AddNetworkFunction(216, RecvPvpPlayReady);
		Net.Instance.AddNetworkFunction(188, RecvPvpTurnTimeOver);

		Net.Instance.AddNetworkFunction(84, RecvBattleStart);

		Net.Instance.AddNetworkFunction(86, RecvBattleTurn);

		Net.Instance.AddNetworkFunction(89, RecvBattleMove);
		Net.Instance.AddNetworkFunction(91, RecvBattleMoveCancel);
		Net.Instance.AddNetworkFunction(108, RecvBattle_Action);
		Net.Instance.AddNetworkFunction(93, RecvBattleSkill);
		Net.Instance.AddNetworkFunction(94, RecvBattleDamage);
		Net.Instance.AddNetworkFunction(96, RecvBattleHeal);
		Net.Instance.AddNetworkFunction(95, RecvBattleDotDamage);
		Net.Instance.AddNetworkFunction(97, RecvBattleBuffInsert);
		Net.Instance.AddNetworkFunction(98, RecvBattleBuffDelete);
		Net.Instance.AddNetworkFunction(99, RecvBattleCCInsert);
		Net.Instance.AddNetworkFunction(100, RecvBattleCCDelete);
		Net.Instance.AddNetworkFunction(101, RecvBattleCCUpdate);
		Net.Instance.AddNetworkFunction(102, RecvBattleParameterUpdate);
		Net.Instance.AddNetworkFunction(103, RecvBattleRevival);
		Net.Instance.AddNetworkFunction(104, RecvBattleShield);
		Net.Instance.AddNetworkFunction(105, RecvBattlePush);
		Net.Instance.AddNetworkFunction(106, RecvBattlePull);
		Net.Instance.AddNetworkFunction(107, RecvBattleDieReward);

		Net.Instance.AddNetworkFunction(112, RecvBattleContinue);
		Net.Instance.AddNetworkFunction(222, RecvRegame);
		Net.Instance.AddNetworkFunction(109, RecvBattleEnd);
		Net.Instance.AddNetworkFunction(110, RecvBattleResult);
	}

	/// <summary>
	/// The field order on the wire is stage id, relation and friend id, which differs from the
	/// parameter order. The load counters are reset right after sending, before any unit info can
	/// arrive.
	/// </summary>
	public static void SendAdventureStart(ushort _wStageId, long _n64FriendID, byte _byRelation) {
		Main.Instance.ShowWait();
		StageManager.IsDirectRestart = false;
		RecvAddBattlePackets();

		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(45);
		packetSend.Add<ushort>(ref _wStageId);
		packetSend.Add<byte>(ref _byRelation);
		packetSend.Add<long>(ref _n64FriendID);
		Net.Instance.SendPacket(packetSend);
		
		InitLoadedUnits();
	}

	/// <summary>
	/// Reads the whole body, including the party list, which is discarded, before checking the
	/// code. In this packet success is the literal 1 and not MSG_OK. On success it turns on network
	/// mode and shows the battle loading screen.
	/// </summary>
	public static bool RecvAdventureStart(ClientNetwork.PacketRecv _packet) {
		Main.Instance.HideWait();

		if (_packet == null) {
			return false;
		}

		ushort wErrorCode = 0;
		ushort wStageId = 0;
		
		_packet.parse<ushort>(ref wErrorCode);
		_packet.parse<ushort>(ref wStageId);
		_packet.parse<byte>(ref byFriendInBattle);
		
		ushort wAccompany = 0;
		_packet.parse<ushort>(ref wAccompany);

		byte n16MemberCount = 0;
		_packet.parse<byte>(ref n16MemberCount);
		
		byte partyId = 0;
		ushort heroIndex = 0;
		uint nHeroIID = 0;
		for (byte i = 0; i < n16MemberCount; ++i) {
			_packet.parse<byte>(ref partyId);
			_packet.parse<ushort>(ref heroIndex);
			_packet.parse<uint>(ref nHeroIID);
		}
        		
		if (wErrorCode != 1) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}
		
		SetNetworkMode();

		LoadingScreen.Instance.Show(LoadingType.BattleScene);

		return true;
	}
    
    /// <summary>
    /// Same request layout as SendAdventureStart, under a different opcode.
    /// </summary>
    public static void SendScenarioStart(ushort _wStageId, long _n64FriendID, byte _byRelation) {
		Main.Instance.ShowWait();
		StageManager.IsDirectRestart = false;
		RecvAddBattlePackets();

		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(204);
		packetSend.Add<ushort>(ref _wStageId);
		packetSend.Add<byte>(ref _byRelation);
		packetSend.Add<long>(ref _n64FriendID);
		Net.Instance.SendPacket(packetSend);

		InitLoadedUnits();
	}

	/// <summary>
	/// Same header as the adventure reply without the party list. On success it starts the
	/// scenario's first opening scene and its cinematic instead of a loading screen.
	/// </summary>
	public static bool RecvScenarioStart(ClientNetwork.PacketRecv _packet) {
		Main.Instance.HideWait();

		if (_packet == null) {
			return false;
		}

		ushort wErrorCode = 0;
		ushort wStageId = 0;
		
		_packet.parse<ushort>(ref wErrorCode);
		_packet.parse<ushort>(ref wStageId);
		_packet.parse<byte>(ref byFriendInBattle);
		
		ushort wAccompany = 0;
		_packet.parse<ushort>(ref wAccompany);
				        		
		if (wErrorCode != 1) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}

		// Scenario Info
		ScenarioManager.Instance.Set(wStageId, ScenarioState.OpenningScene_1st);
		ScenarioManager.Instance.PlayCinematic();
		
		return true;
	}
	
	/// <summary>
	/// Reads one unit's fixed header (team comes before unit index on the wire). The rest of the
	/// record (status, four skills, buffs, CC) is read either here or at the start of
	/// LoadUnitPrefab. Both paths read it in the same order, and the caller then continues with the
	/// next unit in the same packet.
	/// </summary>
	public static void RecvSetUnitInfo(ClientNetwork.PacketRecv _packet, long n64IID = 0)
	{
		int nCharacterId = 0;
		ushort wUnitIndex = 0;
		byte byLevel = 0;
		byte byTeam = 0;
		uint nShield = 0;
		uint nShieldMax = 0;
		uint nHp = 0;
		byte byDying = 0;
		short nCondition = 0;
		ushort wTile = 0;
		ushort wDirection = 0;
		
		_packet.parse<int>(ref nCharacterId);
		_packet.parse<byte>(ref byTeam);
		_packet.parse<ushort>(ref wUnitIndex);
		_packet.parse<byte>(ref byLevel);
		_packet.parse<uint>(ref nShield);
		_packet.parse<uint>(ref nShieldMax);
		_packet.parse<uint>(ref nHp);
		_packet.parse<byte>(ref byDying);
		_packet.parse<short>(ref nCondition);
		_packet.parse<ushort>(ref wTile);
		_packet.parse<ushort>(ref wDirection);

		// Refresh path after loading. Outside a continue it resets HP, shield and position. During
		// a continue it revives the unit on its tile with the regen effect.
		if(loadedUnits)
        {
			if(battleUnits.ContainsKey(nCharacterId))
			{
                UnitBase _unit = battleUnits[nCharacterId];
				SetUnitStatus(_packet, ref _unit.baseStatus, ref _unit.totalStatus);
				if(isContinueGame == 0)
                {
                    _unit.Health.HP = (int)nHp;
    				_unit.Health.SetShield(nShield, nShieldMax);
    				_unit.startTile = Instance.mapNav.GetTile(wTile);
                    // A failure while setting the rotation is reported to Bugsnag with the tile
                    // and unit name, and the unit is still placed.
                    try
                    {
    				    _unit.startRotate = wDirection;
                    }
                    catch
                    {
                        Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : {1}", "Juno Error Test", string.Format("tild : {0}, unit : {1}", wTile, _unit.name))));
                    }
    				_unit.SetTilePosition(_unit.startTile, _unit.startRotate);    
                }
                else
                {
                    _unit.OnReviveWithFX((int)nHp, wTile, Instance.commonRegenFX);      
                }
                
                ushort skillIndex = 0;
                byte useCount = 0;
                byte coolTurn = 0;
				for(int i = 0; i < 4; ++i)
				{
					_packet.parse<ushort>(ref skillIndex);
					_packet.parse<byte>(ref useCount);
					_packet.parse<byte>(ref coolTurn);
					_unit.Attack.NetSkillInfos[i].SetInfo(skillIndex, useCount, coolTurn);
				}
                
				// The packet carries the complete buff and CC state, so the old entries are
				// cleared before the new ones are added.
				_unit.Health.ClearBuff();
				_unit.Health.ClearCC();

                byte buffCount = 0;
				_packet.parse<byte>(ref buffCount);
				for(byte i = 0; i < buffCount; ++i)
				{
					NetworkBattleBuff buff = new NetworkBattleBuff();
					_packet.parse<byte>(ref buff.byFxAttr);
					_packet.parse<ushort>(ref buff.wFxIndex);
					_packet.parse<byte>(ref buff.byContinueTurn);
					buff.SetRecv(true);
					buff.SetFxName();
					_unit.Health.AddBuff(buff);
				}

                byte ccCount = 0;
				_packet.parse<byte>(ref ccCount);
				for(byte i = 0; i < ccCount; ++i)
				{
					NetworkBattleCC cc = new NetworkBattleCC();
					_packet.parse<byte>(ref cc.byFxAttr);
					_packet.parse<ushort>(ref cc.wFxIndex);
					_packet.parse<byte>(ref cc.byContinueTurn);
					cc.SetRecv(true);
                    cc.SetFxName();
					_unit.Health.AddCC(cc);
				}

			}
		}
		else
		{
			// The coroutine reads the rest of the record before its first yield, and
			// StartCoroutine runs it synchronously up to that point. So the packet position is
			// already past this unit when this call returns.
			Main.Instance.StartCoroutine(LoadUnitPrefab(n64IID, nCharacterId, wUnitIndex, byLevel, byTeam, nShield, nShieldMax, nHp, wTile, wDirection, _packet));
		}
	}

	/// <summary>
	/// Reads two blocks of 19 values, an int level followed by 18 shorts, first base then total.
	/// They fill slots 1 to 19, and slot 0 is never written, so both arrays need at least 20
	/// entries.
	/// </summary>
	public static void SetUnitStatus(ClientNetwork.PacketRecv _packet, ref int[] _baseStatus, ref int[] _totalStatus)
	{
		int baseLvl = 0;
		short baseAtk = 0;
		short baseAttCri = 0;
		short baseDef = 0;
		short baseResCri = 0;
		short baseHit = 0;
		short baseDodge = 0;
		short baseCri = 0;
		short baseCriDmg = 0;
		short baseMSpd = 0;
		short baseMRng = 0;
		short baseASpd = 0;
		short baseRenewBySuccessfulAttack = 0;
		short baseRenewByDamage = 0;
		short baseOriginAtk = 0;
		short baseOriginDef = 0;
		short baseOriginCri = 0;
		short baseOriginCriDmg = 0;
		short baseOriginMSpd = 0;
		
		int Lvl = 0;
		short Atk = 0;
		short AttCri = 0;
		short Def = 0;
		short RstCri = 0;
		short Hit = 0;
		short Dodge = 0;
		short Cri = 0;
		short CriDmg = 0;
		short MSpd = 0;
		short MRng = 0;
		short ASpd = 0;
		short RenewBySuccessfulAttack = 0;
		short RenewByDamage = 0;
		short OriginATK = 0;
		short OriginDef = 0;
		short OriginCri = 0;
		short OriginCriDmg = 0;
		short OriginMSpd = 0;
		
		_packet.parse<int>(ref baseLvl);
		_packet.parse<short>(ref baseAtk);
		_packet.parse<short>(ref baseAttCri);
		_packet.parse<short>(ref baseDef);
		_packet.parse<short>(ref baseResCri);
		_packet.parse<short>(ref baseHit);
		_packet.parse<short>(ref baseDodge);
		_packet.parse<short>(ref baseCri);
		_packet.parse<short>(ref baseCriDmg);
		_packet.parse<short>(ref baseMSpd);
		_packet.parse<short>(ref baseMRng);
		_packet.parse<short>(ref baseASpd);
		_packet.parse<short>(ref baseRenewBySuccessfulAttack);
		_packet.parse<short>(ref baseRenewByDamage);
		_packet.parse<short>(ref baseOriginAtk);
		_packet.parse<short>(ref baseOriginDef);
		_packet.parse<short>(ref baseOriginCri);
		_packet.parse<short>(ref baseOriginCriDmg);
		_packet.parse<short>(ref baseOriginMSpd);
		
		_packet.parse<int>(ref Lvl);
		_packet.parse<short>(ref Atk);
		_packet.parse<short>(ref AttCri);
		_packet.parse<short>(ref Def);
		_packet.parse<short>(ref RstCri);
		_packet.parse<short>(ref Hit);
		_packet.parse<short>(ref Dodge);
		_packet.parse<short>(ref Cri);
		_packet.parse<short>(ref CriDmg);
		_packet.parse<short>(ref MSpd);
		_packet.parse<short>(ref MRng);
		_packet.parse<short>(ref ASpd);
		_packet.parse<short>(ref RenewBySuccessfulAttack);
		_packet.parse<short>(ref RenewByDamage);
		_packet.parse<short>(ref OriginATK);
		_packet.parse<short>(ref OriginDef);
		_packet.parse<short>(ref OriginCri);
		_packet.parse<short>(ref OriginCriDmg);
		_packet.parse<short>(ref OriginMSpd);
		
		_baseStatus[1] = baseLvl;
		_baseStatus[2] = baseAtk;
		_baseStatus[3] = baseAttCri;
		_baseStatus[4] = baseDef;
		_baseStatus[5] = baseResCri;
		_baseStatus[6] = baseHit;
		_baseStatus[7] = baseDodge;
		_baseStatus[8] = baseCri;
		_baseStatus[9] = baseCriDmg;
		_baseStatus[10] = baseMSpd;
		_baseStatus[11] = baseMRng;
		_baseStatus[12] = baseASpd;
		_baseStatus[13] = baseRenewBySuccessfulAttack;
		_baseStatus[14] = baseRenewByDamage;
		_baseStatus[15] = baseOriginAtk;
		_baseStatus[16] = baseOriginDef;
		_baseStatus[17] = baseOriginCri;
		_baseStatus[19] = baseOriginCriDmg;
		_baseStatus[18] = baseOriginMSpd;
		
		_totalStatus[1] = Lvl;
		_totalStatus[2] = Atk;
		_totalStatus[3] = AttCri;
		_totalStatus[4] = Def;
		_totalStatus[5] = RstCri;
		_totalStatus[6] = Hit;
		_totalStatus[7] = Dodge;
		_totalStatus[8] = Cri;
		_totalStatus[9] = CriDmg;
		_totalStatus[10] = MSpd;
		_totalStatus[11] = MRng;
		_totalStatus[12] = ASpd;
		_totalStatus[13] = RenewBySuccessfulAttack;
		_totalStatus[14] = RenewByDamage;
		_totalStatus[15] = OriginATK;
		_totalStatus[16] = OriginDef;
		_totalStatus[17] = OriginCri;
		_totalStatus[19] = OriginCriDmg;
		_totalStatus[18] = OriginMSpd;

	}

	/// <summary>
	/// Waits for the controller and the UI. A monster index missing from the table still counts
	/// toward objectCount, so the load total can be reached. After the load callback has registered
	/// the unit, it places the unit, assigns the next objectCount as teamArrayIdx, and sets
	/// loadedUnits once the counters reach the announced total.
	/// </summary>
	private static IEnumerator LoadObjectPrefab(int nCharacterId, ushort wMonsterIndex, byte byHp, ushort wTile, ushort wDirection)
    {
        while(loadedController == false || loadedBattleUI == false)
        {
			yield return null;
        }
        
        string objBundleName = string.Empty;
		string objPrefabName = string.Empty;
		SafeInstantiater.InstantiateType objInstantiateType = SafeInstantiater.InstantiateType.Monster;
		bool checkTdbData = true;
		
		if (wMonsterIndex > 0)
        {
			if(ClientTableDataBaseDefine.Monster.Check(wMonsterIndex))
			{		            
			    objBundleName = ClientTableDataBaseDefine.Monster.GetStringColumn(wMonsterIndex, FieldMonster.FIELD.RESOURCE_BUNDLENAME, false);
				objPrefabName = ClientTableDataBaseDefine.Monster.GetStringColumn(wMonsterIndex, FieldMonster.FIELD.RESOURCE_PREFABNAME, false);
			}
			else
			{
				checkTdbData = false;
				objectCount++;
			}
		}

		if(checkTdbData)
		{
			ABFunctionTDBID _callbackFunc = CallbackCreateObjectPrefab;

			yield return Instance.StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(objBundleName, objPrefabName, _callbackFunc, 
			                                                                                 nCharacterId, objInstantiateType, true));
			if(battleUnits.ContainsKey(nCharacterId))
			{
				UnitBase _unit = battleUnits[nCharacterId];
				if(_unit)
				{
					_unit.uniqueId = wMonsterIndex;

					_unit.CreateUnit();
					
					// The HP byte is written to status slot 1 and then applied through
					// Health.SetHP.
					_unit.baseStatus[1] = byHp;
					_unit.totalStatus[1] = byHp;

            		_unit.BattleCoreDllAddUnit();

					_unit.Health.SetHP(byHp);

					SkillContainer _skillContainer = _unit.GetComponent<SkillContainer>();
					if(_skillContainer)
					{
						_skillContainer.CreateAllFXPrefab();
					}

					_unit.startTile = Instance.mapNav.GetTile(wTile);
					_unit.startRotate = wDirection;
					_unit.SetTilePosition(_unit.startTile, _unit.startRotate);  

					_unit.teamArrayIdx = objectCount++;

					// Example: 4 heroes + 3 monsters + 1 box announced gives a total of 8, and the
					// unit that brings the sum to 8 sets loadedUnits.
					int currLoadCount = heroUnitCount + otherUnitCount + objectCount;
					if(currLoadCount >= totalLoadUnitCount)
					{
						loadedUnits = true;
					}
				}
			}
		}		
	}
	
	/// <summary>
	/// A non-zero n64IID selects the hero table; otherwise the monster table supplies the prefab,
	/// the type and the Monster instantiate type. An index missing from its table still increments
	/// its counter, so loading can complete.
	/// </summary>
	static IEnumerator LoadUnitPrefab(long n64IID, int nCharacterId, ushort wUnitIndex, byte byLevel, byte byTeam, uint nShield, uint nShieldMax, uint nHp, ushort wTile, ushort wDirection, ClientNetwork.PacketRecv _recvPacket)
    {
		int[] baseStatus = new int[20];
		int[] totalStatus = new int[20];
		BattleController.SetUnitStatus(_recvPacket, ref baseStatus, ref totalStatus);

		NetworkSkillInfo[] packetSkillInfo = new NetworkSkillInfo[4];
		for(int i = 0; i < 4; ++i)
		{
			_recvPacket.parse<ushort>(ref packetSkillInfo[i].wSkillIndex);
			_recvPacket.parse<byte>(ref packetSkillInfo[i].byUseCount);
			_recvPacket.parse<byte>(ref packetSkillInfo[i].byCoolTurn);
		}

		byte buffCount = 0;
		_recvPacket.parse<byte>(ref buffCount);
		System.Collections.Generic.Queue<NetworkBattleBuff> buffQueue = new System.Collections.Generic.Queue<NetworkBattleBuff>();
		for(byte i = 0; i < buffCount; ++i)
		{
			NetworkBattleBuff _buff = new NetworkBattleBuff();
			_recvPacket.parse<byte>(ref _buff.byFxAttr);
			_recvPacket.parse<ushort>(ref _buff.wFxIndex);
			_recvPacket.parse<byte>(ref _buff.byContinueTurn);
			_buff.SetRecv(true);
			_buff.SetFxName();
			buffQueue.Enqueue(_buff);
		}

		byte ccCount = 0;
		_recvPacket.parse<byte>(ref ccCount);
		System.Collections.Generic.Queue<NetworkBattleCC> ccQueue = new System.Collections.Generic.Queue<NetworkBattleCC>();
		for(byte i = 0; i < ccCount; ++i)
		{
			NetworkBattleCC _cc = new NetworkBattleCC();
			_recvPacket.parse<byte>(ref _cc.byFxAttr);
			_recvPacket.parse<ushort>(ref _cc.wFxIndex);
			_recvPacket.parse<byte>(ref _cc.byContinueTurn);
			_cc.SetRecv(true);
            _cc.SetFxName();
			ccQueue.Enqueue(_cc);
		}

        while(loadedController == false || loadedBattleUI == false)
        {
			yield return null;
        }
        
		string heroChrBundleName = string.Empty;
		string heroChrPrefabName = string.Empty;
		SafeInstantiater.InstantiateType heroInstantiateType = SafeInstantiater.InstantiateType.Hero;
		bool checkTdbData = true;

		TypeMONSTERTYPE.MONSTER_TYPE unitType = TypeMONSTERTYPE.MONSTER_TYPE.HERO;
		if(wUnitIndex > 0)
		{
			if(n64IID > 0)
			{
				if(ClientTableDataBaseDefine.Hero.Check(wUnitIndex))
				{
					heroChrBundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(wUnitIndex, FieldHero.FIELD.RESOURCE_BUNDLENAME, false);
					heroChrPrefabName = ClientTableDataBaseDefine.Hero.GetStringColumn(wUnitIndex, FieldHero.FIELD.RESOURCE_PREFABNAME, false);

				}
				else
				{
					checkTdbData = false;
					heroUnitCount++;
				}
			}
			else
			{
                if(ClientTableDataBaseDefine.Monster.Check(wUnitIndex))
				{
                    heroChrBundleName = ClientTableDataBaseDefine.Monster.GetStringColumn(wUnitIndex, FieldMonster.FIELD.RESOURCE_BUNDLENAME, false);
				    heroChrPrefabName = ClientTableDataBaseDefine.Monster.GetStringColumn(wUnitIndex, FieldMonster.FIELD.RESOURCE_PREFABNAME, false);
				    unitType = (TypeMONSTERTYPE.MONSTER_TYPE)ClientTableDataBaseDefine.Monster.GetintColumn(wUnitIndex, FieldMonster.FIELD.COMMON_TYPE);
					heroInstantiateType = SafeInstantiater.InstantiateType.Monster;	
				}
				else
				{
					checkTdbData = false;
					otherUnitCount++;
				}
			}
		}

		if(checkTdbData)
		{
            // NORMAL and BOSS types get their own controllers. Every other type, heroes included,
            // uses the hero callback.
            ABFunctionTDBID _callbackFunc = CallbackCreateHeroUnitPrefab;
            if(unitType == TypeMONSTERTYPE.MONSTER_TYPE.NORMAL)
            {
                _callbackFunc = CallbackCreateMonsterUnitPrefab;
            }
            else if( unitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS)
            {
                _callbackFunc = CallbackCreateBossUnitPrefab;
            }
			yield return Instance.StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(heroChrBundleName, heroChrPrefabName, _callbackFunc, 
			                                                                                 nCharacterId, heroInstantiateType, true));
			if(battleUnits.ContainsKey(nCharacterId))
			{
				UnitBase _unit = battleUnits[nCharacterId];
				if(_unit)
				{
					_unit.lID = n64IID;
					_unit.uniqueId = wUnitIndex;
					_unit.level = byLevel;
					_unit.teamIndex = byTeam;

                    // In Arena the side is only known here, from the team index compared with the
                    // player's team. The unit is then re-added with statistics and a per-side
                    // teamArrayIdx.
                    if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
                    {
                        byte arenaMyTeamIdx = (byte)ArenaManager.PlayerTeam;
                        if(arenaMyTeamIdx == _unit.teamIndex)
                        {
                            _unit.myUnit = true;
				            _unit.SetObjectType(ClientGameDefine.ObjectType.Player);
                            _unit.teamArrayIdx = heroUnitCount++;
                        }
                        else
                        {
                            _unit.myUnit = false;
				            _unit.SetObjectType(ClientGameDefine.ObjectType.Enemy);
                            _unit.teamArrayIdx = otherUnitCount++;
                        }
                        Instance.AddBattleUnits(_unit, true);
                    }
                    else if(unitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO)
                    {
                        _unit.teamArrayIdx = heroUnitCount++;
                    }
                    else
                    {
                        _unit.teamArrayIdx = otherUnitCount++;
                    }

					// Takes the arrays filled before the first yield, so the status of each unit
					// matches its own record.
					_unit.baseStatus = baseStatus;
					_unit.totalStatus = totalStatus;

					_unit.CreateUnit();

            		_unit.BattleCoreDllAddUnit();

					_unit.Health.SetHP(nHp);
					_unit.Health.SetShield(nShield, nShieldMax);

		            for(int i = 0; i < 4; ++i)
		            {
						_unit.Attack.NetSkillInfos[i].SetInfo(packetSkillInfo[i].wSkillIndex, packetSkillInfo[i].byUseCount, packetSkillInfo[i].byCoolTurn);
		            }

					int buffLength = buffQueue.Count;
					for(int i = 0; i < buffLength; ++i)
					{
						_unit.Health.AddBuff(buffQueue.Dequeue());
					}

					int ccLength = ccQueue.Count;
					for(int i = 0; i < ccLength; ++i)
					{
						_unit.Health.AddCC(ccQueue.Dequeue());
					}
					_unit.SetCalculateBattlePower (); 

					_unit.CreateAllSkill();
					_unit.startTile = Instance.mapNav.GetTile(wTile);
					_unit.startRotate = wDirection;

					_unit.SetTilePosition(_unit.startTile, _unit.startRotate);  

					// OBJECT units get no turn-table icon.
					if(_unit.UnitType != TypeMONSTERTYPE.MONSTER_TYPE.OBJECT)
					{
						Instance.StartCoroutine(_unit.LoadBattleUnitIcon());
					}

					int currLoadCount = heroUnitCount + otherUnitCount + objectCount;
					if(currLoadCount >= totalLoadUnitCount)
					{
						loadedUnits = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// In Arena only the id is registered, because the side is set later in LoadUnitPrefab.
	/// Elsewhere every unit that goes through this callback becomes a player unit. The returned
	/// bool reports whether anything was loaded.
	/// </summary>
	private static bool CallbackCreateHeroUnitPrefab(Object _obj, int _nCharacterID)
    {
	    if (_obj == null)
        {
            return false;
        }            
        
        GameObject prefab = _obj as GameObject;

		if(prefab)
		{
			HeroController _heroController = prefab.AddComponent<HeroController>();
			if(_heroController)
			{
				_heroController.battleId = _nCharacterID;
                if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
                {
				    Instance.AddBattleUnits(_heroController, false);
                }
                else
                {
				    _heroController.myUnit = true;
				    _heroController.SetObjectType(ClientGameDefine.ObjectType.Player);
				    Instance.AddBattleUnits(_heroController, true);
                }
			}
		} 

		DontDestroyOnLoad(prefab);
        return true;
	}	

	/// <summary>
	/// Monster units always join the enemy side with statistics.
	/// </summary>
	private static bool CallbackCreateMonsterUnitPrefab(Object _obj, int _nCharacterID)
    {
	    if (_obj == null)
        {   
            return false;
        }          
        
        GameObject prefab = _obj as GameObject;

		if(prefab)
		{
			MonsterController _monsterController = prefab.AddComponent<MonsterController>();
			if(_monsterController)
			{
				_monsterController.battleId = _nCharacterID;
				_monsterController.myUnit = false;
				_monsterController.SetObjectType(ClientGameDefine.ObjectType.Enemy);
				Instance.AddBattleUnits(_monsterController, true);
			}
		} 

		DontDestroyOnLoad(prefab);
        
        return true;
	}	

    	/// <summary>
    	/// Same as the monster callback, with a BossController, which GetDestTile casts to when it
    	/// picks an approach tile.
    	/// </summary>
    	private static bool CallbackCreateBossUnitPrefab(Object _obj, int _nCharacterID)
    {
	    if (_obj == null)
        {
            return false;
        }            
        
        GameObject prefab = _obj as GameObject;

		if(prefab)
		{
			BossController bossController = prefab.AddComponent<BossController>();
			if(bossController)
			{
				bossController.battleId = _nCharacterID;
				bossController.myUnit = false;
				bossController.SetObjectType(ClientGameDefine.ObjectType.Enemy);
				Instance.AddBattleUnits(bossController, true);
			}
		} 
        DontDestroyOnLoad(prefab);
        return true;
	}	
    
	/// <summary>
	/// Objects join the enemy side without a team list or statistics row, so they never enter the
	/// team counts.
	/// </summary>
	private static bool CallbackCreateObjectPrefab(Object _obj, int _nCharacterID)
    {
	    if (_obj == null)
        {
            return false;
        }            
        
        GameObject prefab = _obj as GameObject;

		if(prefab)
		{
			ObjectController _objectController = prefab.AddComponent<ObjectController>();
			if(_objectController)
			{
				_objectController.battleId = _nCharacterID;
				_objectController.myUnit = false;
				_objectController.SetObjectType(ClientGameDefine.ObjectType.Enemy);
				Instance.AddBattleUnits(_objectController, false);
			}
		} 
		
		DontDestroyOnLoad(prefab);
        return true;
	}	

	/// <summary>
	/// Adds the hero count to the load total (and to the loading screen outside scenarios), then
	/// reads each UID and unit record. The loop stops early when the asset system is shutting down.
	/// </summary>
	public static bool RecvBattleHeroInfo(ClientNetwork.PacketRecv _packet)
	{
		if (_packet == null) {
			return false;
		}
		
		ushort wErrorCode = 0;
		_packet.parse<ushort>(ref wErrorCode);
		if (wErrorCode != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}

		byte n8Count = 0;
		_packet.parse<byte>(ref n8Count);
		totalLoadUnitCount += n8Count;
		if(StageManager.BattleType != ClientGameDefine.BattleType.Scenario)
		{
        	LoadingScreen.Instance.TotalLoadResourceCount += n8Count;
		}

        lFriendUnitUID = 0;
		long lUID = 0;
		for (byte i = 0; i < n8Count; ++i) {
			_packet.parse<long>(ref lUID);
            if(byFriendInBattle > 0 && i == n8Count - 1)
            {
                lFriendUnitUID = lUID;
            }
			RecvSetUnitInfo(_packet, lUID);
            if(AssetBundleManager.Instance.ShuttingDown == true)
            {
                break;
            }
		}
		
		// After a continue, the revived state is restored three seconds later and the dead list is
		// cleared.
		if(isContinueGame != 0)
        {
    		isContinueGame = 0;
            Instance.StartCoroutine(Instance.RestoreBattleStateCoroutine(3.0f));
            Instance.deadUnits.Clear();
        }

		return true;
	}

	/// <summary>
	/// Same flow as the hero list, without UIDs, so the loaded units get lID 0.
	/// </summary>
	public static bool RecvBattleMonsterInfo(ClientNetwork.PacketRecv _packet) {

		if (_packet == null) {
			return false;
		}
		
		ushort wErrorCode = 0;
		_packet.parse<ushort>(ref wErrorCode);
		if (wErrorCode != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}

		byte n8Count = 0;
		_packet.parse<byte>(ref n8Count);
		totalLoadUnitCount += n8Count;
		if(StageManager.BattleType != ClientGameDefine.BattleType.Scenario)
		{
    		LoadingScreen.Instance.TotalLoadResourceCount += n8Count;
		}

		for (byte i = 0; i < n8Count; ++i) {
			RecvSetUnitInfo(_packet);
            if(AssetBundleManager.Instance.ShuttingDown == true)
            {
                break;
            }
		}

		return true;
	}
	
	/// <summary>
	/// Box records have a fixed layout (id, index, HP byte, tile, direction). Each record starts
	/// its own LoadObjectPrefab coroutine.
	/// </summary>
	public static bool RecvBattleBoxInfo(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wErrorCode = 0;
		_packet.parse<ushort>(ref wErrorCode);
		if (wErrorCode != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}

		byte n8Count = 0;
		_packet.parse<byte>(ref n8Count);
		totalLoadUnitCount += n8Count;

		if(StageManager.BattleType != ClientGameDefine.BattleType.Scenario)
		{
	        LoadingScreen.Instance.TotalLoadResourceCount += n8Count;
		}

		int nCharacterId = 0;
		ushort wUnitIndex = 0;
		byte byHp = 0;
		ushort wTile = 0;
		ushort wDirection = 0;
		
		for (byte i = 0; i < n8Count; ++i) {
			_packet.parse<int>(ref nCharacterId);
			_packet.parse<ushort>(ref wUnitIndex);
			_packet.parse<byte>(ref byHp);
			_packet.parse<ushort>(ref wTile);
			_packet.parse<ushort>(ref wDirection);
			
			Main.Instance.StartCoroutine(LoadObjectPrefab(nCharacterId, wUnitIndex, byHp, wTile, wDirection));
	        if(AssetBundleManager.Instance.ShuttingDown == true)
	        {
	            break;
	        }
		}

		return true;
	}
	
	/// <summary>
	/// Arena start: it resets the counters, turns on network mode, registers handlers and stores
	/// both players' names and scores. InitLoadedUnits has just zeroed totalLoadUnitCount, so the
	/// loop bound equals n8Count.
	/// </summary>
	public static void RecvPvpInfo(long _n64BlueUID, string _wszBlueNickName, uint _nBlueScore, long _n64RedUID, string _wszRedNickName, uint _nRedScore, ClientNetwork.PacketRecv _packet) {
		bool bResultCode = true;
		if (_packet == null) {
			bResultCode = false;
		}
				
		if (bResultCode) {
			InitLoadedUnits();
			SetNetworkMode();
			RecvAddBattlePackets();
			PVPBattleController.n64BlueUID			= _n64BlueUID;
			PVPBattleController.wszBlueNickName		= _wszBlueNickName;
			PVPBattleController.nBlueScore			= _nBlueScore;
			PVPBattleController.n64RedUID			= _n64RedUID;
			PVPBattleController.wszRedNickName		= _wszRedNickName;
			PVPBattleController.nRedScore			= _nRedScore;
			
			byte n8Count = 0;
			_packet.parse<byte>(ref n8Count);
			totalLoadUnitCount += n8Count;
	        LoadingScreen.Instance.TotalLoadResourceCount += n8Count;
			
			long UID = 0;
			for (byte i = 0; i < totalLoadUnitCount; ++i) {
				_packet.parse<long>(ref UID);
				RecvSetUnitInfo(_packet, UID);
	            if(AssetBundleManager.Instance.ShuttingDown == true)
	            {
	                break;
	            }
			}
		}
	}

	/// <summary>
	/// Sends only in Arena, and not while a give-up result is pending.
	/// </summary>
	public static void SendPvpPlayReady() {
		if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			if(Instance && Instance.waitGiveUpState)
			{
				return;
			}
			
			ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(215);
			Net.Instance.SendPacket(packetSend);
		}
	}
	
	/// <summary>
	/// On success the UID is read and discarded.
	/// </summary>
	public static bool RecvPvpPlayReady(ClientNetwork.PacketRecv _packet)
    {
		if (_packet == null) {
			return false;
		}

		ushort wMsgType = 0;
		_packet.parse<ushort>(ref wMsgType);
		if (wMsgType != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wMsgType);
			return false;
		}
        
        long n64UID = 0;
        _packet.parse<long>(ref n64UID);
        return true;
    }

	/// <summary>
	/// Instance must be a PVPBattleController here, because the direct cast throws otherwise. The
	/// warning shows whose turn timed out and how many times.
	/// </summary>
	public static bool RecvPvpTurnTimeOver(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}

		ushort wMsgType = 0;
		_packet.parse<ushort>(ref wMsgType);
		if (wMsgType != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wMsgType);
			return false;
		}

		long n64UID = 0;
		_packet.parse<long>(ref n64UID);
		
		byte n8TimeOverCount = 0;
		_packet.parse<byte>(ref n8TimeOverCount);

		PVPBattleController pvpBattleController = (PVPBattleController)Instance;
		if(pvpBattleController && pvpBattleController.pvpBattlePanel)
		{
			pvpBattleController.pvpBattlePanel.OnPvpWarnningTurnTimeOver(n64UID, n8TimeOverCount);
		}
		return true;
	}
       
    public static void SendBattleStart()
    {
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(83);
		Net.Instance.SendPacket(packetSend);
	}	
    
    /// <summary>
    /// On success it hides the loading screen and starts the StartEvent phase.
    /// </summary>
    public static bool RecvBattleStart(ClientNetwork.PacketRecv _packet)
    {
		if (_packet == null) {
			return false;
		}

		ushort wErrorCode = 0;
		_packet.parse<ushort>(ref wErrorCode);
		if (wErrorCode != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}

       	Instance.StartOnBattle();
       
		return true;
    }
    
    public void StartOnBattle()
    {
        LoadingScreen.Instance.Hide();
        Instance.ChangeBattleState(BattlePhase.StartEvent);
    }

	/// <summary>
	/// Inside the battle scene it sends only in network mode, and in Arena it forces End first.
	/// Outside the battle scene it always sends. Network mode is off from here on.
	/// </summary>
	public static void SendBattleExit() {
		if(Main.CurrentScene == SceneType.Battle)
		{
			if(networkMode == false)
			{
				return;
			}
			if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
			{
	        battlePhase = BattlePhase.End;
	        }
    	}
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(136);
		Net.Instance.SendPacket(packetSend);
		Main.Instance.ShowWait();
		networkMode = false;
	}

	/// <summary>
	/// In a PvE battle scene, an exit during Battle or BattleEvent counts as a defeat. Outside the
	/// battle scene it applies only while the arena hero-select page is open: the own UID goes to
	/// the ranking page, and any other UID shows a notice.
	/// </summary>
	public static bool RecvBattleExit(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}

		ushort wErrorCode = 0;
		_packet.parse<ushort>(ref wErrorCode);
		if (wErrorCode != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}

		long n64UID = 0;
		_packet.parse<long>(ref n64UID);

		Main.Instance.HideWait();
		
		if(Main.CurrentScene == SceneType.Battle)
		{
			if(StageManager.BattleType == ClientGameDefine.BattleType.Adventure 
                || StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon 
                || StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
			{
				if(battlePhase == BattlePhase.Battle || battlePhase == BattlePhase.BattleEvent)
				{
					Instance.SetBattleEnd(false);
				}
			}
		}
		else
		{
			GameObject heroSelectPage = UIPageManager.GetPage("ArenaHeroSelectPage", "UI_Page");
			if(heroSelectPage == null || heroSelectPage.activeSelf == false)
			{
				return false;
			}
			
			if(n64UID == AccountDataManager.AccountUnique)
			{
				UIPageManager.SetPage("ArenaRankingBattlePage");
			}
			else
			{
				ClientGameDefine.MsgNotify("msg_OtherPlayerOut", true);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// The request body is empty; the action type resets to TURN_END.
	/// </summary>
	public static void SendBattleTurn() {
		if(networkMode == false)
		{
			return;
		}

		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(85);
		Net.Instance.SendPacket(packetSend);
		
		playerActionType = _CM_QRY_BATTLE_ACTION_FLAG.FLAG.TURN_END;
	}
	
	/// <summary>
	/// Reused for every turn packet; its arrays are resized to each packet's count.
	/// </summary>
	public static NetworkBattleTurn networkBattleTurn = new NetworkBattleTurn();
	/// <summary>
	/// Parses a turn table into slots ordered by speed rank. Example: a unit with rank 1 goes into
	/// slot 0 and acts first. A rank of 0 or above the count is reported and the packet is
	/// rejected. Packets that arrive after the End phase are ignored.
	/// </summary>
	public static bool RecvBattleTurn(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}

		if((int)battlePhase >= (int)BattlePhase.End)
		{
			// 이겼든 졌든 끝난 후이면 패킷 무시.
			return false;
		}

		if(isRecvTurnTablePacket == false)
		{
			Main.Instance.HideWait();
			isRecvTurnTablePacket = true;
		}

		ushort wErrorCode = 0;
		_packet.parse<ushort>(ref wErrorCode);
		if (wErrorCode != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}
		
		_packet.parse<sbyte>(ref limitTurn);
		_packet.parse<byte>(ref networkBattleTurn.byActionCount);
		_packet.parse<byte>(ref networkBattleTurn.byActionMax);

		byte n16CharacterCount = 0;
		_packet.parse<byte>(ref n16CharacterCount);

		if(networkBattleTurn.nCharacterId == null)
        {
		    networkBattleTurn.nCharacterId = new int[n16CharacterCount];
		}
		else
		{
            // Clearing before Resize leaves the kept prefix at zero, so no id from an earlier turn
            // survives in a slot this packet does not fill.
            System.Array.Clear(networkBattleTurn.nCharacterId, 0, networkBattleTurn.nCharacterId.Length);
		    System.Array.Resize(ref networkBattleTurn.nCharacterId, n16CharacterCount);
		}

		if(networkBattleTurn.wActionSpeed == null)
		{
            networkBattleTurn.wActionSpeed = new ushort[n16CharacterCount];
		}
		else
		{
            System.Array.Clear(networkBattleTurn.wActionSpeed, 0, networkBattleTurn.wActionSpeed.Length);
            System.Array.Resize(ref networkBattleTurn.wActionSpeed, n16CharacterCount);
		}

		int nCharacterId = 0;
		byte byActionSpeedOrder = 0;
		ushort wActionSpeed = 0;
		for (byte i = 0; i < n16CharacterCount; ++i) {
			_packet.parse<int>(ref nCharacterId);
			_packet.parse<byte>(ref byActionSpeedOrder);
			_packet.parse<ushort>(ref wActionSpeed);
			int nIndex = byActionSpeedOrder - 1;

			if(nIndex < 0 || nIndex >= n16CharacterCount)
			{
                Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : {1}", "Juno Error Test", "Wrong byActionSpeedOrder = " + byActionSpeedOrder + ", byCharacterCount = " + n16CharacterCount)));
				return false;
			}

			networkBattleTurn.nCharacterId[nIndex] = nCharacterId;
			networkBattleTurn.wActionSpeed[nIndex] = wActionSpeed;
		}

		// In Arena every table is applied. Elsewhere a table is applied only when the first unit
		// is the player's own, so enemy turns wait for their action packets.
		if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			SetRecvTurnInfo(true);
		}
		else
		{
			if(battleUnits.ContainsKey(networkBattleTurn.nCharacterId[0]))
			{
				UnitBase _unit = battleUnits[networkBattleTurn.nCharacterId[0]];
				if(_unit && _unit.myUnit)
				{
					SetRecvTurnInfo(true);
				}	
			}
		}
		
		return true;
	}

	public static void SetRecvTurnInfo(bool _value) {
		recvTurnInfo = _value;
	}

	/// <summary>
	/// Applies a pending turn table once. It shows the limit (negative as 0), rebuilds the turn
	/// order, copies action speeds, and makes slot 0 the active unit. Unknown ids are logged and
	/// skipped, so if slot 0 is unknown the active unit does not change.
	/// </summary>
	public static void ProcessBattleTurn()
	{
		if(!recvTurnInfo)
		{
			return;
		}
		SetRecvTurnInfo(false);

		byte resultLimitTurn = (byte)limitTurn;
		if(limitTurn < 0)
		{
			resultLimitTurn = 0;
		}
		BattleUI.Instance.SetBattleTurnInfo(resultLimitTurn, networkBattleTurn.byActionCount, networkBattleTurn.byActionMax);
		Instance.ClearTurnOrderUnits();
		int n = networkBattleTurn.nCharacterId.Length;
		for(int i = 0; i < n; ++i) {
			if(battleUnits.ContainsKey(networkBattleTurn.nCharacterId[i]) == false) {
				Debug.LogError(string.Format("{0} : {1}", "Juno Error Test", "Wrong nccharacterId(battleID)!!! key = " + networkBattleTurn.nCharacterId[i] 
					+ ", byCharacterCount = " + n + ", stageID = " + StageManager.StageUniqueID + ", unit Count = " + battleUnits.Count));				
				continue;
			}
			battleUnits[networkBattleTurn.nCharacterId[i]].actionPoint = networkBattleTurn.wActionSpeed[i];
            if(i == 0) {
				SetCurrentActiveUnit(battleUnits[networkBattleTurn.nCharacterId[i]]);
            }
			Instance.AddTurnOrderUnits(battleUnits[networkBattleTurn.nCharacterId[i]]);
		}
	}

	/// <summary>
	/// A dead active unit finishes its turn at once, and a living one plays its end-turn coroutine.
	/// With no active unit, the turn request is sent directly.
	/// </summary>
	public static void ProcessEndTurn() {
		if(currentActiveUnit) {
			if(currentActiveUnit.IsDead())
			{
				FinishTurn();
			}
			else
			{
				Instance.StartCoroutine(currentActiveUnit.EndTurn(false));
			}

			if(StageManager.BattleType == ClientGameDefine.BattleType.Arena || StageManager.BattleType == ClientGameDefine.BattleType.Raid)
			{
				updateTurnTimeCount = false;
			}
		} else {
			SendBattleTurn();
		}
	}
	
	/// <summary>
	/// Sends the active unit's move destination. It sends nothing when there is no active unit or
	/// its Movement has no destination. The action speed field is always 0.
	/// </summary>
	public static void SendBattleMove() {
		if(networkMode == false)
		{
			return;
		}
		

		if(battlePhase != BattlePhase.Battle)
		{
			return;
		}
		
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(88);

		int charIdx = 0;
        if(currentActiveUnit != null) {
       		charIdx = currentActiveUnit.battleId;
        } else {
        	return;
        }
		packetSend.Add<int>(ref charIdx);

		ushort tileIdx = 0;
        if(currentActiveUnit.Movement) {
		    if(currentActiveUnit.Movement.moveDestTile) {
			    tileIdx = (ushort)currentActiveUnit.Movement.moveDestTile.idx;
	       	    skillTargetLists.Clear();
            } else {
                return;
            }
        }
		packetSend.Add<ushort>(ref tileIdx);

		ushort actionSpeed = 0;
		packetSend.Add<ushort>(ref actionSpeed);

		Net.Instance.SendPacket(packetSend);
		checkSendPacket = true;

		playerActionType = _CM_QRY_BATTLE_ACTION_FLAG.FLAG.MOVE;
	}
	
	public static NetworkBattleMove networkBattleMove = new NetworkBattleMove();
	
	/// <summary>
	/// Reads the whole body before checking the result. The move is played at once when this client
	/// sent it or in Arena. Otherwise it stays pending until ProcessBattleMove is called.
	/// </summary>
	public static bool RecvBattleMove(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		_packet.parse<int>(ref networkBattleMove.nCharacterId);
		_packet.parse<ushort>(ref networkBattleMove.wTile);
		ushort wActionSpeed = 0;
		_packet.parse<ushort>(ref wActionSpeed);

		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			checkSendPacket = false;

			return false;
		}
		
		networkBattleMove.recv = true;
		if(checkSendPacket || StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			checkSendPacket = false;
        	ProcessBattleMove();
        }

		return true;
	}

	/// <summary>
	/// Plays a pending move along the core's path and remembers the rotation for a later cancel.
	/// When there is no pending move, the unit is unknown, or it already stands on the target tile,
	/// it falls through to ProcessBattleAction, which plays a pending action or ends the turn.
	/// </summary>
	public static void ProcessBattleMove()
	{
		if(networkMode == false)
		{
			return;
		}

		bool failed = false;
		if(networkBattleMove.recv) {
			networkBattleMove.recv = false;

			if(battleUnits.ContainsKey(networkBattleMove.nCharacterId) == false) {
				failed = true;
			} else {
				UnitBase _unit = battleUnits[networkBattleMove.nCharacterId];
				if(_unit) {
					if(_unit.currentTile.idx != networkBattleMove.wTile) {
						_unit.Movement.ClearFollowPath();
						List<int> getPathA = new List<int>();
						DllBattleCore.Core.GetMovePathA(_unit.battleId, networkBattleMove.wTile, ref getPathA);
						for (int i=0; i<getPathA.Count; i++) {
							_unit.Movement.AddFollowPathToIndex(getPathA[i]);
						}
						BattleController.Instance.unitMovePrevRot = _unit.Trans.rotation;
						_unit.MoveBehavior();
                    	Instance.attackMarker.AllDisable();
                        MapNavTile tile = Instance.mapNav.GetTile(networkBattleMove.wTile);
                        if(tile)
                        {
                            tile.EnableTile(_unit, TileColorType.DestMarker);
                        }
						playerActionType = _CM_QRY_BATTLE_ACTION_FLAG.FLAG.MOVE;
					} else {
						failed = true;
					}
				} else {
					failed = true;
				}
			}
		} else {
			failed = true;
		}
		
		if(failed)
		{
			ProcessBattleAction();
		}
	}
	
	/// <summary>
	/// The body is just the active unit's id; a missing active unit means nothing is sent.
	/// </summary>
	public static void SendBattleMoveCancel() {
		if(networkMode == false)
		{
			return;
		}

		
		if(battlePhase != BattlePhase.Battle) {
			return;
		}
		
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(90);
		
		int charIdx = 0;
        if(currentActiveUnit != null) {
       		charIdx = currentActiveUnit.battleId;
        } else {
        	return;
        }
		packetSend.Add<int>(ref charIdx);
		
		Net.Instance.SendPacket(packetSend);
		checkSendPacket = true;

		playerActionType = _CM_QRY_BATTLE_ACTION_FLAG.FLAG.MOVE_CANCEL;
	}
	
	/// <summary>
	/// Puts the unit back on the server's tile, using the rotation saved when the move started.
	/// </summary>
	public static bool RecvBattleMoveCancel(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
	
		ushort wErrorCode = 0;
		_packet.parse<ushort>(ref wErrorCode);
		if (wErrorCode != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wErrorCode);
			return false;
		}
		
		int nCharID = 0;
		_packet.parse<int>(ref nCharID);
		ushort wTile = 0;
		_packet.parse<ushort>(ref wTile);
		ushort wCharSpeed = 0;
		_packet.parse<ushort>(ref wCharSpeed);
        
        checkSendPacket = false;
        
		if(battleUnits.ContainsKey(nCharID) == false)
			return false;
		
		UnitBase _unit = battleUnits[nCharID];
		if(_unit) {
			MapNavTile tile = Instance.mapNav.GetTile(wTile);
			if(tile) {
				_unit.ResetPosition(Instance.unitMovePrevRot, tile);
			}
			
			Instance.marker.RaycastMarker(); 
			playerActionType = _CM_QRY_BATTLE_ACTION_FLAG.FLAG.MOVE_CANCEL;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Auto mode hands the turn to the server. Manual mode shows the skill tiles and refreshes the
	/// skill icons for the active unit.
	/// </summary>
	public static void CheckAutoMode() {
		if(autoMode) {
			SendBattleAuto();
			BattleUI.Instance.attackButtons.HideAttackButtons();
		} else {

            if(currentActiveUnit)
            {
			    currentActiveUnit.Attack.showTile = true;
                BattleUI.Instance.attackButtons.ChangeActiveSkillIcon(currentActiveUnit);
            }
		}
	}
	
	/// <summary>
	/// Also sets sendAutoPacket, so RecvBattle_Action plays the server's move before the action.
	/// </summary>
	public static void SendBattleAuto() {
		if(networkMode == false)
		{
			return;
		}

		
		if(battlePhase != BattlePhase.Battle) {
			return;
		}
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(87);
		Net.Instance.SendPacket(packetSend);
		sendAutoPacket = true;
		
		onAuto = true;
	}
	
	/// <summary>
	/// An empty packet sends skill 0 and tile 0, which ProcessBattleAction treats as ending the
	/// turn. A missing target tile also sends tile 0.
	/// </summary>
	public static void SendBattle_Action(bool _emptyPacket = false, MapNavTile _targetTile = null) {
		if(networkMode == false)
		{
			return;
		}

		if(battlePhase != BattlePhase.Battle) {
			return;
		}

		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(92);

		int charIdx = 0;
        if(currentActiveUnit != null) {
       		charIdx = currentActiveUnit.battleId;
        } else {
        	return;
        }
        
        ushort skillIdx = 0;
        ushort tileIdx = 0;
        if(!_emptyPacket)
        {
            skillIdx = (ushort)currentActiveUnit.Attack.CurrentSkill.uSkillID;
            if(_targetTile)
            {
                tileIdx = (ushort)_targetTile.idx;
            }
        }
		packetSend.Add<int>(ref charIdx);
		packetSend.Add<ushort>(ref skillIdx);
		packetSend.Add<ushort>(ref tileIdx);
		checkSendPacket = true;

		Net.Instance.SendPacket(packetSend);
	}
	
	public static NetworkBattleAction networkBattleAction = new NetworkBattleAction();
	/// <summary>
	/// Reads the whole body before checking the result. When the error handler returns false, the
	/// turn is ended with an empty action. On success it plays the action for this client's own
	/// request or in Arena, plays the move first after an auto request, and otherwise marks turn
	/// info as ready.
	/// </summary>
	public static bool RecvBattle_Action(ClientNetwork.PacketRecv _packet) {

		if (_packet == null) {
			return false;
		}

		ushort wResult = 0;
		
		_packet.parse<ushort>(ref wResult);
		_packet.parse<int>(ref networkBattleAction.nCharacterId);
		_packet.parse<ushort>(ref networkBattleAction.wSkillIndex);
		_packet.parse<ushort>(ref networkBattleAction.wTargetTile);

		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			checkSendPacket = false;
            bool returnCheck = ProcessNetworkErrorMsg(wResult);
			//아직 처리 불가능 한 에러 (서버상의 문제로 인해서 해당 커맨드가 처리되지 않았음.)
			if(!returnCheck)
			{
				Instance.TouchEndTurn();
			}
			return false;
		}
		
		networkBattleAction.recv = true;
		
        if(checkSendPacket || StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			checkSendPacket = false;
			ProcessBattleAction();
		}
		else if(sendAutoPacket)
		{
			sendAutoPacket = false;
			ProcessBattleMove();	
		}
        else
        {
			SetRecvTurnInfo(true);
        }

        return true;
	}

	/// <summary>
	/// Skill 0 ends the turn. Any other skill makes the acting unit attack; its id must be
	/// registered, because the indexer throws otherwise. With no pending action, an empty action is
	/// sent.
	/// </summary>
	public static void ProcessBattleAction()
	{
		if(networkBattleAction.recv) {
			networkBattleAction.recv = false;
			if(networkBattleAction.wSkillIndex == 0)
			{
				ProcessEndTurn();
			}
			else
			{
				UnitBase target = battleUnits[networkBattleAction.nCharacterId];
				if(target) {
					target.Attack.SetSkill(networkBattleAction.wSkillIndex);
					target.AttackBehavior();					

					if(StageManager.BattleType == ClientGameDefine.BattleType.Arena || StageManager.BattleType == ClientGameDefine.BattleType.Raid)
					{
					    updateTurnTimeCount = false;
					}

					MapNavTile tile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					if(tile) {
                    	Instance.attackMarker.AllDisable();
					}
					playerActionType = _CM_QRY_BATTLE_ACTION_FLAG.FLAG.SKILL;
				}
			}
		} else {
			SendBattle_Action(true);
		}
	}

	/// <summary>
	/// Stores the action as pending and clears the previous targets, so the effect packets that
	/// follow rebuild the target list. Unknown units return false.
	/// </summary>
	public static bool RecvBattleSkill(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
       	ushort wResult = 0;
        
        _packet.parse<ushort>(ref wResult);
        _packet.parse<int>(ref networkBattleAction.nCharacterId);
        _packet.parse<ushort>(ref networkBattleAction.wSkillIndex);
        _packet.parse<ushort>(ref networkBattleAction.wTargetTile);
		
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
        
		networkBattleAction.recv = true;
		
		if(battleUnits.ContainsKey(networkBattleAction.nCharacterId))
		{
			UnitBase _unit = battleUnits[networkBattleAction.nCharacterId];
			if(_unit) {
				skillTargetTile = null;
                skillTargetLists.Clear();
                
			}
		} else {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Queues the hit on the target's damage list for playback and records its HP afterwards, but
	/// only while an action is pending. Statistics and target lists are updated only when both
	/// units are known.
	/// </summary>
	public static bool RecvBattleDamage(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		
		NetworkBattleDamage damage = new NetworkBattleDamage();
		_packet.parse<byte>(ref damage.byFxType);
        _packet.parse<ushort>(ref damage.wFxIndex);
		_packet.parse<byte>(ref damage.byDamageResultType);
		_packet.parse<byte>(ref damage.byCriticalIs);
		_packet.parse<int>(ref damage.nDamage);
		_packet.parse<uint>(ref damage.nShield);
		_packet.parse<uint>(ref damage.nShieldMax);
		_packet.parse<uint>(ref damage.nHp);
		
		if(networkBattleAction.recv) {
			UnitBase destUnit = null;
			if(battleUnits.ContainsKey(nCharacterId)) {
				destUnit = battleUnits[nCharacterId];
				destUnit.Health.takeDmgLists.Add(damage);
				destUnit.Health.dmgAfterHP = (int)damage.nHp;
			}
			
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
					BattleAccumulate(attackTarget, destUnit, damage.nDamage);

					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// Unlike damage, the heal is queued on the target even without a pending action. Statistics
	/// and targets still need one.
	/// </summary>
	public static bool RecvBattleHeal(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		NetworkBattleDamage damage = new NetworkBattleDamage();
		_packet.parse<byte>(ref damage.byFxType);
        _packet.parse<ushort>(ref damage.wFxIndex);
		_packet.parse<int>(ref damage.nHeal);
		_packet.parse<uint>(ref damage.nHp);
		
		UnitBase destUnit = null;
		if(battleUnits.ContainsKey(nCharacterId)) {
			destUnit = battleUnits[nCharacterId];
			destUnit.Health.takeDmgLists.Add(damage);
			destUnit.Health.dmgAfterHP = (int)damage.nHp;
		}

		if(networkBattleAction.recv) {
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
					BattleAccumulate(attackTarget, destUnit, damage.nHeal, true);

					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// The tick is queued as damage of the same amount. It stays a pre-process entry unless it
	/// belongs to a pending action with both units known, in which case it becomes a hit-process
	/// entry.
	/// </summary>
	public static bool RecvBattleDotDamage(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		NetworkBattleDamage damage = new NetworkBattleDamage();
		_packet.parse<byte>(ref damage.byFxType);
        _packet.parse<ushort>(ref damage.wFxIndex);
		_packet.parse<int>(ref damage.nDot);
		_packet.parse<uint>(ref damage.nHp);
        
        damage.nDamage = damage.nDot;
        damage.hitProcess = SKillHitProcess.PreProcessDotDamage;
		
		UnitBase destUnit = null;
		if(battleUnits.ContainsKey(nCharacterId)) {
			destUnit = battleUnits[nCharacterId];
			destUnit.Health.takeDmgLists.Add(damage);
			destUnit.Health.dmgAfterHP = (int)damage.nHp;
		}

		if(networkBattleAction.recv) {
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
                    damage.hitProcess = SKillHitProcess.HitProcessDotDamage;
					BattleAccumulate(attackTarget, destUnit, damage.nDot);

					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		} 
	
		return true;
	}

	/// <summary>
	/// The buff is applied immediately, and an unknown target returns false. When the target is the
	/// acting unit itself, the buff is marked as the attacker's own.
	/// </summary>
	public static bool RecvBattleBuffInsert(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		NetworkBattleBuff buff = new NetworkBattleBuff();
		_packet.parse<byte>(ref buff.byFxAttr);
		_packet.parse<ushort>(ref buff.wFxIndex);
		_packet.parse<byte>(ref buff.byBuffType);
		_packet.parse<ushort>(ref buff.wRate);
		_packet.parse<ushort>(ref buff.wFix);
		_packet.parse<byte>(ref buff.byContinueTurn);

        buff.SetFxName();
        buff.SetRecv(true);

		if(battleUnits.ContainsKey(nCharacterId)) {
			UnitBase _unit = battleUnits[nCharacterId];
			if(_unit) {
				_unit.Health.AddBuff(buff);
			}
		} else {
			return false;
		}
		
		if(networkBattleAction.recv) {
			UnitBase destUnit = null;
			if(battleUnits.ContainsKey(nCharacterId)) {
				destUnit = battleUnits[nCharacterId];
			}
			if(networkBattleAction.nCharacterId == nCharacterId)
			{
				buff.isAttacker = true;
			}
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		}

		return true;
	}
	
	/// <summary>
	/// Only the effect index is used. The buff is queued for removal rather than removed at once.
	/// </summary>
	public static bool RecvBattleBuffDelete(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		ushort wSkillIndex = 0;
		_packet.parse<ushort>(ref wSkillIndex);
		ushort wFxIndex = 0;
		_packet.parse<ushort>(ref wFxIndex);
		byte byBuffType = 0;
		_packet.parse<byte>(ref byBuffType);
		ushort wRate = 0;
		_packet.parse<ushort>(ref wRate);
		ushort wFix = 0;
		_packet.parse<ushort>(ref wFix);
		
		if(battleUnits.ContainsKey(nCharacterId)) {
			UnitBase _unit = battleUnits[nCharacterId];
			if(_unit) {
				_unit.Health.AddRemoveWaitBuffLists(wFxIndex);
			}
		} else {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Same handling as a buff insert: applied at once and marked as the attacker's own when it
	/// lands on the acting unit.
	/// </summary>
	public static bool RecvBattleCCInsert(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}

		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
        
		NetworkBattleCC cc = new NetworkBattleCC();
		_packet.parse<byte>(ref cc.byFxAttr);
		_packet.parse<ushort>(ref cc.wFxIndex);
		_packet.parse<byte>(ref cc.byCCType);
		_packet.parse<ushort>(ref cc.wValue1);
		_packet.parse<ushort>(ref cc.wValue2);
		_packet.parse<ushort>(ref cc.wValue3);
		_packet.parse<ushort>(ref cc.wValue4);
		_packet.parse<byte>(ref cc.byContinueTurn);

        cc.SetFxName();
        cc.SetRecv(true);
		
		if(battleUnits.ContainsKey(nCharacterId)) {
			UnitBase _unit = battleUnits[nCharacterId];
			if(_unit) {
				_unit.Health.AddCC(cc);
			}
		} else {
			return false;
		}
		
		if(networkBattleAction.recv) {
			UnitBase destUnit = null;
			if(battleUnits.ContainsKey(nCharacterId)) {
				destUnit = battleUnits[nCharacterId];
			}
			if(networkBattleAction.nCharacterId == nCharacterId)
			{
				cc.isAttacker = true;
			}
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
			
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {

					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Reads the full record, but only the effect index is used, to queue the CC for removal.
	/// </summary>
	public static bool RecvBattleCCDelete(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}

		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		ushort wSkillIndex = 0;
		_packet.parse<ushort>(ref wSkillIndex);
		byte byCCType = 0;
		_packet.parse<byte>(ref byCCType);
		ushort wFxIndex = 0;
		_packet.parse<ushort>(ref wFxIndex);
		byte byIncludeStun = 0;
		_packet.parse<byte>(ref byIncludeStun);
		ushort wValue1 = 0;
		_packet.parse<ushort>(ref wValue1);
		ushort wValue2 = 0;
		_packet.parse<ushort>(ref wValue2);
		ushort wValue3 = 0;
		_packet.parse<ushort>(ref wValue3);
		ushort wValue4 = 0;
		_packet.parse<ushort>(ref wValue4);
		
		if(battleUnits.ContainsKey(nCharacterId)) {
			UnitBase _unit = battleUnits[nCharacterId];
			if(_unit) {
				_unit.Health.AddRemoveWaitCCLists(wFxIndex);
			}
		} else {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Updates an existing CC in place, then records targets for a pending action.
	/// </summary>
	public static bool RecvBattleCCUpdate(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}

		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		NetworkBattleCC cc = new NetworkBattleCC();
		_packet.parse<byte>(ref cc.byFxAttr);
		_packet.parse<ushort>(ref cc.wFxIndex);
		_packet.parse<byte>(ref cc.byCCType);
		_packet.parse<ushort>(ref cc.wValue1);
		_packet.parse<ushort>(ref cc.wValue2);
		_packet.parse<ushort>(ref cc.wValue3);
		_packet.parse<ushort>(ref cc.wValue4);
		_packet.parse<byte>(ref cc.byContinueTurn);

        cc.SetFxName();
        cc.SetRecv(true);
		
		if(battleUnits.ContainsKey(nCharacterId)) {
			UnitBase _unit = battleUnits[nCharacterId];
			if(_unit) {
				_unit.Health.UpdateCC(cc);
			}
		} else {
			return false;
		}

		if(networkBattleAction.recv) {
			UnitBase destUnit = null;
			if(battleUnits.ContainsKey(nCharacterId)) {
				destUnit = battleUnits[nCharacterId];
			}

			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		}
	
		return true;
	}

	/// <summary>
	/// Queues the stat change for playback: as a pre-process entry by default, or a hit-process
	/// entry when it belongs to a pending action with both units known.
	/// </summary>
	public static bool RecvBattleParameterUpdate(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		NetworkParameterUpdate parameterUpdate = new NetworkParameterUpdate();
		_packet.parse<byte>(ref parameterUpdate.byParameterType);
		_packet.parse<int>(ref parameterUpdate.nAdd);
        _packet.parse<int>(ref parameterUpdate.nResult);
        parameterUpdate.hitProcess = SKillHitProcess.PreProcessParameterUpdate;
		UnitBase destUnit = null;
		if(battleUnits.ContainsKey(nCharacterId)) {
			destUnit = battleUnits[nCharacterId];
			destUnit.Health.takeParameterUpdateLists.Add(parameterUpdate);
		}

        if(networkBattleAction.recv) {
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
                    parameterUpdate.hitProcess = SKillHitProcess.HitProcessParameterUpdate;				
				}
			}
		} 
	    return true;
	}

	/// <summary>
	/// Revival applies only while an action is pending and the target is dead. It reserves the
	/// revive and sets HP, shield and start tile for the playback.
	/// </summary>
	public static bool RecvBattleRevival(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		byte byMode = 0;
		_packet.parse<byte>(ref byMode);
		ushort wSkillIndex = 0;
		_packet.parse<ushort>(ref wSkillIndex);

		ushort wFxIndex = 0;
		_packet.parse<ushort>(ref wFxIndex);
		ushort wTile = 0;
		_packet.parse<ushort>(ref wTile);
		uint nShield = 0;
		_packet.parse<uint>(ref nShield);
		uint nShieldMax = 0;
		_packet.parse<uint>(ref nShieldMax);
		uint nHp = 0;
		_packet.parse<uint>(ref nHp);

		if(networkBattleAction.recv) {
			UnitBase destUnit = null;
			if(battleUnits.ContainsKey(nCharacterId)) {
				destUnit = battleUnits[nCharacterId];
				if(destUnit.IsDead()) {
					destUnit.State = UnitBase.UnitState.ReserveRevive;
			        destUnit.Health.HP = (int)nHp;
					destUnit.Health.SetShield(nShield, nShieldMax);
					destUnit.startTile = Instance.mapNav.GetTile(wTile);
				}
			}
			
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {

					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// The shield entry copies the current HP, so the HP after the hit stays the same when it is
	/// queued.
	/// </summary>
	public static bool RecvBattleShield(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		NetworkBattleDamage damage = new NetworkBattleDamage();
		_packet.parse<byte>(ref damage.byFxType);
        _packet.parse<ushort>(ref damage.wFxIndex);
		_packet.parse<uint>(ref damage.nShield);
		_packet.parse<uint>(ref damage.nShieldMax);
        damage.hitProcess = SKillHitProcess.PreProcessShield;

		UnitBase destUnit = null;
		if(battleUnits.ContainsKey(nCharacterId)) {
			destUnit = battleUnits[nCharacterId];
			damage.nHp = (uint)destUnit.Health.HP;
			destUnit.Health.takeDmgLists.Add(damage);
			destUnit.Health.dmgAfterHP = (int)damage.nHp;
		}

		if(networkBattleAction.recv) {
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
                    damage.hitProcess = SKillHitProcess.HitProcessShield;
					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		} 

		return true;
	}
	
	/// <summary>
	/// Queues a forced move from the begin tile to the end tile for playback.
	/// </summary>
	public static bool RecvBattlePush(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		NetworkBattleDamage damage = new NetworkBattleDamage();
		_packet.parse<byte>(ref damage.byFxType);
        _packet.parse<ushort>(ref damage.wFxIndex);
		_packet.parse<ushort>(ref damage.wBeginTile);
		_packet.parse<ushort>(ref damage.wEndTile);

		UnitBase destUnit = null;
		if(battleUnits.ContainsKey(nCharacterId)) {
			destUnit = battleUnits[nCharacterId];
			destUnit.Health.takeDmgLists.Add(damage);
		}

		if(networkBattleAction.recv) {
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		} 

		return true;
	}
	
	/// <summary>
	/// Same layout as a push, queued the same way.
	/// </summary>
	public static bool RecvBattlePull(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		NetworkBattleDamage damage = new NetworkBattleDamage();
		_packet.parse<byte>(ref damage.byFxType);
        _packet.parse<ushort>(ref damage.wFxIndex);
		_packet.parse<ushort>(ref damage.wBeginTile);
		_packet.parse<ushort>(ref damage.wEndTile);

		UnitBase destUnit = null;
		if(battleUnits.ContainsKey(nCharacterId)) {
			destUnit = battleUnits[nCharacterId];
			destUnit.Health.takeDmgLists.Add(damage);
		}

		if(networkBattleAction.recv) {
			if(battleUnits.ContainsKey(networkBattleAction.nCharacterId)) {
				UnitBase attackTarget = battleUnits[networkBattleAction.nCharacterId];
				if(attackTarget && destUnit) {
					skillTargetTile = Instance.mapNav.GetTile(networkBattleAction.wTargetTile);
					AddSkillTargetLists(destUnit);
				}
			}
		} 

		return true;
	}

	/// <summary>
	/// Queues every reward kind for DropItems and flags the dying unit so it drops them. An unknown
	/// unit clears the queue instead.
	/// </summary>
	public static bool RecvBattleDieReward(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		int nCharacterId = 0;
		_packet.parse<int>(ref nCharacterId);
		byte byCount = 0;
		_packet.parse<byte>(ref byCount);
		
		byte byRewardType = 0;
		ushort wRewardId = 0;
		int nRewardCount = 0;
		for(byte i = 0; i < byCount; ++i)
		{
			_packet.parse<byte>(ref byRewardType);
			_packet.parse<ushort>(ref wRewardId);
			_packet.parse<int>(ref nRewardCount);

            TypeREWARDTYPE.REWARD_TYPE rewardType = (TypeREWARDTYPE.REWARD_TYPE)byRewardType;
            Instance.AddDropItemKinds(rewardType);//아이템 종류
		}
		
		if(battleUnits.ContainsKey(nCharacterId)) {
			battleUnits[nCharacterId].onItemDrop = true;
            

		} else {
            Instance.ClearDropItemKinds();
		}

		return true;
	}

	/// <summary>
	/// Result 0 means the battle was lost. A continue window opens only when the round limit is not
	/// negative, the stage's continue column is positive and the flag byte is 0. Otherwise the
	/// battle ends as a defeat. Any other result does nothing here.
	/// </summary>
	public static bool RecvBattleEnd(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		byte n8Result = 0;
		_packet.parse<byte>(ref n8Result);
		byte bySuper = 0;
		_packet.parse<byte>(ref bySuper);

		if(n8Result == 0)
		{
			isContinueGame = 0;
			if(limitTurn >= 0)
			{
				int getPropTable = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.CONTINUE_PROB);
				if(getPropTable > 0 && bySuper < 1)
				{
					Instance.ChangeBattleState(BattlePhase.None);
                    Instance.StartCoroutine(BattleUI.Instance.OnShowContinueGameWindow(3.0f));
				}
				else
				{
				    Instance.SetBattleEnd(false);
				}
			}
			else
			{
				Instance.SetBattleEnd(false);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Forces End, then parses the rest in OnBattleResult, which reads the whole packet before its
	/// first yield.
	/// </summary>
	public static bool RecvBattleResult(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		battlePhase = BattlePhase.End;
		Instance.StartCoroutine(Instance.OnBattleResult(_packet));
		
		return true;
	}

	/// <summary>
	/// Reads the reward list, then one bonus entry that is queued (and counted) only when its index
	/// is non-zero, so the dequeue loops below match the queue length. Then come the account
	/// results, exactly four unit experience entries, and the first-clear and friend data.
	/// </summary>
	private IEnumerator OnBattleResult(ClientNetwork.PacketRecv _packet)
	{
		byte n16RGBucket = 0;
		_packet.parse<byte>(ref n16RGBucket);
		byte byRewardCount = 0;
		_packet.parse<byte>(ref byRewardCount);
		Queue<NetworkRewardItemInfo> rewardInfoQueue = new Queue<NetworkRewardItemInfo>();
		byte n8RewardType = 0;
		for (byte i = 0; i < byRewardCount; ++i ) {
			NetworkRewardItemInfo _rewardItem = new NetworkRewardItemInfo();
			_packet.parse<byte>(ref n8RewardType);
			_rewardItem.byRewardType = (TypeREWARDTYPE.REWARD_TYPE)n8RewardType;
			_packet.parse<ushort>(ref _rewardItem.wRewardIndex);
			_packet.parse<uint>(ref _rewardItem.nRewardCount);
			_rewardItem.bTresureBoxBonus = false;
			rewardInfoQueue.Enqueue(_rewardItem);
		}
       
		// enqueue bonus 	
		NetworkRewardItemInfo _bonusItem = new NetworkRewardItemInfo();
		_packet.parse<byte>(ref n8RewardType);
		_bonusItem.byRewardType = (TypeREWARDTYPE.REWARD_TYPE)n8RewardType;
		_packet.parse<ushort>(ref _bonusItem.wRewardIndex);
		_packet.parse<uint>(ref _bonusItem.nRewardCount);
		if(_bonusItem.wRewardIndex > 0)
		{
			byRewardCount++;
			_bonusItem.bTresureBoxBonus = true;
			rewardInfoQueue.Enqueue(_bonusItem);
		}
		
		uint nTotalGold = 0;
		_packet.parse<uint>(ref nTotalGold);
		uint nPlayerRXP = 0;
		_packet.parse<uint>(ref nPlayerRXP);
		ushort wPlayerLevel= 0;
		_packet.parse<ushort>(ref wPlayerLevel);
		uint nPlayerAXP = 0;
		_packet.parse<uint>(ref nPlayerAXP);
		ushort wPlayerUpStat = 0;
		_packet.parse<ushort>(ref wPlayerUpStat);
		ushort wUpInvenStat = 0;
		_packet.parse<ushort>(ref wUpInvenStat);
		uint nAddGold = 0;
		_packet.parse<uint>(ref nAddGold);
		uint nPlayerAddedAXP = 0;
		_packet.parse<uint>(ref nPlayerAddedAXP);

		// 부하 유닛 얻은 경험치
		int n8MinionCount = 4;
		long lUID = 0;
		byte byAddExp = 0;
		uint nCumulativeExp = 0;
		int arrayUnitRewardCount = 0;
		// Every entry is read so the packet stays aligned, but only Adventure and DailyDungeon
		// battles show them. Accepted entries fill consecutive result slots.
		for(int i = 0; i < n8MinionCount; ++i) {
			_packet.parse<long>(ref lUID);
			_packet.parse<byte>(ref byAddExp);
			_packet.parse<uint>(ref nCumulativeExp);
			if(StageManager.BattleType == ClientGameDefine.BattleType.Adventure || StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon)
			{
				if(BattleUI.Instance.battleResultPVE)
				{
					if(BattleUI.Instance.battleResultPVE.infoWindow)
					{
						bool setResult = BattleUI.Instance.battleResultPVE.infoWindow.SetResultHeroesReward(arrayUnitRewardCount, lUID, byAddExp, nCumulativeExp);
						if(setResult)
						{
							BattleUI.Instance.battleResultPVE.infoWindow.SetAddExpValue(arrayUnitRewardCount, nPlayerAddedAXP);
							arrayUnitRewardCount++;
						}
					}
				}
			}
		}

		byte n8RewardAccountCount = 0;
		_packet.parse<byte>(ref n8RewardAccountCount);
		byte n8FirstCount = 0;
		_packet.parse<byte>(ref n8FirstCount);
		long n64FriendLinkID = 0;
		_packet.parse<long>(ref n64FriendLinkID);
		if(FriendManager.Instance != null)
		{
			FriendManager.Instance.ChangeFriendDAccompaniedFlag(n64FriendLinkID);	
		}
       
		AdventurerMissionManager.Instance.OnClearStage((StageManager.StageUniqueID));
		StageManager.Instance.OnClearStage(StageManager.StageUniqueID, StageManager.BattleType, n16RGBucket);

		// Result Stat
       	if(StageManager.BattleType == ClientGameDefine.BattleType.Adventure || StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon)
       	{
			if(BattleUI.Instance.battleResultPVE)
			{
				BattleUI.Instance.battleResultPVE.clearAchiveCount = n16RGBucket;
				if(BattleUI.Instance.battleResultPVE.clearRewardWindow)
				{
					for (int i = 0; i < byRewardCount; ++i ) {
						BattleUI.Instance.battleResultPVE.clearRewardWindow.AddNetworkRewardItem(rewardInfoQueue.Dequeue());
					}
					BattleUI.Instance.battleResultPVE.clearRewardWindow.ShowFirstReward(n8FirstCount);
				}
				if(BattleUI.Instance.battleResultPVE.infoWindow)
				{
					BattleUI.Instance.battleResultPVE.infoWindow.SetResultAccountGold(nTotalGold);
					BattleUI.Instance.battleResultPVE.infoWindow.SetResultGainedBook(Instance.gainedBookCount);
					BattleUI.Instance.battleResultPVE.infoWindow.SetResultGainedBag(Instance.gainedBagCount);
					BattleUI.Instance.battleResultPVE.infoWindow.SetResultGainedTresureBox(Instance.gainedTresureBoxCount);
					bool checkLvUp = BattleUI.Instance.battleResultPVE.infoWindow.SetResultAccountInfo(wPlayerLevel, nPlayerAXP, nPlayerRXP);
					// On an account level-up the level-up window is loaded first, and the level is
					// then set on it.
					if(checkLvUp)
					{
						yield return Instance.StartCoroutine(BattleUI.Instance.LoadAccountUpWindow());
						if(BattleUI.Instance.popupAccountLVUp)
						{
							BattleUI.Instance.popupAccountLVUp.SetLevel(wPlayerLevel);
						}
					}
				}
			}
		}
        else if(StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
       	{
			if(BattleUI.Instance.battleResultBard)
			{
				// Scenario clears always show three achievements.
				BattleUI.Instance.battleResultBard.clearAchiveCount = 3;
				if(BattleUI.Instance.battleResultBard.clearRewardWindow)
				{
					for (int i = 0; i < byRewardCount; ++i ) {
						BattleUI.Instance.battleResultBard.clearRewardWindow.AddNetworkRewardItem(rewardInfoQueue.Dequeue());
					}
				}
			}
		}
		Instance.SetBattleEnd(true);
		yield return null;
    }
	
	/// <summary>
	/// Reads the winner, the finish reason, both teams' HP, the coin count, the first-win flag and
	/// two reward slots; slots with index 0 are dropped. In the battle scene a defeat ends at once,
	/// and a victory ends only when CheckGiveUpState allows it. Outside the scene a victory shows a
	/// notice before going back, and a defeat goes back immediately.
	/// </summary>
	public static bool RecvPvpEnd(ClientNetwork.PacketRecv _packet) {
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}
		
		battlePhase = BattlePhase.End;
		
		byte byWinTeam = 0;
		_packet.parse<byte>(ref byWinTeam);
		byte n8FinishReason = 0;
		_packet.parse<byte>(ref n8FinishReason);
		uint nBlueHp = 0;
		_packet.parse<uint>(ref nBlueHp);
		uint nBlueHpMax = 0;
		_packet.parse<uint>(ref nBlueHpMax);
		uint nRedHp = 0;
		_packet.parse<uint>(ref nRedHp);
		uint nRedHpMax = 0;
		_packet.parse<uint>(ref nRedHpMax);
		byte byArenaCoin = 0;
		_packet.parse<byte>(ref byArenaCoin);
        byte onFirstWin = 0;
        _packet.parse<byte>(ref onFirstWin);
		
		byte byRewardType = 0;
		Queue<NetworkRewardItemInfo> rewardInfoQueue = new Queue<NetworkRewardItemInfo>();
		for(int i = 0; i < 2; ++i) {
			NetworkRewardItemInfo rewardItem = new NetworkRewardItemInfo();
			_packet.parse<byte>(ref byRewardType);
			rewardItem.byRewardType = (TypeREWARDTYPE.REWARD_TYPE)byRewardType;
			_packet.parse<ushort>(ref rewardItem.wRewardIndex);
			_packet.parse<uint>(ref rewardItem.nRewardCount);
            
            rewardItem.bTresureBoxBonus = false;	
            if(rewardItem.wRewardIndex > 0)
            {
                rewardInfoQueue.Enqueue(rewardItem);
            }
		}
		if(ArenaManager.PlayerTeam == (TeamColor)byWinTeam) {
			isVictory = true;
		} else {
			isVictory = false;
		}
		
		if(Main.CurrentScene == SceneType.Battle)
		{
            if(BattleUI.Instance)
            {
			    if(BattleUI.Instance.battleResultPVP)
			    {
                    if(onFirstWin > 0)
                    {
				        BattleUI.Instance.battleResultPVP.onFirstTierReward = true;
				    }
				    else
				    {
				        BattleUI.Instance.battleResultPVP.onFirstTierReward = false;
				    }

				    if(ArenaManager.PlayerTeam == TeamColor.Blue)
				    {
                        BattleUI.Instance.battleResultPVP.SetScore(nBlueHp, nBlueHpMax);	
                        BattleUI.Instance.battleResultPVP.SetArenaCoin(byArenaCoin);
				    }
				    else if(ArenaManager.PlayerTeam == TeamColor.Red)
				    {
                        BattleUI.Instance.battleResultPVP.SetScore(nRedHp, nRedHpMax);
                        BattleUI.Instance.battleResultPVP.SetArenaCoin(byArenaCoin);
				    }
			    }	

      		    if(isVictory)
      		    {
                    if(Instance.CheckGiveUpState((EN_SERVER_COMMON.__PVP_RESULT__)n8FinishReason))
                    {
    				    Instance.SetBattleEnd(isVictory);
    			    }
      		    }
      		    else
      		    {
      		        Instance.SetBattleEnd(isVictory);
      		    }
	        }
		}
		else
		{
			if(isVictory)
			{
				Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_OtherPlayerOut"), OnClickOtherPlayerOutDialogConfirm);
			}
			else
			{
				OnClickOtherPlayerOutDialogConfirm();
			}
		}

		return true;
	}

	/// <summary>
	/// Give-up, loading timeout and turn timeout set waitGiveUpState and return false. Every other
	/// reason returns true, and a NONE reason is also reported.
	/// </summary>
	public bool CheckGiveUpState(EN_SERVER_COMMON.__PVP_RESULT__ _pvpResult)
	{
		waitGiveUpState = false;
		if(_pvpResult == EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_NONE)
		{
            Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : {1}", "RecvPvpEnd Error", "_pvpResult : EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_NONE")));
		}
		else if(_pvpResult == EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_HP_CAL)
		{

		}
		else if(_pvpResult == EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_GIVE_UP)
		{
			waitGiveUpState = true;
		}
		else if(_pvpResult == EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_CLEAR)
		{

		}
		else if(_pvpResult == EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_LOADING_TIME_OVER)
		{
			waitGiveUpState = true;
		}
		else if(_pvpResult == EN_SERVER_COMMON.__PVP_RESULT__.PVP_RESULT_TURN_TIME_OVER)
		{
			waitGiveUpState = true;
		}

		if(waitGiveUpState)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Goes back through the back button when one exists.
	/// </summary>
	private static void OnClickOtherPlayerOutDialogConfirm()
	{
		if(GoBackButton.Instance != null)
		{
			GoBackButton.Instance.DoClickNoDelay();
		}
	}
	
	/// <summary>
	/// Sends 1 to continue or 0 to decline, followed by the current stage id.
	/// </summary>
	public static void SendBattleContinue(bool isContinue) {
		if(networkMode == false)
		{
			return;
		}

		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(111);
		byte n8Type = (isContinue ? (byte)1 : (byte)0);
		packetSend.Add<byte>(ref n8Type);
		ushort wStageId = (ushort)StageManager.StageUniqueID;
		packetSend.Add<ushort>(ref wStageId);
		Net.Instance.SendPacket(packetSend);

		Main.Instance.ShowWait();
	}

	/// <summary>
	/// The body has two codes: the packet result, then the continue outcome. Only an OK outcome
	/// sets isContinueGame. Any other outcome ends the battle as a defeat and turns off network
	/// mode.
	/// </summary>
	public static bool RecvBattleContinue(ClientNetwork.PacketRecv _packet) {
		Main.Instance.HideWait();
		
		if (_packet == null) {
			return false;
		}
		
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}

		isContinueGame = 0;
		ushort wErrorCode = 0;
		_packet.parse<ushort>(ref wErrorCode);
		EN_MESSAGE_FLAG.FLAG MsgResult = (EN_MESSAGE_FLAG.FLAG)wErrorCode;
		switch (MsgResult) {
		case EN_MESSAGE_FLAG.FLAG.MSG_OK:
			isContinueGame = 1;
			break;
		case EN_MESSAGE_FLAG.FLAG.MSG_NOT_PUSH_CONTINUE_BUTTON:
			break;
		case EN_MESSAGE_FLAG.FLAG.MSG_IMPSSIBLE_CONTINUE:
			Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get("msg_cannotcontinue_stage"), null, null, null, null);
			break;
			
        case EN_MESSAGE_FLAG.FLAG.MSG_GARNET_SHORTAGE:
        case EN_MESSAGE_FLAG.FLAG.MSG_FREE_GARNET_SHORTAGE:
            Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Warning"), Localization.Get("msg_NotEnough_Garnet"), null, null, null, null);
		    break;
		}
		
		if(isContinueGame == 0)
		{
			Instance.SetBattleEnd(false);
			networkMode = false;
		}
		
		return true;
	}

	public static void SendRegame() {
		if(networkMode == false)
		{
			return;
		}

		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(221);
		Net.Instance.SendPacket(packetSend);
		Main.Instance.ShowWait();

	}

	/// <summary>
	/// Clears the send flag and the load total, so the unit-info packets that follow are counted
	/// from zero.
	/// </summary>
	public static bool RecvRegame(ClientNetwork.PacketRecv _packet) {
		Main.Instance.HideWait();
		
		if (_packet == null) {
			return false;
		}
		ushort wResult = 0;
		_packet.parse<ushort>(ref wResult);
		if (wResult != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK) {
			ProcessNetworkErrorMsg(wResult);
			return false;
		}

		checkSendPacket = false;
		totalLoadUnitCount = 0;
		return true;
	}
	#endregion


	#region controller

	/// <summary>
	/// Touch handlers are subscribed on enable and removed on disable and destroy; removing a
	/// handler that is not subscribed has no effect.
	/// </summary>
	void OnEnable() {
		
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchDown += On_TouchDown;
		EasyTouch.On_TouchUp += On_TouchUp;
		
		EasyTouch.On_TouchStart2Fingers += On_TouchStart2Fingers;
		EasyTouch.On_PinchIn += On_PinchIn;
		EasyTouch.On_PinchOut += On_PinchOut;
		EasyTouch.On_PinchEnd += On_PinchEnd;
		EasyTouch.On_Cancel2Fingers += On_Cancel2Fingers;
		
		EasyTouch.On_DragStart += On_SwipeStart;
		EasyTouch.On_Drag += On_Swipe;
		EasyTouch.On_DragEnd += On_SwipeEnd;
	}
	
	void OnDisable() {
		UnsubscribeEvent();
	}
	
	void OnDestroy() {
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent() {
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchDown -= On_TouchDown;
		EasyTouch.On_TouchUp -= On_TouchUp;
		
		EasyTouch.On_TouchStart2Fingers -= On_TouchStart2Fingers;
		EasyTouch.On_PinchIn -= On_PinchIn;
		EasyTouch.On_PinchOut -= On_PinchOut;
		EasyTouch.On_PinchEnd -= On_PinchEnd;
		EasyTouch.On_Cancel2Fingers -= On_Cancel2Fingers;
		
		EasyTouch.On_DragStart -= On_SwipeStart;
		EasyTouch.On_Drag -= On_Swipe;
		EasyTouch.On_DragEnd -= On_SwipeEnd;
	}
	
	/// <summary>
	/// True while a single-finger drag moves the camera. The first touch-down of a drag calls
	/// ReadyTouchMoving, and touch-up or PlayFocus resets the flag.
	/// </summary>
	public static bool movingCamera = false;
	public static bool rotateCamera = false;
	public static float rotateInputVal = 0;

	private Vector2 movingStartPos = Vector2.zero;

	/// <summary>
	/// Remembers where the touch began, so On_TouchDown can measure the drag distance.
	/// </summary>
	void On_TouchStart(Gesture gesture) {		
		if(CameraControler.Event != CameraControler.EventType.Normal) {
			return;
		}

		movingStartPos = gesture.startPosition;
	}
	
	/// <summary>
	/// Ignored during camera events and while the active unit is attacking. With one finger it
	/// previews the unit model on a touched tile when input is allowed, and drops the preview once
	/// the drag passes 500 squared pixels (about 22 px). It then moves the camera.
	/// </summary>
	void On_TouchDown(Gesture gesture) {
		if(CameraControler.Event != CameraControler.EventType.Normal) {
			return;
		}
		if(currentActiveUnit)
		{
			if(currentActiveUnit.IsAttack())
			{
				return;
			}
		}

		if(gesture.touchCount == 1 && rotateCamera == false) {
			if(BattleUI.Instance) {
				if(BattleUI.Instance.IsTouchUI()) {
					return;
				}
			}
			if(gesture.pickObject) {
				if(autoMode == false) {
					if(CanUnitInput()) {
						if(gesture.pickObject.layer == LayerMask.NameToLayer("Land_Touch")) {
							MapNavTile pickTile = gesture.pickObject.GetComponent<MapNavTile>();
							if(pickTile) {
								if(pickTile.tileOnUnit) {
									if(pickTile.tileOnUnit.model) {
										BattleUI.Instance.TouchUnitModel(pickTile.tileOnUnit.model);
									}
									float dist = (gesture.position - movingStartPos).sqrMagnitude;
									if(dist > 500) {
										BattleUI.Instance.TouchReleaseUnitModel();
									}
								}
							}
						}
					}
				}
			}

			if(BattleController.movingCamera == false) {
				cameraController.ReadyTouchMoving(gesture);
			}
			
			BattleController.movingCamera = true;
			CameraMoving(gesture);
		}
	}
	
	/// <summary>
	/// A single-finger tap shorter than 0.2 seconds in the battle UI state counts as a battle
	/// touch. Releasing the finger always ends the camera drag.
	/// </summary>
	void On_TouchUp(Gesture gesture) {
		if(BattleUI.Instance) {
			if(BattleUI.state != BattleUIState.Battle) {
				BattleUI.Instance.OnUnitInformation();
			}

			BattleUI.Instance.TouchReleaseUnitModel();
			BattleUI.Instance.ignoreActionInput = false;

		}
		if(rotateCamera) {
			return;
		}
		
		if(gesture.touchCount == 1) {
			if(BattleUI.state == BattleUIState.Battle) {
				if(gesture.actionTime < 0.2f) {
					BattleTouchEvent(gesture.pickObject, true);
				}
			}
		}

		BattleController.movingCamera = false;
		movingStartPos = Vector2.zero;
	}
	
	/// <summary>
	/// Two fingers only pinch; twist is switched off.
	/// </summary>
	void On_TouchStart2Fingers(Gesture gesture) {
		EasyTouch.SetEnableTwist(false);
		EasyTouch.SetEnablePinch(true);
	}
	
	/// <summary>
	/// Pinches of 10 or less are ignored. Larger ones zoom by deltaPinch scaled by frame time,
	/// negative for pinch-in.
	/// </summary>
	void On_PinchIn(Gesture gesture) {
		if(CameraControler.Event != CameraControler.EventType.Normal) {
			return;
		}

		if(gesture.touchCount > 1 && gesture.deltaPinch > 10.0f) {
			float val = Time.deltaTime * gesture.deltaPinch;
			CameraZooming(-val);
		}
	}
	
	void On_PinchOut(Gesture gesture) {
		if(CameraControler.Event != CameraControler.EventType.Normal) {
			return;
		}

		if(gesture.touchCount > 1 && gesture.deltaPinch > 10.0f) {
			float val = Time.deltaTime * gesture.deltaPinch;
			CameraZooming(val);
		}
	}
	
	void On_PinchEnd(Gesture gesture) {
	}
	
	void On_Cancel2Fingers(Gesture gesture) {
	}
	
	void On_SwipeStart(Gesture gesture) {
	}
	
	void On_Swipe(Gesture gesture) {
	}
	
	void On_SwipeEnd(Gesture gesture) {
	}
	
	/// <summary>
	/// Tapping a living enemy selects it as the auto target, and tapping the same one again clears
	/// the selection.
	/// </summary>
	public void OnAutoTargeting(GameObject hitObject) {
		if(hitObject == null) {
			return;
		}
		if(hitObject.layer == LayerMask.NameToLayer("Enemy")) {
			GameModel getGameModel = hitObject.GetComponent<GameModel>();
			if(getGameModel && getGameModel.OwnerUnit) {
				if(getGameModel.OwnerUnit.State == UnitBase.UnitState.Dead) {
					return;
				}
				if(getGameModel.OwnerUnit == autoTargetUnit) {
					autoTargetUnit = null;
				} else {
					autoTargetUnit = getGameModel.OwnerUnit;
				}
			}
		}
	}

	public static UnitBase autoTargetUnit = null;

	/// <summary>
	/// A boss covers several tiles, so the one with the shortest non-empty core path from the
	/// active unit is chosen. Example: path lengths [0, 4, 2] pick index 2. When every path is
	/// empty, index 0 is returned. Any other unit gives its own tile.
	/// </summary>
	public MapNavTile GetDestTile(UnitBase _attackTarget) {
		if(_attackTarget) {
			if(_attackTarget.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS) {
				int selectTileIdx = 0;
				int minSize = 100;

				List<int> getPathA = new List<int>();
				BossController bossController = (BossController)_attackTarget;
				for(int i = 0; i < bossController.CurrentTiles.Length; i++) {
                    if(bossController.CurrentTiles[i] == null) {
                        continue;
                    }

					getPathA.Clear();
        			DllBattleCore.Core.GetMovePathA(currentActiveUnit.battleId, bossController.CurrentTiles[i].idx, ref getPathA);
		            if(minSize > getPathA.Count && getPathA.Count != 0) {
		                selectTileIdx = i;
		                minSize = getPathA.Count;
		            }						
				}
				
				return bossController.CurrentTiles[selectTileIdx];
			} else {
				return _attackTarget.currentTile;
			}
		}
		
		return null;
	}
    
    /// <summary>
    /// First tap of a command. On a movable tile with a unit on it, the skill's ally or enemy rule
    /// is checked (hidden enemies are rejected). An already chosen target, or a POINT skill, is
    /// confirmed without moving. Otherwise the unit moves next to the target, or onto the tapped
    /// tile if that fails. Online the move is sent; offline it is played locally.
    /// </summary>
    public void BattleTouchStep1(MapNavTile _skillTargetTile) {

        if(currentActiveUnit.Attack && currentActiveUnit.Attack.CurrentSkill == null)
        {
            Debug.LogError(string.Format("{0} : unit = {1}, uniqueID = {2}", "Juno Error Skill is null!!!", currentActiveUnit.name, currentActiveUnit.uniqueId));
            return;
        }
        
        skillTargetTile = _skillTargetTile;
        if(currentActiveUnit.CheckCanMoveTile(skillTargetTile))
        {
            bool bSuccess = false;
			if(skillTargetTile.tileOnUnit) {
				UnitBase targetUnit = skillTargetTile.tileOnUnit;
                if(currentActiveUnit.Attack.CurrentSkill.skillPickType != TypeSKILLPICKTYPE.SKILL_PICK_TYPE.POINT)
                {
				    if(currentActiveUnit.Attack.CurrentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALLY)
                    {
				        if(currentActiveUnit.ObjectType != targetUnit.ObjectType)
				        {
						    return;
					    }
				    }
				    else if(currentActiveUnit.Attack.CurrentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY)
                    {
				        if(currentActiveUnit.ObjectType == targetUnit.ObjectType)
				        {
				            return;
				        }
				        else if(Core.IsHide(targetUnit.battleId))
                        {
                            return;
                        }
				    }
				}				    
                
                if(skillTargetLists.Contains(targetUnit) || currentActiveUnit.Attack.CurrentSkill.skillPickType == TypeSKILLPICKTYPE.SKILL_PICK_TYPE.POINT)
                {
                    BattleUI.ShowTargetUnitWindow(true, currentActiveUnit, targetUnit);
    				// unitOriginTile null marks a confirmation without a move, so a cancel only
    				// restores the rotation.
    				unitMovePrevRot = currentActiveUnit.Trans.rotation;
    				unitOriginTile = null;
                    currentActiveUnit.actionQueue.Enqueue(UnitBase.UnitState.Idle);
                    currentActiveUnit.CheckEndAction(0f);
                    attackMarker.HideMarkEveryTarget();
                    return;
                }

				bSuccess = currentActiveUnit.SetDestMoveTileToTarget(targetUnit.battleId);
			}

            if(!bSuccess)
            {
                if(currentActiveUnit.Movement)
                {
                    currentActiveUnit.Movement.moveDestTile = skillTargetTile;
                }
            }

			unitMovePrevRot = currentActiveUnit.Trans.rotation;
			unitOriginTile = currentActiveUnit.currentTile;
            
			if(networkMode) { //OnLine
				SendBattleMove();
			} else { // OffLine
				List<int> getPathA = new List<int>();
				DllBattleCore.Core.GetMovePathA(currentActiveUnit.battleId, currentActiveUnit.Movement.moveDestTile.idx, ref getPathA);
				currentActiveUnit.Movement.SetFollowPath(getPathA);

				currentActiveUnit.MoveBehavior();
				attackMarker.HideMarkEveryTarget();
				skillTargetTile.EnableTile(currentActiveUnit, TileColorType.DestMarker);
			}

		} else if(currentActiveUnit.CheckCanAddAttackTile(skillTargetTile)) {
			if(skillTargetTile.tileOnUnit) {
				UnitBase targetUnit = skillTargetTile.tileOnUnit;
			    if(currentActiveUnit.Attack.CurrentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALLY)
                {
			        if(currentActiveUnit.ObjectType != targetUnit.ObjectType)
			        {
					    return;
				    }
			    }
			    else if(currentActiveUnit.Attack.CurrentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY)
                {
			        if(currentActiveUnit.ObjectType == targetUnit.ObjectType)
			        {
			            return;
			        }
			        else if(Core.IsHide(targetUnit.battleId))
                    {
                        return;
                    }
			    }
                BattleUI.ShowTargetUnitWindow(true, currentActiveUnit, targetUnit);

                if(skillTargetLists.Contains(targetUnit))
                {
                    unitMovePrevRot = currentActiveUnit.Trans.rotation;
    				unitOriginTile = null;
                    currentActiveUnit.actionQueue.Enqueue(UnitBase.UnitState.Idle);
                    currentActiveUnit.CheckEndAction(0f);
                    attackMarker.HideMarkEveryTarget();
                    return;                    
                }

				unitMovePrevRot = currentActiveUnit.Trans.rotation;
				unitOriginTile = currentActiveUnit.currentTile;
				
				if(networkMode) {
					currentActiveUnit.SetDestMoveTileToTarget(targetUnit.battleId);

					SendBattleMove();
				} else {
					skillTargetTile = GetDestTile(targetUnit);
					currentActiveUnit.SelectBehavior(1);
                    attackMarker.AllDisable();
                    skillTargetTile.EnableTile(currentActiveUnit, TileColorType.DestMarker);
				}
			}

		} else {
			if(skillTargetTile.tileOnUnit) {
				UnitBase targetUnit = skillTargetTile.tileOnUnit;
			    if(currentActiveUnit.Attack.CurrentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALLY)
                {
			        if(currentActiveUnit.ObjectType != targetUnit.ObjectType)
			        {
					    return;
				    }
			    }
			    else if(currentActiveUnit.Attack.CurrentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY)
                {
			        if(currentActiveUnit.ObjectType == targetUnit.ObjectType)
			        {
			            return;
			        }
			        else if(Core.IsHide(targetUnit.battleId))
                    {
                        return;
                    }
			    }
                BattleUI.ShowTargetUnitWindow(true, currentActiveUnit, targetUnit);
                
				unitMovePrevRot = currentActiveUnit.Trans.rotation;
				unitOriginTile = currentActiveUnit.currentTile;

				if(networkMode) {
					currentActiveUnit.SetDestMoveTileToTarget(targetUnit.battleId);

					SendBattleMove();
				} else {
					skillTargetTile = GetDestTile(targetUnit);
					currentActiveUnit.SelectBehavior(1);
                    attackMarker.AllDisable();
                    skillTargetTile.EnableTile(currentActiveUnit, TileColorType.DestMarker);
				}
			}
		}
    }
    
    /// <summary>
    /// Second tap. Tapping skillTargetTile again fires the skill when the unit is a listed target,
    /// or with a POINT skill on the caster or a listed target. Tapping another tile in range
    /// re-targets: markers and range are cleared and the core picks targets again. POINT skills may
    /// also fire on an empty tile.
    /// </summary>
    public void BattleTouchStep2(MapNavTile _skillTargetTile) {
        if(currentActiveUnit == null)
        {
            return;
        }
        if(_skillTargetTile == null)
        {
            return;
        }
        
        bool SendAction = false;
        if(currentActiveUnit.CheckCanUseSkillRangeTile(_skillTargetTile)) 
        {

            if(_skillTargetTile.tileOnUnit) {
                UnitBase targetUnit = _skillTargetTile.tileOnUnit;
				if(_skillTargetTile == skillTargetTile) {
                    TypeSKILLPICKTYPE.SKILL_PICK_TYPE pickType = TypeSKILLPICKTYPE.SKILL_PICK_TYPE.NONE;
					if(currentActiveUnit.Attack && currentActiveUnit.Attack.CurrentSkill)
					{
						pickType = currentActiveUnit.Attack.CurrentSkill.skillPickType;
					}
                    if(pickType == TypeSKILLPICKTYPE.SKILL_PICK_TYPE.POINT)
                    {
                        if( targetUnit == currentActiveUnit )
                        {
                            SendAction = true;
                        }
                        else if(skillTargetLists.Contains(targetUnit))
                        {
                            BattleUI.ShowTargetUnitWindow(true, currentActiveUnit, targetUnit);
                            SendAction = true;
                        }
                    }
                    else if(skillTargetLists.Contains(targetUnit))
                    {
                        BattleUI.ShowTargetUnitWindow(true, currentActiveUnit, targetUnit);
                        SendAction = true;
                    }
                    
				    if(SendAction) {

					    if(networkMode) {
					        SendBattle_Action(false, skillTargetTile);
					    } else {
						    currentActiveUnit.SelectBehavior(0);
                            attackMarker.AllDisable();
              			    skillTargetTile.EnableTile(currentActiveUnit, TileColorType.DestMarker);
					    }
				    }
				} else {
                    if(attackMarker)
                    {
                        attackMarker.AllDisable();
                    }

                    if(currentActiveUnit.Attack)
                    {
				        currentActiveUnit.Attack.ClearAttackRangeTiles();
				    }

                    ClearSkillTargetLists();            
					skillTargetTile = _skillTargetTile;
                    
                    if(currentActiveUnit.Attack)
                    {				    
				        currentActiveUnit.Attack.DllCheckTarget();
                    }
				}
            } else {
                // 포인트타입의 공격은 타겟이 없어도 스킬 사용 가능
                if(currentActiveUnit.Attack.CurrentSkill.skillPickType == TypeSKILLPICKTYPE.SKILL_PICK_TYPE.POINT)
                {
				    if(_skillTargetTile == skillTargetTile) {

					    if(networkMode) {
					        SendBattle_Action(false, skillTargetTile);
					    } else {
						    currentActiveUnit.SelectBehavior(0);
                            if(attackMarker)
                            {
                              attackMarker.AllDisable();
                          	}
              			    skillTargetTile.EnableTile(currentActiveUnit, TileColorType.DestMarker);
					    }
				    } else {
                        if(attackMarker)
                        {
                            attackMarker.AllDisable();
                        }

                        if(currentActiveUnit.Attack)
                        {
				            currentActiveUnit.Attack.ClearAttackRangeTiles();
				        }
                    
	                    ClearSkillTargetLists();            

					    skillTargetTile = _skillTargetTile;
				        currentActiveUnit.Attack.DllCheckTarget();
				    }
                }
			}
		}
    }
    
    /// <summary>
    /// Online, a cancel after NEXTTURN asks the server. Otherwise the unit is reset locally to the
    /// saved rotation and tile.
    /// </summary>
    public void CancelTouchAction() {
        BattleUI.ShowTargetUnitWindow(false, null);
        BattleUI.Instance.attackButtons.cancelActionButton.gameObject.SetActive(false);

		if(networkMode) {

			if(playerActionType == _CM_QRY_BATTLE_ACTION_FLAG.FLAG.NEXTTURN)
			{
				SendBattleMoveCancel();
			}
			else
			{
				playerActionType = _CM_QRY_BATTLE_ACTION_FLAG.FLAG.MOVE_CANCEL;
				currentActiveUnit.ResetPosition(unitMovePrevRot, unitOriginTile);
				marker.RaycastMarker();
			}

		} else {
			currentActiveUnit.ResetPosition(unitMovePrevRot, unitOriginTile);
			marker.RaycastMarker();
		}
		
    }
    
    /// <summary>
    /// Online, the turn ends with an empty action; offline it runs the unit's end-turn coroutine
    /// directly.
    /// </summary>
    public void TouchEndTurn() {
        BattleUI.ShowTargetUnitWindow(false, null);
		if(networkMode) {
			if(BattleUI.Instance) {
				BattleUI.Instance.attackButtons.HideAttackButtons();
			}
			SendBattle_Action(true);
		} else { // OFF-Line
			StartCoroutine(currentActiveUnit.EndTurn(false));
		}
    }

	/// <summary>
	/// Input needs a running turn of the player's own idle unit and no request waiting for its
	/// reply.
	/// </summary>
	public bool CanUnitInput() {
		if(battleTurnState != BattleTurnState.TurnOn
			|| currentActiveUnit == null
			|| currentActiveUnit.myUnit == false
			|| currentActiveUnit.IsAction
			|| checkSendPacket) {			
			return false;
		}
		return true;
	}

	/// <summary>
	/// UI touches and auto mode take precedence over unit input.
	/// </summary>
	private bool IsCanBattleTouch(GameObject hitObject) {
		if(BattleUI.Instance) {
			if(BattleUI.Instance.IsTouchUI()) {
				return false;
			}
		}

		if(autoMode) {
			return false;
		}
		
		return CanUnitInput();
	}

	/// <summary>
	/// Skips the input checks, so a unit must already be active when it is called.
	/// </summary>
	public void TutorialCustomNetworkTouch(GameObject hitObject)
	{
		BattleTouchEvent(hitObject, false);
	}

	/// <summary>
	/// A null hit cancels a command that is in progress. A land tile goes to step 1 or step 2
	/// depending on the unit's command step.
	/// </summary>
	private void BattleTouchEvent (GameObject _hitObject, bool _iscanBattleCouch = true) {
		if(_iscanBattleCouch && IsCanBattleTouch(_hitObject) == false) {
			return;
		}
		
		if(_hitObject == null) {
			if(currentActiveUnit.commandStep > 0) {
				CancelTouchAction();
			}
			return;
		}
		
		if(_hitObject.layer == LayerMask.NameToLayer("Land_Touch")) {
			// This local hides the static skillTargetTile. The step methods read and write the
			// field, not this local.
			MapNavTile skillTargetTile = _hitObject.GetComponent<MapNavTile>();
			if(skillTargetTile) {
				if(currentActiveUnit.commandStep > 0) { // command = 1(level), 2(target)
					BattleTouchStep2(skillTargetTile);
				} else { //command == start
					BattleTouchStep1(skillTargetTile);
				}
			}
		}
	}
	
	/// <summary>
	/// Saved before a move so that a cancel can restore the unit. A null origin means no move was
	/// made.
	/// </summary>
	public Quaternion unitMovePrevRot {
		get; set;
	}
	public MapNavTile unitOriginTile {
		get; set;
	}
	
	/// <summary>
	/// Camera dragging works only in the Battle phase, outside cinematics and while not paused.
	/// </summary>
	private void CameraMoving(Gesture _gesture) {
		if(battlePhase != BattlePhase.Battle) {
			return;
		}

		if(StageManager.Mode == SceneMode.Cinematic) {
			return;
		}
		if(pause) {
			return;
		}

		cameraController.Moving(_gesture);
	}
	
	/// <summary>
	/// Rotation additionally needs an active unit.
	/// </summary>
	public void CameraRotation(bool direction = false) {
		if(battlePhase != BattlePhase.Battle || currentActiveUnit == null) {
			return;
		}

		if(StageManager.Mode == SceneMode.Cinematic) {
			return;
		}
		if(pause) {
			return;
		}

		cameraController.Rotate(direction);
	}
	
	/// <summary>
	/// Zoom is also blocked during skill camera work, focus and camera animations.
	/// </summary>
	private void CameraZooming(float zoom) {
		if(battlePhase != BattlePhase.Battle ) {
			return;
		}

		if(StageManager.Mode == SceneMode.Cinematic) {
			return;
		}
		if(pause) {
			return;
		}

		if(CameraControler.Event == CameraControler.EventType.SkillCameraWork || CameraControler.Event == CameraControler.EventType.Focus || CameraControler.Event == CameraControler.EventType.CameraAnimation) {
			return;
		}
		
		cameraController.Zoom (zoom);
	}
	#endregion
	
}
