/*
 * Sets up the skill test scene and drives test playback for up to four units. Start loads game
 * data and prepares the scene, then a coroutine loads the units listed by ID one at a time. A
 * shared list index and temporary fields hand each loaded instance to the asset callback, which
 * places it on its tile. Once all are loaded, the test units and targets are turned to face each
 * other. PlayTestSkill, PlayTestPatternSkill and PlayEvent then start a skill or event on the
 * first test unit, and number keys give shortcuts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SkillToolManager : MonoBehaviour
{
    public static SkillToolManager Instance;

    public GameObject testSkillUI;
    public bool createMonster = false;

    /// <summary>
    /// Slot 0 of the creation list. Most tools act only on this unit, and it stays null until its
    /// load completes.
    /// </summary>
    [HideInInspector] public UnitBase testUnit = null;
    /// <summary>
    /// Each ID is a row in the hero or monster table, and an ID of zero or less leaves that slot
    /// empty. A tile left unset is filled from the map navigation by the creation callback.
    /// </summary>
    public int testUnitID;
    public MapNavTile testUnitTile = null; // 35
    private UnitBase testUnit2 = null;
    public int testUnit2ID;
    public MapNavTile testUnit2Tile = null; // 46

    [HideInInspector] public UnitBase testTargetUnit = null;
    public int testTargetUnitID;
    public MapNavTile testTargetUnitTile = null; // 36
    private UnitBase testTargetUnit2 = null;
    public int testTargetUnit2ID;
    public MapNavTile testTargetUnit2Tile = null; // 59
    
    /// <summary>
    /// Found by name in Start and used only to look up fallback tiles for unplaced slots.
    /// </summary>
    protected CustomMapNavSquare mapNavi = null;

    private float GizmoSize = 0.1f;

    /// <summary>
    /// Last seen field of view of the main camera, kept current every frame by
    /// CheckingCameraFieldOfView.
    /// </summary>
    private float prevFieldOfView = 0f;

    /// <summary>
    /// Gizmos are drawn only once both the test unit and the first target exist.
    /// </summary>
    void OnDrawGizmos()
    {
        if ((testUnit == null) || (testTargetUnit == null))
            return;

        DrawNode(testUnit);
        DrawNode(testTargetUnit);
    }

    private void DrawNode(UnitBase _unit)
    {
        if (_unit == null)
            return;

        // Walks every link node value from None up to, but not including, Max. It marks only
        // transforms whose name contains Link_Camera_, in blue for Player units and red for all
        // others.
        for (ClientGameDefine.LinkNode link = ClientGameDefine.LinkNode.None; link != ClientGameDefine.LinkNode.Max; ++link)
        {
            Transform linkPosition = _unit.GetLinkNode(link);
            if ((linkPosition == null) || linkPosition.name.Contains("Link_Camera_") == false)
                continue;

            Vector3 position = linkPosition.position;
            if (_unit.ObjectType == ClientGameDefine.ObjectType.Player)
            {
                Gizmos.color = Color.blue;
            }
            else
            {
                Gizmos.color = Color.red;
            }

            Vector3 cubeScale = new Vector3(GizmoSize, GizmoSize, GizmoSize);
            Gizmos.DrawCube(linkPosition.position, cubeScale);

            GUIStyle style = GUIStyle.none;
            style.fontStyle = FontStyle.Normal;
            style.normal.textColor = Color.black;

            position.y += 0.3f;
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        Instance = this;

        // Table data must be loaded before any unit is created, because creation reads bundle and
        // prefab names from the hero and monster tables.
        Camera.main.orthographic = true;
        // Load Local TDB
        Main.Instance.Init();
        Main.Instance.InitializeTDB();

        if (BattleUI.Instance != null)
        {
            BattleUI.ShowUI(false);
            BattleUI.Instance.layerMoveUICanvas.SetActive(true);
        }
        
        StageManager.Mode = SceneMode.SkillTest;
        
        CheckingCameraFieldOfView();
        prevFieldOfView = Camera.main.fieldOfView;
        
        // Reset Popup Camera
        GameObject popupCamera = GameObject.Find("PopupUICamera");
        // Turning the popup UI camera off and on again runs its components' disable and enable
        // handlers once more.
        if (popupCamera != null)
        {
            popupCamera.SetActive(false);
            popupCamera.SetActive(true);
        }

        ClientGameDefine.enemyUnbeatable = true;

        mapNavi = GameObject.Find("MapNav").GetComponent<CustomMapNavSquare>();

        // The order of these adds fixes each slot: 0 is the test unit, 1 the second test unit, 2
        // the target and 3 the second target. CallbackCreateUnit relies on this order through
        // currentCreateListIdx.
        createUnitIDList.Add(testUnitID);
        createUnitIDList.Add(testUnit2ID);
        createUnitIDList.Add(testTargetUnitID);
        createUnitIDList.Add(testTargetUnit2ID);

        StartCoroutine(CreateUnits());
    }
    
    /// <summary>
    /// Returns early when no main camera is tagged or the value is unchanged; otherwise it records
    /// the new field of view.
    /// </summary>
    private void CheckingCameraFieldOfView()
    {
        if ((Camera.main == null) || (Camera.main.fieldOfView == prevFieldOfView))
            return;

        prevFieldOfView = Camera.main.fieldOfView;
    }

    void Update () 
    {
        CheckingCameraFieldOfView();
        // Called every frame, so any popup dialog that opens during testing is hidden again at
        // once.
        Main.Instance.HidePopupDialog();

        DebugKeyProcess();
    }

    private List<int> createUnitIDList = new List<int>();
    /// <summary>
    /// Slot currently being created. CallbackCreateUnit reads it to pick the ID, the field and the
    /// tile, so it must advance only after each creation has finished.
    /// </summary>
    private int currentCreateListIdx = 0;

    private IEnumerator CreateUnits()
    {
        // Each load is awaited before the next starts, so the shared temporary fields and the
        // index never serve two loads at once.
        for (int i = 0; i < createUnitIDList.Count; ++i)
        {
            int _unitID = createUnitIDList[i];
            if (_unitID > 0)
            {
                // createMonster swaps which slots get monsters. Either way slots 0 and 1 end up as
                // Player type and slots 2 and 3 as Enemy type, because both creation coroutines
                // pick the object type from the same flag. For example, with createMonster true,
                // slot 0 loads as a monster and is marked Player.
                if (createMonster)
                {
                    if (i < 2)
                    {
                        yield return StartCoroutine(CreateMonsterUnit(_unitID));
                    }
                    else
                    {
                        yield return StartCoroutine(CreateHeroUnit(_unitID));
                    }

                    // Registers the unit the callback just produced with the battle controller,
                    // whose team lists PlayTestSkill later reads.
                    BattleController.Instance.AddTeamUnit(tempUnitBase);
                }
                else
                {
                    if (i < 2)
                    {
                        yield return StartCoroutine(CreateHeroUnit(_unitID));
                    }
                    else
                    {
                        yield return StartCoroutine(CreateMonsterUnit(_unitID));
                    }

                    BattleController.Instance.AddTeamUnit(tempUnitBase);
                }
            }
            // Advances even for skipped IDs, so slot numbers stay aligned with list positions.
            currentCreateListIdx++;
        }

        // looking at target
        if ((testUnit != null) && (testTargetUnit != null))
        {
            ClientUtilityDefine.LookAtTarget(testUnit.transform, testTargetUnit.transform);
            if (testUnit2 != null)
                ClientUtilityDefine.LookAtTarget(testUnit2.transform, testTargetUnit.transform);

            ClientUtilityDefine.LookAtTarget(testTargetUnit.transform, testUnit.transform);
            if (testTargetUnit2 != null)
                ClientUtilityDefine.LookAtTarget(testTargetUnit2.transform, testUnit.transform);
        }
    }

    private IEnumerator CreateHeroUnit(int _heroID)
    {
        // An ID missing from the hero table creates nothing.
        if (ClientTableDataBaseDefine.Hero.Check(_heroID))
        {
            string bundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(_heroID, FieldHero.FIELD.ModelBundleName, false);
            string prefabName = ClientTableDataBaseDefine.Hero.GetStringColumn(_heroID, FieldHero.FIELD.ModelPrefabName, false);

            // NONE tells the callback to add a HeroController.
            tempUnitType = TypeMONSTERTYPE.MONSTER_TYPE.NONE;

            // Waits for the asset load. CallbackCreateUnit runs as its callback and fills
            // tempUnitBase.
            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(
                bundleName, prefabName,
                new ABFunction(this.CallbackCreateUnit), SafeInstantiater.InstantiateType.Hero, false, ABLoadingType.None
                ));

            if (createMonster == false)
            {
                tempUnitBase.SetObjectType(ClientGameDefine.ObjectType.Player);
            }
            else
            {
                tempUnitBase.SetObjectType(ClientGameDefine.ObjectType.Enemy);
            }

            // The skill container is set up only after the unit exists and has its object type.
            yield return StartCoroutine(tempUnitBase.InitSkillContainer());
        }
    }

    private IEnumerator CreateMonsterUnit(int _monsterID)
    {
        if (ClientTableDataBaseDefine.Monster.Check(_monsterID))
        {
            string bundleName = ClientTableDataBaseDefine.Monster.GetStringColumn(_monsterID, FieldMonster.FIELD.Model1BundleName, false);
            string prefabName = ClientTableDataBaseDefine.Monster.GetStringColumn(_monsterID, FieldMonster.FIELD.Model1Name, false);

            // The table's monster type picks the controller in the callback: NORMAL, BOSS and
            // STRUCTURE each add a different one.
            tempUnitType = (TypeMONSTERTYPE.MONSTER_TYPE)ClientTableDataBaseDefine.Monster.GetintColumn(_monsterID, FieldMonster.FIELD.MonsterType);

            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(
                bundleName, prefabName,
                new ABFunction(this.CallbackCreateUnit), SafeInstantiater.InstantiateType.Monster, false, ABLoadingType.None
                ));

            if (createMonster == false)
            {
                tempUnitBase.SetObjectType(ClientGameDefine.ObjectType.Enemy);
            }
            else
            {
                tempUnitBase.SetObjectType(ClientGameDefine.ObjectType.Player);
            }

            yield return StartCoroutine(tempUnitBase.InitSkillContainer());
        }
    }

    /// <summary>
    /// Handoff fields between the creation coroutines and the asset callback; they are valid only
    /// for the load in progress.
    /// </summary>
    private UnitBase tempUnitBase = null;
    private TypeMONSTERTYPE.MONSTER_TYPE tempUnitType = TypeMONSTERTYPE.MONSTER_TYPE.NONE;

    /// <summary>
    /// Instantiates the loaded prefab and adds the controller that matches tempUnitType. It then
    /// initialises the unit with its slot's ID, places it on the slot's tile and records it as that
    /// tile's occupant. Returns false, leaving tempUnitBase null, when the instance has no
    /// UnitBase.
    /// </summary>
    private bool CallbackCreateUnit(UnityEngine.Object _obj, string abName)
    {
        tempUnitBase = null;

        GameObject instance = Instantiate(_obj) as GameObject;
        // A monster type outside the four handled values adds no controller, so the prefab itself
        // must then carry a UnitBase.
        if (tempUnitType == TypeMONSTERTYPE.MONSTER_TYPE.NONE)
        {
            instance.AddComponent<HeroController>();
        }
        else if (tempUnitType == TypeMONSTERTYPE.MONSTER_TYPE.NORMAL)
        {
            instance.AddComponent<MonsterController>();
        }
        else if (tempUnitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS)
        {
            instance.AddComponent<BossController>();
        }
        else if (tempUnitType == TypeMONSTERTYPE.MONSTER_TYPE.STRUCTURE)
        {
            instance.AddComponent<ObjectController>();
        }

        tempUnitBase = instance.GetComponent<UnitBase>();
        if (tempUnitBase == null)
            return false;

        // The ID comes from the shared index; for example, index 2 uses the value of
        // testTargetUnitID.
        tempUnitBase.Initialize(createUnitIDList[currentCreateListIdx], 1u);

        if (currentCreateListIdx == 0)
        {
            testUnit = tempUnitBase;

            if (testUnitTile == null)
                testUnitTile = mapNavi.GetTile(35);

            testUnit.transform.position = testUnitTile.trans.position;
            testUnit.currentTile = testUnitTile;
            testUnitTile.tileOnUnit = testUnit;

			// The voice controller is set up as soon as the first test unit exists.
			SkillToolInterface.Instance.skillToolVoiceControler.Initialize();
        }
        else if (currentCreateListIdx == 1)
        {
            testUnit2 = tempUnitBase;

            if (testUnit2Tile == null)
                testUnit2Tile = mapNavi.GetTile(46);

            testUnit2.transform.position = testUnit2Tile.trans.position;
            testUnit2.currentTile = testUnit2Tile;
            testUnit2Tile.tileOnUnit = testUnit2;
        }
        else if (currentCreateListIdx == 2)
        {
            testTargetUnit = tempUnitBase;

            if (testTargetUnitTile == null)
                testTargetUnitTile = mapNavi.GetTile(36);
                
            testTargetUnit.transform.position = testTargetUnitTile.trans.position;
            testTargetUnit.currentTile = testTargetUnitTile;
            testTargetUnitTile.tileOnUnit = testTargetUnit;
        }
        else if (currentCreateListIdx == 3)
        {
            testTargetUnit2 = tempUnitBase;

            if (testTargetUnit2Tile == null)
                testTargetUnit2Tile = mapNavi.GetTile(59);
                
            testTargetUnit2.transform.position = testTargetUnit2Tile.trans.position;
            testTargetUnit2.currentTile = testTargetUnit2Tile;
            testTargetUnit2Tile.tileOnUnit = testTargetUnit2;
        }
        
        return true;
    }

    /// <summary>
    /// Returns false when there is no test unit or when it has no skill of that name.
    /// </summary>
    public bool IsCameraWorkSkill(string _skillName)
    {
        if (testUnit == null)
            return false;

        SkillBase skillBase = testUnit.GetSkill(_skillName);
        if (skillBase == null)
            return false;
        
        return skillBase.IsCameraWorkSkill();
    }

    /// <summary>
    /// Plays a named skill on the test unit against the team its skill targets. Returns false when
    /// there is no test unit or the skill is unknown. passive01 and passive02 still start their
    /// animation and the Attack state, but return false before attack setup, so callers skip the
    /// voice.
    /// </summary>
    public bool PlayTestSkill(string _animation)
    {
        // A nonzero slider makes SkillToolInterface re-pose the unit every frame, so it is zeroed
        // to let the skill play normally.
        if (SkillToolInterface.Instance.skillAnimationSlider.value != 0)
            SkillToolInterface.Instance.skillAnimationSlider.value = 0;

        if (testUnit == null)
            return false;

        testUnit.ResetDurationEffects();

        SkillBase skillBase = testUnit.SetSkill(_animation);
        if (skillBase == null)
            return false;

        testUnit.PlayAnimation(_animation, 0f);
        testUnit.State = UnitBase.UnitState.Attack;

        if (_animation == "passive01" || _animation == "passive02")
            return false;

        // endSkillHit starts true and is cleared when the skill has any projectile effect, so a
        // skill with one projectile effect leaves it false.
        if (testUnit.Attack)
        {
            testUnit.Attack.CurrentSkill = skillBase;
            testUnit.Attack.checkUpdate = true;
            testUnit.Attack.endSkillHit = true;

            if (skillBase.effectSet.projectileEffect.Length > 0)
                testUnit.Attack.endSkillHit = false;
        }
        
        // The target list is rebuilt from scratch. An ENEMY_TEAM skill targets every enemy team
        // unit and any other group targets every player team unit. The first unit's tile becomes
        // the target tile, and an empty team sets no tile.
        BattleController.ClearSkillTargetLists();
        
        if (skillBase.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM)
        {
            for (int i = 0; i < BattleController.Instance.EnemyTeamUnits.Count; i++)
            {
                if (i == 0)
                    BattleController.skillTargetTile = BattleController.Instance.EnemyTeamUnits[i].currentTile;

                BattleController.AddSkillTargetLists(BattleController.Instance.EnemyTeamUnits[i]);
            }
        }
        else
        {
            for (int i = 0; i < BattleController.Instance.PlayerTeamUnits.Count; i++)
            {
                if (i == 0)
                    BattleController.skillTargetTile = BattleController.Instance.PlayerTeamUnits[i].currentTile;
                
                BattleController.AddSkillTargetLists(BattleController.Instance.PlayerTeamUnits[i]);
            }
        }

        // reset hit count
        testUnit.attackHitCount = skillBase.hitCount;
        testUnit.shootCount = 0;

        // Calls OnSkillStart on the skill's object only after the state, targets and hit counts
        // are ready.
        skillBase.SendMessage("OnSkillStart");

        DisplayUseSkillName(skillBase.skillName);

        return true;
    }
    
    /// <summary>
    /// Follows the same flow as PlayTestSkill, but takes the skill by pattern and array index and
    /// hands its object to the model before the animation starts. It has no passive early return.
    /// </summary>
    public bool PlayTestPatternSkill(string _animation, int _patternIdx, int _arrIdx)
    {
        if (SkillToolInterface.Instance.skillAnimationSlider.value != 0)
            SkillToolInterface.Instance.skillAnimationSlider.value = 0;

        if (testUnit == null)
            return false;
            
        testUnit.ResetDurationEffects();

        SkillBase skillBase = testUnit.GetPatternSkillToIndex(_patternIdx, _arrIdx);
        if (skillBase == null)
            return false;

        testUnit.model.SetSkill(skillBase.gameObject);
        testUnit.PlayAnimation(_animation, 0f);
        testUnit.State = UnitBase.UnitState.Attack;
        
        if (testUnit.Attack)
        {
            testUnit.Attack.CurrentSkill = skillBase;
            testUnit.Attack.checkUpdate = true;
            testUnit.Attack.endSkillHit = true;

            if (skillBase.effectSet.projectileEffect.Length > 0)
                testUnit.Attack.endSkillHit = false;
        }

        BattleController.ClearSkillTargetLists();
        
        if (skillBase.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY_TEAM)
        {
            for (int i = 0; i < BattleController.Instance.EnemyTeamUnits.Count; i++)
            {
                if (i == 0)
                    BattleController.skillTargetTile = BattleController.Instance.EnemyTeamUnits[i].currentTile;

                BattleController.AddSkillTargetLists(BattleController.Instance.EnemyTeamUnits[i]);
            }
        }
        else
        {
            for (int i = 0; i < BattleController.Instance.PlayerTeamUnits.Count; i++)
            {
                if (i == 0)
                    BattleController.skillTargetTile = BattleController.Instance.PlayerTeamUnits[i].currentTile;
                
                BattleController.AddSkillTargetLists(BattleController.Instance.PlayerTeamUnits[i]);
            }
        }

        // reset hit count
        testUnit.attackHitCount = skillBase.hitCount;
        testUnit.shootCount = 0;

        skillBase.SendMessage("OnSkillStart");

        DisplayUseSkillName(skillBase.skillName);

        return true;
    }

    public GameObject useSkillName;

    /// <summary>
    /// Reports whether the test unit has an effect for the event name. respawn needs a spawn effect
    /// and die needs a die effect. phase2 and phase3 check phase effects 0 and 1 and phase4 checks
    /// effect 3, each only when the list is long enough. Any other name returns false.
    /// </summary>
    public bool CheckPlayEvent(string _eventType)
    {
        // Reads testUnit with no null check, so callers must have created the test unit first.
        int count = testUnit.eventPhaseFX.Count;

        if (_eventType == "respawn" &&
            testUnit.eventSpawnFX != null)
            return true;

        if (_eventType == "die")
        {
            if (testUnit.eventDieFX != null)
                return true;
        }
        else if (_eventType == "phase2")
        {
            if ((count > 0) && testUnit.eventPhaseFX[0] != null)
                return true;
        }
        else if (_eventType == "phase3")
        {
            if ((count > 1) && testUnit.eventPhaseFX[1] != null)
                return true;
        }
        else if (_eventType == "phase3")
        {
            if ((count > 2) && testUnit.eventPhaseFX[2] != null)
                return true;
        }
        else if (_eventType == "phase4")
        {
            if ((count > 3) && testUnit.eventPhaseFX[3] != null)
                return true;
        }

        return false;
    }

    public void PlayEvent(string _eventType)
    {
        StartCoroutine(PlayEventCoroutine(_eventType));
    }

    /// <summary>
    /// Starts the event chosen by name, waits for the number of seconds its start call returns,
    /// then returns the unit to battlestand idle. Names that match no branch fall back to the spawn
    /// effect.
    /// </summary>
    private IEnumerator PlayEventCoroutine(string _eventType)
    {
        if (SkillToolInterface.Instance.skillAnimationSlider.value != 0)
            SkillToolInterface.Instance.skillAnimationSlider.value = 0;
                    
        if (testUnit != null)
        {
            testUnit.ResetDurationEffects();

            SkillBase _event = testUnit.eventSpawnFX;

            if (_eventType == "die")
            {
                _event = testUnit.eventDieFX;
            }
            else if (_eventType == "phase2")
            {
                _event = testUnit.eventPhaseFX[0];

                _event.isStoreDurationEffects = true;
            }
            else if (_eventType == "phase3")
            {
                _event = testUnit.eventPhaseFX[1];

                _event.isStoreDurationEffects = true;
            }
            else if (_eventType == "phase4")
            {
                _event = testUnit.eventPhaseFX[3];

                _event.isStoreDurationEffects = true;
            }

            if (_event != null)
            {
                // A unit without an attack component is started through its ObjectController, if
                // it has one. With neither, nothing waits before the idle.
                if (testUnit.Attack)
                {
                    yield return new WaitForSeconds(testUnit.Attack.StartEvent(_event));
                }
                else
                {
                    ObjectController _object = testUnit.GetComponent<ObjectController>();
                    if (_object)
                        yield return new WaitForSeconds(_object.StartEvent(_event));
                }
            }

            // Runs whether or not an event was found.
            testUnit.DoIdle(0.1f, "battlestand");
        }
    }

    /// <summary>
    /// Both messages use DontRequireReceiver, so a missing handler is ignored, and the name is
    /// always shown with Player styling.
    /// </summary>
    public void DisplayUseSkillName(string _name)
    {
        useSkillName.SetActive(true);
        useSkillName.SendMessage("SetType", ClientGameDefine.ObjectType.Player, SendMessageOptions.DontRequireReceiver);
        useSkillName.SendMessage("DisplayUseSkillName", _name, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Does nothing when the main camera has no CustomOrbitCamera.
    /// </summary>
    public static void ResetCameraTranform(Transform _transform)
    {
        CustomOrbitCamera cameraControler = Camera.main.gameObject.GetComponent<CustomOrbitCamera>();
        if (cameraControler == null)
            return;

        cameraControler.ResetCamera(_transform);
    }

    /// <summary>
    /// Number keys 1 to 5 play attack01, skill01, skill04, passive01 and passive02. Only the first
    /// pressed key in that order is handled per frame, and the voice plays even when PlayTestSkill
    /// returns false.
    /// </summary>
    void DebugKeyProcess()
    {
        if (testUnit == null)
            return;

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            PlayTestSkill("attack01");
            testUnit.PlayVoice(VoiceType.Attack_1, SoundGroups.System);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            PlayTestSkill("skill01");
            testUnit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            PlayTestSkill("skill04");
            testUnit.PlayVoice(VoiceType.Skill_2, SoundGroups.System);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            PlayTestSkill("passive01");
            testUnit.PlayVoice(VoiceType.Skill_1, SoundGroups.System);
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            PlayTestSkill("passive02");
            testUnit.PlayVoice(VoiceType.Skill_2, SoundGroups.System);
        }
    }
}
