/*
 * Sets up and runs a local test battle from hero and enemy entries set in the inspector. It does
 * not use server data, and it drives turns through DllBattleCore. Start waits for the asset
 * bundles, then BattleInitialize and LoadBattleData; SpawnUnits then loads heroes and monsters one
 * at a time through DoLoadScenarioBattle. That call hands each prefab to GetPrefabObject, which
 * appends the unit to its team list, so the load coroutines and the icon callbacks then read the
 * last list entry. createCount is shared across those callbacks to match each created unit to its
 * test entry. During battle, UpdateBattle waits for TurnWait and calls SelectUnitByActionGauge,
 * and the two static methods copy the core's turn table and action results onto the units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static ClientTableDataBaseDefine;

public class TestBattleController : BattleController
{
    /// <summary>
    /// Counts units created by GetPrefabObject; values below testPlayerUnit.Length index player
    /// entries, later values index testEnemyUnit. With one entry each, the first unit reads
    /// testPlayerUnit[0] and the second reads testEnemyUnit[0].
    /// </summary>
    int createCount = 0;

    /// <summary>
    /// Used only when the scene has no "MapNav" object; its last four characters are cut off to
    /// build the spawn-point bundle path.
    /// </summary>
    public string testNodeName = "Node_S_001_A_001";
    /// <summary>
    /// Entries with HeroID above 0 go into the tutorial deck; StarRank and Level are read back in
    /// GetPrefabObject in creation order.
    /// </summary>
    public BattleSimulatorCharacter[] testPlayerUnit = new BattleSimulatorCharacter[1];
    /// <summary>
    /// Every entry becomes an enemy spawn slot whose index matches its array position; StarRank and
    /// Level are read in GetPrefabObject.
    /// </summary>
    public BattleSimulatorCharacter[] testEnemyUnit = new BattleSimulatorCharacter[1];

    /// <summary>
    /// Stays false until the first SelectUnitByActionGauge call, so the core's EndTurn is skipped
    /// when no turn has been played yet.
    /// </summary>
    private bool _firstTestTurn = false;

    /// <summary>
    /// In SkillTest mode nothing starts here; otherwise asset bundles are initialized, the battle
    /// is built, and only then does the state change to StartEvent.
    /// </summary>
    IEnumerator Start()
    {
        if (StageManager.Mode != SceneMode.SkillTest)
        {
            yield return StartCoroutine(AssetBundleManager.Instance.Initialize(AssetBundleManagerStarted));
            yield return StartCoroutine(BattleInitialize());
            ChangeBattleState(BattlePhase.StartEvent);
        }
    }

    /// <summary>
    /// Initialization callback. It starts the table database download only when it is neither
    /// loaded nor loading, so a second callback cannot start a second download. It returns true
    /// without waiting for the download to finish.
    /// </summary>
    private bool AssetBundleManagerStarted(UnityEngine.Object obj, string abName)
    {
        TDB tdb = TDB.Instance;
        if (!tdb.IsLoaded() && !tdb.IsLoading())
        {
            StartCoroutine(tdb.DownloadTDB(TDBFunc));
        }
        return(true);

    }

    /// <summary>
    /// Download callback; the result is ignored.
    /// </summary>
    protected void TDBFunc(bool result)
    {
    }

    /// <summary>
    /// Forces auto battle off, offline mode and the Test battle type before anything loads, then
    /// builds the UI, units and attack markers in that order.
    /// </summary>
    public override IEnumerator BattleInitialize()
    {
        PlayerPrefs.SetInt("AutoBattle", 0 );
        networkMode = false;
        StageManager.SetBattleType( ClientGameDefine.BattleType.Test );  

        // The battle UI is created only when no instance exists yet.
        if (BattleUI.Instance == null)
        {
            yield return StartCoroutine(CreateBattleUI());           
        }
      
        BattleUI.ShowUI(true);        
        yield return StartCoroutine(LoadBattleData());
        // Marker FX counts come from the team lists, which are only filled once LoadBattleData has
        // spawned the units.
        yield return StartCoroutine(attackMarker.CreateAttackMarkerFX(playerTeamUnits.Count, enemyTeamUnits.Count));
        pause = false;        
        isRecvTurnTablePacket = true;
        // Runs the battle at battleSpeed; BattleEnd sets the time scale back to 1.
        Time.timeScale = battleSpeed;      
        SoundManager.Instance.PlayBGM("BGM_Common_Battle", true);

        StageManager.Mode = SceneMode.BattleInGame;
        mainActorEffect = Camera.main.GetComponent<MainActorEffect>();
    }

    /// <summary>
    /// In SkillTest mode it takes the scene's MapNav and hides every tile marker. Otherwise it
    /// first registers the test units into the tutorial deck and enemy spawn list, then finds
    /// MapNav or loads it from a bundle.
    /// </summary>
    public override IEnumerator GetMapNav()
    {
        if (StageManager.Mode == SceneMode.SkillTest)
        {
            GameObject mapNaviGameObject = GameObject.Find("MapNav");
            if (mapNaviGameObject == null)
            {
                Debug.LogError("Can't Find MapNav!!!");                             
            }
            else
            {
                mapNav = mapNaviGameObject.GetComponent<CustomMapNavSquare>();
                if (mapNav == null)
                {
                    Debug.LogError("Can't Find MapNav!!!");
                }
                else 
                {
                    // All tile markers are switched off, so no tile shows a marker when the skill
                    // test starts.
                    for (int i = 0; i < mapNav.tiles.Length; ++i)
                    {
                        mapNav.tiles[i].marker.gameObject.SetActive(false);
                    }
                    mapNav = mapNaviGameObject.GetComponent<CustomMapNavSquare>();                
                }
            
            }
        }
        else
        {
            Main mainObj = Main.Instance;
            mainObj.Init();

            // LoadHeroPrefabCoroutine later reads units from this same tutorial deck.
            UnitDeckManager.CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_TUTORIAL;
            for ( int i = 0; i < testPlayerUnit.Length; i++ )
            {
                // Entries with HeroID 0 or below are left out of the deck.
                if ( testPlayerUnit[i].HeroID > 0 )
                {                   
                    UnitDeckManager.AddUnit( testPlayerUnit[i].HeroID, EN_SERVER_COMMON.__DECK__.DECK_TUTORIAL );
                    ServerStat packet = new ServerStat();
                    packet.skillIndex[0] = testPlayerUnit[i].SkillIndex1;
                    packet.skillIndex[1] = testPlayerUnit[i].SkillIndex2;
                    packet.skillIndex[2] = testPlayerUnit[i].SkillIndex3;
                    packet.skillIndex[3] = testPlayerUnit[i].SkillIndex4;                        
                }                
            }
            // Each enemy slot gets a spawn entry; a HeroID of 0 or below falls back to id 1, so no
            // slot is left empty.
            for ( int i = 0; i < testEnemyUnit.Length; i++ )
            {
                if ( testEnemyUnit[i].HeroID > 0 )
                {
                    UnitDeckManager.AddSpawnEnemyInfo( testEnemyUnit[i].HeroID, 1, i, 0 );                    
                }
                else
                {
                    UnitDeckManager.AddSpawnEnemyInfo( 1, 1, i, 0 );                    
                }
            }                                    
           
            GameObject mapNaviGameObject = GameObject.Find("MapNav");
            if (mapNaviGameObject == null)
            {
                // With an empty node name there is nothing to load, so it logs and stops, leaving
                // mapNav unset; LoadBattleData then spawns nothing.
                if (testNodeName.Length == 0)
                {
                    Debug.LogError("Invalid Scene ID - " + StageManager.SceneID);
                    yield break;
                }
                // With the default "Node_S_001_A_001" (16 characters), Remove(12, 4) drops "_001",
                // giving "spawnpoint/Node_S_001_A.abd", which is lowercased below while the asset
                // name keeps its case.
                string spawnPointBundlePath = "spawnpoint/" + testNodeName.Remove(testNodeName.Length - 4, 4) + ".abd";
                yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(spawnPointBundlePath.ToLower(), testNodeName, GetMapNavSpawnPoint, SafeInstantiater.InstantiateType.None , true, ABLoadingType.None));
            }
            else
            {
                mapNav = mapNaviGameObject.GetComponent<CustomMapNavSquare>();
            }
        }
    }

    /// <summary>
    /// Grabs the camera controller and initializes shaders. It spawns units only if GetMapNav
    /// produced a mapNav; otherwise it returns before the camera is initialized.
    /// </summary>
    protected override IEnumerator LoadBattleData()
    {
        if (Camera.main != null)
        {
            cameraController = Camera.main.GetComponent<CameraControler>();
        }
        
        ShaderManager.Initialize();

        if (mapNav == null)
            yield break;

        cameraController.InitCameraController(Vector3.zero);
        yield return StartCoroutine(SpawnUnits());
    }

    /// <summary>
    /// Pairs player deck node i with tutorial deck entry i. It stops when the deck runs out and
    /// skips zero IDs and IDs missing from the hero table. With three deck nodes and two units, i
    /// runs 0 and 1 and then breaks.
    /// </summary>
    IEnumerator LoadHeroPrefabCoroutine()
    {
        List<long> _unitList = UnitDeckManager.GetUnitList(EN_SERVER_COMMON.__DECK__.DECK_TUTORIAL);
        CustomMapNavSquare.DeckNode[] __deckInfos = mapNav.playerDeckNode;
        int _unitListCount = _unitList.Count;        

        for ( int i = 0; i < __deckInfos.Length; i++ )
        {            
            if (i >= _unitListCount)
                break;

            if (_unitList[i] == 0)
                continue;

            // Deck entries are stored as long and narrowed to int for the table lookup and the
            // loader.
            int HeroID = (int)_unitList[i];                       

            if (ClientTableDataBaseDefine.Hero.Check(HeroID) == false)
            {
                continue;
            }
            
            string _bundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(HeroID, FieldHero.FIELD.ASSET_BUNDLENAME);
            string _prefabName = ClientTableDataBaseDefine.Hero.GetStringColumn(HeroID, FieldHero.FIELD.ASSET_NAME);

            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadScenarioBattle(_bundleName, _prefabName, GetPrefabObject, HeroID, TypeMONSTERTYPE.MONSTER_TYPE.HERO, ClientGameDefine.ObjectType.Player, i, SafeInstantiater.InstantiateType.Hero));            

            // The unit GetPrefabObject just appended through AddTeamUnit is the last entry of the
            // player list.
            UnitBase _currentCreateUnit = playerTeamUnits[playerTeamUnits.Count - 1];
            _currentCreateUnit.CreateAllSkill();

            // startTile and startRotate were set by GetPrefabObject from this slot's deck node.
            _currentCreateUnit.SetTilePosition(_currentCreateUnit.startTile, _currentCreateUnit.startRotate);

            // Units of type OBJECT get no face icon and no turn table entry.
            if (_currentCreateUnit.UnitType != TypeMONSTERTYPE.MONSTER_TYPE.OBJECT)
            {
                if (BattleUI.Instance != null)
                {
                    // GetHeroIconImage writes to the last player unit, so the icon must load while
                    // this unit is still last.
                    yield return StartCoroutine(SetHeroFaceIcon(HeroID));
                    BattleUI.Instance.turnTable.SetTableInfo(_currentCreateUnit , false);
                }
            }
        }
    }

    /// <summary>
    /// Works like the hero loader, but reads the spawn entries and the monster table. Each unit's
    /// type comes from that table so GetPrefabObject adds the matching controller.
    /// </summary>
    IEnumerator LoadMonsterPrefabCoroutine()
    {
        List<SpawnEnemyInfo> _unitList = UnitDeckManager.GetNowSpawnEnemyInfoList(0);        
        CustomMapNavSquare.DeckNode[] __deckInfos = mapNav.enemyDeckNode;
        int _unitListCount = _unitList.Count;
        TypeMONSTERTYPE.MONSTER_TYPE _unitType = TypeMONSTERTYPE.MONSTER_TYPE.MONSTER;

        for (int i = 0; i < __deckInfos.Length; i++)
        {
            if (i >= _unitListCount)
                break;

            if (_unitList[i].id == 0)
                continue;

            int _unitID = _unitList[i].id;

            if (ClientTableDataBaseDefine.Monster.Check(_unitID) == false)
            {
                continue;
            }            

            string _bundleName = ClientTableDataBaseDefine.Monster.GetStringColumn(_unitID, FieldMonster.FIELD.ASSET_BUNDLENAME);
            string _prefabName = ClientTableDataBaseDefine.Monster.GetStringColumn(_unitID, FieldMonster.FIELD.ASSET_NAME);
            // The type is read per unit, so a single list can mix monsters, bosses and objects.
            _unitType = (TypeMONSTERTYPE.MONSTER_TYPE)ClientTableDataBaseDefine.Monster.GetintColumn(_unitID, FieldMonster.FIELD.TYPE);

            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadScenarioBattle(_bundleName, _prefabName, GetPrefabObject, _unitID, _unitType, ClientGameDefine.ObjectType.Enemy, i, SafeInstantiater.InstantiateType.Monster));            

            UnitBase _currentCreateUnit = enemyTeamUnits[enemyTeamUnits.Count - 1];

            // OBJECT units are taken out of enemyTeamUnits, so they count for neither the win
            // check nor enemyCount. They stay in battleUnits and are still given skills and
            // placed.
            if (_unitType == TypeMONSTERTYPE.MONSTER_TYPE.OBJECT)
            {                
                enemyTeamUnits.Remove(_currentCreateUnit);
            }

            _currentCreateUnit.CreateAllSkill();
            _currentCreateUnit.SetTilePosition(_currentCreateUnit.startTile, _currentCreateUnit.startRotate);

            if (_currentCreateUnit.UnitType != TypeMONSTERTYPE.MONSTER_TYPE.OBJECT)
            {
                if (BattleUI.Instance != null)
                {
                    yield return StartCoroutine(SetMonsterFaceIcon(_unitID));
                    BattleUI.Instance.turnTable.SetTableInfo(_currentCreateUnit, false);
                }
            }
        }
    }

    /// <summary>
    /// Loader callback that turns a loaded prefab into a battle unit. It returns false when the
    /// asset is null or instantiation fails. On success the unit is initialized hidden, added to
    /// its team list and to battleUnits, and given its start tile and rotation from deck node
    /// _index.
    /// </summary>
    bool GetPrefabObject(UnityEngine.Object obj, int _unitID, TypeMONSTERTYPE.MONSTER_TYPE _unitType, ClientGameDefine.ObjectType _objectType, int _index)
    {       
        if (obj == null)
            return false;
        GameObject unit = (GameObject)obj;

        // The deck node array is picked by side; its length also scales battleId below.
        CustomMapNavSquare.DeckNode[] __deckInfos;
        if (_objectType == ClientGameDefine.ObjectType.Enemy)
        {
            __deckInfos = mapNav.enemyDeckNode;
        }
        else
        {
            __deckInfos = mapNav.playerDeckNode;
        }

        if (unit != null)
        {
            unit = SafeInstantiater.Instance.SafeInstantiate(unit, SafeInstantiater.InstantiateType.None) as GameObject;

            if (!unit)
            {
                Debug.LogError("Is Invalid Unit Prefab!!!");
                return false;
            }
        }

        UnitBase _unitController = null;
        // The controller matching the table type is added, and the unit is then read back as a
        // UnitBase.
        if ( _unitType == TypeMONSTERTYPE.MONSTER_TYPE.HERO )
        {
            unit.AddComponent<HeroController>();
        }
        else if ( _unitType == TypeMONSTERTYPE.MONSTER_TYPE.MONSTER )
        {
            unit.AddComponent<MonsterController>();
        }
        else if ( _unitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS )
        {
            unit.AddComponent<BossController>();
        }
        else if ( _unitType == TypeMONSTERTYPE.MONSTER_TYPE.OBJECT )
        {
            unit.AddComponent<ObjectController>();
        }
        
        _unitController = unit.GetComponent<UnitBase>();

        ushort starRank = 1;
        uint starLevel = 1;

        // Uses the shared counter. With two player entries, createCount 0 and 1 read player
        // entries, and createCount 2 reads testEnemyUnit[0].
        if (createCount >= testPlayerUnit.Length)
        {
            starRank = testEnemyUnit[createCount - testPlayerUnit.Length].StarRank;
            starLevel = testEnemyUnit[createCount - testPlayerUnit.Length].Level;
        }
        else
        {
            starRank = testPlayerUnit[createCount].StarRank;
            starLevel = testPlayerUnit[createCount].Level;

            // Player levels are capped at 40, so a level of 55 becomes 40; enemy levels are not
            // capped.
            if (starLevel > 40)
            {
                starLevel = 40;
            }
        }
            
        createCount++;

        _unitController.starRank = starRank;
        // With 5 deck nodes, battleId is type value × 50 + slot. A type whose integer value is 1
        // at slot 2 gets 52, and type 0 at slot 2 gets 2. The core's unique IDs are looked up
        // against these keys in battleUnits.
        _unitController.battleId = ((int)_objectType) * 10 * __deckInfos.Length + _index;
        if (_objectType == ClientGameDefine.ObjectType.Player)
        {
            _unitController.teamIndex = 0;
            _unitController.myUnit = true;
        }
        else if (_objectType == ClientGameDefine.ObjectType.Enemy)
        {
            _unitController.teamIndex = 1;
            _unitController.myUnit = false;
        }

        // Initialize runs after starRank, battleId and team fields are set.
        _unitController.Initialize(_unitID, starLevel);
            

        // Stays hidden until ShowUnits creates its gauge.
        _unitController.Show(false);
        _unitController.teamArrayIdx = _index;
        AddTeamUnit(_unitController);
        battleUnits.Add(_unitController.battleId, _unitController);

        // _index is always below the deck node count, because both load loops bound i by it.
        _unitController.startTile = mapNav.GetTile(__deckInfos[_index].spawnTileIndex);
        _unitController.startRotate = __deckInfos[_index].rotate;        
        return true;
    }

    /// <summary>
    /// Loads the hero's icon texture; GetHeroIconImage turns it into a sprite.
    /// </summary>
    public IEnumerator SetHeroFaceIcon(int heroUniqueID)
    {
        string iconName = ClientGameDefine.GetHeroIconName(heroUniqueID);
        string bundleName = ClientGameDefine.GetHeroIconBundleName(heroUniqueID);
        yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(bundleName, iconName, GetHeroIconImage, SafeInstantiater.InstantiateType.UI, false));
    }

    /// <summary>
    /// Builds a sprite from the whole texture with a centered pivot and assigns it to the newest
    /// player unit's HeroController.
    /// </summary>
    bool GetHeroIconImage(UnityEngine.Object obj, string abName)
    {
        Texture2D iconTextrue = (Texture2D)obj;
        HeroController _currentHeroController = playerTeamUnits[playerTeamUnits.Count - 1].GetComponent<HeroController>();
        _currentHeroController.faceIcon = Sprite.Create(
                                            (Texture2D)obj,
                                            new Rect(0, 0, iconTextrue.width, iconTextrue.height),
                                            new Vector2(0.5f, 0.5f));
        return true;
    }

    /// <summary>
    /// Loads the monster's icon texture; GetMonsterIconImage turns it into a sprite.
    /// </summary>
    public IEnumerator SetMonsterFaceIcon(int _uniqueID)
    {
        string iconName = ClientGameDefine.GetMonsterIconName(_uniqueID);
        string bundleName = ClientGameDefine.GetMonsterIconBundleName(_uniqueID);
        yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(bundleName, iconName, GetMonsterIconImage, SafeInstantiater.InstantiateType.UI, false));
        
    }

    /// <summary>
    /// Assigns the icon to the newest enemy unit through its MonsterController, so it depends on
    /// that unit still being last in enemyTeamUnits.
    /// </summary>
    bool GetMonsterIconImage(UnityEngine.Object obj, string abName)
    {
        Texture2D iconTextrue = (Texture2D)obj;
        MonsterController _currentMonsterController = enemyTeamUnits[enemyTeamUnits.Count - 1].GetComponent<MonsterController>();
        _currentMonsterController.faceIcon = Sprite.Create(
                                            (Texture2D)obj,
                                            new Rect(0, 0, iconTextrue.width, iconTextrue.height),
                                            new Vector2(0.5f, 0.5f));
        return true;
    }

    /// <summary>
    /// Loads all heroes, then all monsters, then creates crowd-control FX for each unit left in the
    /// team lists and reveals them.
    /// </summary>
    IEnumerator SpawnUnits()
    {
        yield return StartCoroutine(LoadHeroPrefabCoroutine());
        yield return StartCoroutine(LoadMonsterPrefabCoroutine());

        for (int i = 0; i < playerTeamUnits.Count; ++i)
        {
            CrowdControlFXManager.Instance.CreateAllFxSet(playerTeamUnits[i].GetComponent<UnitBase>());
        }
        for (int i = 0; i < enemyTeamUnits.Count; ++i)
        {
            CrowdControlFXManager.Instance.CreateAllFxSet(enemyTeamUnits[i].GetComponent<UnitBase>());
        }

        // A delay of 0 still makes each WaitForSeconds yield, so units appear one frame apart.
        yield return StartCoroutine(ShowUnits(0.0f));        
    }
    
    /// <summary>
    /// Enemies appear before players, and each gets its overhead gauge before it is shown.
    /// enemyCount is taken after OBJECT units were removed, and loadedUnits is set last.
    /// </summary>
    IEnumerator ShowUnits(float showDelay)
    {
        foreach (UnitBase unit in enemyTeamUnits)
        {    
            yield return StartCoroutine(unit.CreateOverheadUIGauge());
            unit.Show(true);
            yield return new WaitForSeconds(showDelay);
        }

        foreach (UnitBase unit in playerTeamUnits)
        {
            yield return StartCoroutine(unit.CreateOverheadUIGauge());
            unit.Show(true);
            yield return new WaitForSeconds(showDelay);
        }

        enemyCount = enemyTeamUnits.Count;
        loadedUnits = true;
    }

    /// <summary>
    /// Starts the turn of the first unit in turnOrderUnits. It waits for the seconds
    /// PlayDotEffectEvent returns; in the Battle phase it also updates the turn table, focuses the
    /// camera and activates the unit. A unit whose HP has dropped to 0 or below dies from its
    /// damage-over-time instead of acting.
    /// </summary>
    public override IEnumerator OnUnitTurn()
    {
        // With an empty turn order, no turn starts and the state is left unchanged.
        if (turnOrderUnits.Count == 0)
            yield break;

        battleButtonSlot = Hero_Skill_Slot.FLAG.BASIC_ATTACK;
        battleTurnState = BattleTurnState.FocusCamera;

        yield return new WaitForSeconds(PlayDotEffectEvent());

        if (battlePhase == BattlePhase.Battle)
        {
            // 턴 테이블
            StartCoroutine(BattleUI.Instance.turnTable.ChangeUpdateTurnTable(turnOrderUnits));

            // Unity's bool conversion skips the camera focus when the first unit has been
            // destroyed.
            if (turnOrderUnits[0])
                PlayFocus(turnOrderUnits[0].GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, true);
            yield return new WaitForSeconds(turnCameraFocusDelay);
            battleTurnState = BattleTurnState.TurnOn;
            SetCurrentActiveUnit(GetCurrentTurnUnit());
        }
        else
        {
            // Outside the Battle phase the state goes straight to TurnWait, so UpdateBattle picks
            // again on its next pass.
            battleTurnState = BattleTurnState.TurnWait;
        }

        if (currentActiveUnit.Health.HP <= 0)
        {
            StartCoroutine(currentActiveUnit.OnDotDamageDie());
            yield break;
        }
        else
        {            
            currentActiveUnit.TestOnMyTurn();                     
            marker.OnMarker(currentActiveUnit);
        }
    }

    /// <summary>
    /// Order matters: the turn count is updated, then the previous core turn is ended (except on
    /// the first call), then BattleCoreTest.StaticTurnTable runs, and only then does OnUnitTurn
    /// start.
    /// </summary>
    protected void SelectUnitByActionGauge()
    {
        CalculateTurnCount();
        
        if (_firstTestTurn)
            DllBattleCore.Core.EndTurn(0);
        else
            _firstTestTurn = true;
        
        BattleCoreTest.StaticTurnTable();
        StartCoroutine(OnUnitTurn());
    }
        
    /// <summary>
    /// Runs the base start first, then gives the test 10 turns and starts the core battle.
    /// </summary>
    protected override IEnumerator BattleStart()
    {
        yield return StartCoroutine(base.BattleStart());

        remainBattleTurn = 10;
        DllBattleCore.Core.StartBattle(0);
    }

    protected override void UpdateBattle()
    {
        // Win and loss are checked, and a new turn is picked, once the last turn has ended (TurnWait),
        // as the PVE controller does; nothing else starts the first turn.
        if (battleTurnState != BattleTurnState.TurnWait)
            return;

        // Players are checked first, so when both teams are empty the result is a loss.
        if (playerTeamUnits.Count == 0 )
            SetBattleEnd(false);
        else if (enemyTeamUnits.Count == 0 )
            SetBattleEnd(true);
        else
            SelectUnitByActionGauge();
    }

    /// <summary>
    /// Sets the time scale back to 1 from battleSpeed, shows the UI, pauses the battle timer and
    /// waits for the result UI.
    /// </summary>
    protected override IEnumerator BattleEnd()
    {
        Time.timeScale = 1.0f;
        BattleUI.ShowUI(true);
        BattleUI.Instance.BattleTimePause(true);
        yield return StartCoroutine(OnResultUI());
    }

    /// <summary>
    /// Rebuilds the client turn order from the core's turn table. Each unit is appended in core
    /// order after its effects and HP are refreshed, then the skill cooldowns of the first unit in
    /// the table are copied. It always returns true.
    /// </summary>
    public static bool RecvBattleTurnTableInfoTestTool()
    {
        BattleController.Instance.ClearTurnOrderUnits();

        // 전체 유닛 HP, Skill 정보 갱신
        sbyte unitCount = 0;
        unitCount = (sbyte)DllBattleCore.Core.GetTurnTableCount();

        UnitBase battleUnit = null;
        int UniqueId = 0;
        int CurHp = 0;
        sbyte effectCount = 0;
        int firstTurnHeroUniqueId = 0;

        for (sbyte i = 0 ; i < unitCount ; ++i)
        {
            UniqueId = DllBattleCore.Core.GetTurnTableHeroUniqueId(i);
            if( i == 0 )
                firstTurnHeroUniqueId = UniqueId;

            CurHp = (int)DllBattleCore.Core.GetCurrentHp(UniqueId);
            effectCount = (sbyte)DllBattleCore.Core.GetTurnTableEffectCount(UniqueId);
            // Core unique IDs are used as battleUnits keys, so they must match the battleIds
            // assigned in GetPrefabObject.
            battleUnit = BattleController.battleUnits[UniqueId];
            if ( battleUnit == null )
                continue;

            // 먼저 받은 패킷 리셋. 초기화 
            battleUnit.Health.ClearStoreApplySkillList();
            battleUnit.Health.netDamage.Clear();

            // 적용되어있는 효과들 계산
            for (int j = 0; j < effectCount; ++j)
            {
                // The parameterless getters below read the effect picked by this call, so it must
                // come first for each j.
                DllBattleCore.Core.FixedTurnTableEffectSkill(UniqueId, j);
                NetApplyFxInfo networkApply = new NetApplyFxInfo();
                networkApply.skillId = DllBattleCore.Core.GetTurnTableEffectSkillId();
                networkApply.skillfxId = DllBattleCore.Core.GetTurnTableEffectSkillFxId();                
                networkApply.skillValue01 = DllBattleCore.Core.GetTurnTableEffectSkillFxValue01();
                networkApply.skillValue02 = DllBattleCore.Core.GetTurnTableEffectSkillFxValue02();
                networkApply.skillfxStack = DllBattleCore.Core.GetTurnTableEffectSkillFxStack();
                networkApply.skillfxRemainTurn = DllBattleCore.Core.GetTurnTableEffectSkillFxRemainTurn();

                battleUnit.Health.AddApplySkillInfo(networkApply);
            }

            // The effects are applied only after all of them were added, and the CC animation, MEZ
            // and shield checks follow on that new set.
            battleUnit.Health.SetApplySkillInfo();
            battleUnit.Health.RestoreCCAnimation();

            battleUnit.Health.CheckMEZState();
            battleUnit.Health.CheckShieldHP();

            // The core's HP replaces the local value before the gauge is redrawn.
            battleUnit.Health.HP = CurHp;
            battleUnit.Health.OnUpdateHPGauge();

            BattleController.Instance.AddTurnOrderUnits(battleUnit);
        }

        // Only the unit at the front of the turn table gets its skill cooldowns refreshed.
        sbyte skillCount = (sbyte)DllBattleCore.Core.GetSkillCount(firstTurnHeroUniqueId);
        UnitBase currentUnit = BattleController.battleUnits[firstTurnHeroUniqueId];
        for (byte j = 0; j < skillCount; ++j )
        {
            int skillID = DllBattleCore.Core.GetSkillId( firstTurnHeroUniqueId, j );
            byte coolTime = (byte)DllBattleCore.Core.GetSkillCoolTurn( firstTurnHeroUniqueId, j );
            int CastTurn = (int)DllBattleCore.Core.GetSkillCastTurn( firstTurnHeroUniqueId, j );

            if ( currentUnit != null )
            {
                SkillBase skill = currentUnit.GetSkill((uint)skillID);
                if ( skill != null )
                {
                    // 이미지 쿨타임 갱신
                    int nMaxCoolTime = 0;
                    nMaxCoolTime = DllBattleCore.Core.GetSkillMaxCoolTurn( currentUnit.battleId, skillID );

                    // A maximum of -1 from the core leaves the skill's cooldown values unchanged.
                    if ( nMaxCoolTime != -1 )
                    {
                        skill.maxSkillCoolTurn = (byte)nMaxCoolTime;
                        skill.remainSkillCoolTurn = coolTime;
                        skill.remainSkillCastTurn = CastTurn;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Applies one action reported by the core. It moves the attacker to the core's tile, reloads
    /// its effects and records any heal. For each target it records damage, statistics and effects,
    /// then sorts the target list, sets the skill and marks the first target's tile. It always
    /// returns true.
    /// </summary>
    public static bool RecvBattleActionTestTool( int uniqueId, int skillId, ushort attackTileIdx )
    {
        UnitBase battleUnit = BattleController.battleUnits[uniqueId];

        BattleController.skillTargetTile = null;
        BattleController.ClearSkillTargetLists();
        int skillUniqueId = skillId;

        // 공격자에게 가해지는 효과
        // 치유, 자버프 등.. Health

        int uniqueHP = (int)DllBattleCore.Core.GetCurrentHp(uniqueId);

        // Holds the tile index the core reports for the attacker.
        int nHeroUniqueId = DllBattleCore.Core.GetHeroTileIdx( uniqueId );
        // 타일 강제 이동
        if ( battleUnit.currentTile.idx != nHeroUniqueId )
        {
            // The current tile is cleared before SetTilePosition, so the unit jumps straight to
            // the core's tile and keeps its facing.
            battleUnit.currentTile = null;
            battleUnit.SetTilePosition( BattleController.Instance.mapNav.GetTile(nHeroUniqueId), battleUnit.Trans.eulerAngles.y );
        }

        battleUnit.Health.ClearStoreApplySkillList();
        sbyte effectCount = (sbyte)DllBattleCore.Core.GetTurnTableEffectCount(uniqueId);
        
        for (sbyte i = 0; i < effectCount; ++i)
        {                
            DllBattleCore.Core.FixedTurnTableEffectSkill(uniqueId, i);
            NetApplyFxInfo networkApply = new NetApplyFxInfo();
            networkApply.skillId = DllBattleCore.Core.GetTurnTableEffectSkillId();
            networkApply.skillfxId = DllBattleCore.Core.GetTurnTableEffectSkillFxId();                
            networkApply.skillValue01 = DllBattleCore.Core.GetTurnTableEffectSkillFxValue01();
            networkApply.skillValue02 = DllBattleCore.Core.GetTurnTableEffectSkillFxValue02();
            networkApply.skillfxStack = DllBattleCore.Core.GetTurnTableEffectSkillFxStack();
            networkApply.skillfxRemainTurn = DllBattleCore.Core.GetTurnTableEffectSkillFxRemainTurn();

            battleUnit.Health.AddApplySkillInfo(networkApply);                  
        }

        battleUnit.Health.dmgAfterHP = uniqueHP;

        // Becomes core HP minus shown HP. With 80 shown and 100 in the core it is 20, recorded as
        // a heal of 20. With 80 and 70 it is -10, so this block runs only if CompareApplySkill is
        // true.
        uniqueHP = uniqueHP - battleUnit.Health.HP;
        if ( battleUnit.Health.CompareApplySkill() || uniqueHP >= 0 )
        {
			battleUnit.Health.netDamage.Clear();
            // Equal HP gives 0, which still adds a heal entry of value 0.
            if (uniqueHP >= 0)
            {
                NetworkDamage networkDamage = new NetworkDamage();

                networkDamage.value = uniqueHP;
                networkDamage.fontType = BattleCoreDll.PublicCore_DamageFlag.HEAL;

                battleUnit.Health.netDamage.Add(networkDamage);
                BattleUI.playerStatistics.AccumulateData(battleUnit.battleId, BattleStatisticsType.Heal, networkDamage.value);
            }

            // The core decides whether the attacker itself belongs in the skill target list.
            bool bOwnerHit = DllBattleCore.Core.GetOwnerHit();

            if ( bOwnerHit )
                BattleController.AddSkillTargetLists( battleUnit );
        }

        // 타겟에만 적용되는 효과 ( 데미지나 버프..등 )
        sbyte targetUnitCount = (sbyte)DllBattleCore.Core.GetDamageTargetCount();

        sbyte nTargetDamageCount = 0;
        uint nDamageValue = 0;
        sbyte nTargetDamageType = 0;
        sbyte nTargetUniqueId = 0;
        UnitBase targetUnit = null;
        for ( sbyte i = 0; i < targetUnitCount; ++i )
        {
            int targetUniqueId = DllBattleCore.Core.GetDamageTargetUniqueID( i );
            targetUnit = BattleController.battleUnits[targetUniqueId];

            if ( targetUnit == null )
                continue;

            // Narrowed to sbyte for the statistics keys below.
            nTargetUniqueId = (sbyte)targetUniqueId;

            // Only the first listed target sets the target tile; if that target is missing from
            // battleUnits, no tile is set.
            if ( i == 0 )
                BattleController.skillTargetTile = targetUnit.currentTile;

            uniqueHP = (int)DllBattleCore.Core.GetCurrentHp(targetUniqueId);
            targetUnit.Health.dmgAfterHP = uniqueHP;

            nHeroUniqueId = DllBattleCore.Core.GetHeroTileIdx( targetUniqueId );
            // 타일 강제 이동
            if ( targetUnit.currentTile.idx != nHeroUniqueId )
            {
                targetUnit.currentTile = null;
                targetUnit.SetTilePosition( BattleController.Instance.mapNav.GetTile( nHeroUniqueId ), targetUnit.Trans.eulerAngles.y );
            }

            targetUnit.Health.netDamage.Clear();

            nTargetDamageCount = (sbyte)DllBattleCore.Core.GetTargetDamageCount( targetUniqueId );

            for (sbyte j = 0; j < nTargetDamageCount; ++j)
            {                
                // Selects damage entry j for the parameterless getters that follow.
                DllBattleCore.Core.FixedTargetDamage(targetUniqueId, j);
                NetworkDamage networkDamage = new NetworkDamage();
                
                nDamageValue = (uint)DllBattleCore.Core.GetTargetDamageValue();
                networkDamage.value = (int)nDamageValue;

                nTargetDamageType = (sbyte)DllBattleCore.Core.GetTargetDamageTypeValue();
                networkDamage.fontType = ( BattleCoreDll.PublicCore_DamageFlag )nTargetDamageType;

                targetUnit.Health.netDamage.Add(networkDamage);

                // 전투 통계
                if ( targetUnit.ObjectType == ClientGameDefine.ObjectType.Player )
                {
                    if ( nTargetDamageType == (int)BattleCoreDll.PublicCore_DamageFlag.HEAL )
                    {
                        BattleUI.playerStatistics.AccumulateData(uniqueId, BattleStatisticsType.Heal, networkDamage.value);
                    }
                    else
                    {
                        BattleUI.playerStatistics.AccumulateData(uniqueId, BattleStatisticsType.GiveDmg, networkDamage.value);
                        BattleUI.enemyStatistics.AccumulateData(nTargetUniqueId, BattleStatisticsType.TakeDmg, networkDamage.value);
                    }
                }
                else
                {
                    if ( nTargetDamageType == (int)BattleCoreDll.PublicCore_DamageFlag.HEAL )
                    {
                        BattleUI.enemyStatistics.AccumulateData(uniqueId, BattleStatisticsType.Heal, networkDamage.value);
                    }
                    else
                    {
                        BattleUI.enemyStatistics.AccumulateData(uniqueId, BattleStatisticsType.GiveDmg, networkDamage.value);
                        BattleUI.playerStatistics.AccumulateData(nTargetUniqueId, BattleStatisticsType.TakeDmg, networkDamage.value);
                    }
                }
            }

            // 버프 정보 갱신
            effectCount = (sbyte)DllBattleCore.Core.GetTurnTableEffectCount(targetUniqueId);
            // Effects are rebuilt after the damage entries, from the core's current list for this
            // target.
            targetUnit.Health.ClearStoreApplySkillList();
            for (sbyte j = 0; j < effectCount; ++j)
            {                
                DllBattleCore.Core.FixedTurnTableEffectSkill(targetUniqueId, j);
                NetApplyFxInfo networkApply = new NetApplyFxInfo();
                networkApply.skillId = DllBattleCore.Core.GetTurnTableEffectSkillId();
                networkApply.skillfxId = DllBattleCore.Core.GetTurnTableEffectSkillFxId();                
                networkApply.skillValue01 = DllBattleCore.Core.GetTurnTableEffectSkillFxValue01();
                networkApply.skillValue02 = DllBattleCore.Core.GetTurnTableEffectSkillFxValue02();
                networkApply.skillfxStack = DllBattleCore.Core.GetTurnTableEffectSkillFxStack();
                networkApply.skillfxRemainTurn = DllBattleCore.Core.GetTurnTableEffectSkillFxRemainTurn();

                targetUnit.Health.AddApplySkillInfo(networkApply);
            }

            // A target enters the list only if it took damage entries or its effects changed.
            if ( nTargetDamageCount > 0 || targetUnit.Health.CompareApplySkill() )
                BattleController.AddSkillTargetLists( targetUnit );
        }
        // Targets are ordered with SortUnitDistance before the skill is set on the attacker.
        BattleController.skillTargetLists.Sort(BattleController.SortUnitDistance);
        battleUnit.Attack.SetSkill((uint)skillUniqueId);
        
        // 타겟 타일 표시
        BattleController.Instance.attackMarker.AllDisable();

        // With no valid first target the tile stays null and no destination marker is shown.
        if (BattleController.skillTargetTile)
            BattleController.skillTargetTile.EnableTile(battleUnit, TileColorType.DestMarker);

        return true;
    }
}
