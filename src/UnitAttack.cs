/*
 * Drives a battle unit's skills: it builds SkillBase objects from skill table rows, either by
 * loading a prefab from an asset bundle or by creating a bare object, registers them with the
 * battle core, and runs a chosen skill through targeting, animation and the end of the action. A
 * caller picks the current skill (SetSkill, ChangeCurrentSkill or the CurrentSkill setter).
 * DllShowAddSkillRange and DllCheckTarget then fill the three tile queues and the battle
 * controller's target tile and target list. OnSkill starts either a basic attack or the StartSkill
 * coroutine, and both set checkUpdate and endSkillHit. Update then polls UpdateCheckSkillState
 * each frame and, once animation and camera work are done, finishes through EndBattelEvent,
 * EndSkill or ShowDamageFont. Init must run before any method that reads the stored unit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 유닛이 스킬을 사용하기 위한 스크립트
/// </summary>
public class UnitAttack : MonoBehaviour
{
    /// <summary>
    /// Tiles the battle core reports as the skill's attack area. DllCheckTarget clears and refills
    /// this queue on each check. HideAttackRangeCoroutine and ClearAttackRangeTiles reverse these
    /// tiles' tweens and disable them.
    /// </summary>
    [HideInInspector] public Queue<MapNavTile> canAttackTile = new Queue<MapNavTile>();        // 공격 가능 타일
    /// <summary>
    /// Tiles the skill effect will cover, filled by DllCheckTarget alongside canAttackTile. Units
    /// standing on these tiles that pass the core's IsAttackClient check, and are on the right
    /// side, are added to the battle controller's target list.
    /// </summary>
    [HideInInspector] public Queue<MapNavTile> canSkillFxTile = new Queue<MapNavTile>();      // 스킬 FX가 발동될 타일    
    /// <summary>
    /// Attack-area tiles found by DllShowAddSkillRange that are not already in the movement
    /// component's move queue. DllShowAddSkillRange only appends to this queue; only
    /// ClearAttackRangeTiles empties it.
    /// </summary>
    [HideInInspector] public Queue<MapNavTile> moveRangeAddAttackRange = new Queue<MapNavTile>();    

    /// <summary>
    /// The unit these skills belong to, stored by Init. The other methods read it without
    /// re-checking, except SetSkillBase, SetExtraMotionSkillBase and OnSkill.
    /// </summary>
    protected UnitBase me;
    /// <summary>
    /// Both camera players are fetched lazily from Camera.main by StartEvent and StartSkill and
    /// stay null until then. UpdateCheckSkillState skips its check for a player that is null.
    /// </summary>
    protected SkillCameraPlayer skillCameraPlayer;
    protected SkillCameraPlayerOrtho skillCameraPlayerOrtho;

    /// <summary>
    /// Four records exchanged with the network. InitNetSkillInfo copies their cool turn and use
    /// count into the matching skills; UpdateNetSkillInfo ticks cool turns down and writes both
    /// values back.
    /// </summary>
    protected NetworkSkillInfo[] networkSkillInfos = new NetworkSkillInfo[4];
    public NetworkSkillInfo[] NetSkillInfos { get { return networkSkillInfos; } }

    /// <summary>
    /// Counts of normal and passive skills created since Init. CreateSkillFxSet uses them to pick
    /// the slot flag for the next skill, so creation order decides which skill lands in ACTIVE01
    /// and which in ACTIVE02.
    /// </summary>
    protected int activeSkillCount = 0;
    protected int passiveSkillCount = 0;

    // 보여줄 타일에 대한 표시를 할 지 여부
    public bool showTile
    {
        get;
        set;
    }

    public bool checkUpdate
    {
        get;
        set;
    }

    public bool endSkillHit
    {
        get;
        set;
    }

    public bool onEventPlay
    {
        get;
        set;
    }

    public int currentPatternIdx
    {
        get;
        set;
    }

    public int currentPatternArrIdx
    {
        get;
        set;
    }

    /// <summary>
    /// The base version waits one frame and creates nothing. It is virtual so that a subclass can
    /// supply its own prefab creation.
    /// </summary>
    public virtual IEnumerator CreateSkillPrefabs()
    {
        yield return null;
    }

    protected SkillBase currentSkill = null;	// 현재 선택된 스킬
    /// <summary>
    /// The setter resets checkUpdate and endSkillHit, so a newly chosen skill does not inherit the
    /// end-of-action polling of the previous one. Direct writes to the field (SetSkill,
    /// SetSkillBase, StartEvent, StartBaseAttack) leave both flags untouched.
    /// </summary>
    public SkillBase CurrentSkill
    {
        get { return currentSkill; }
        set
        {
            currentSkill = value;
            checkUpdate = false;
            endSkillHit = false;            
        }
    }

    /// <summary>
    /// 스킬 인덱스 번호로 스킬을 설정
    /// </summary>    
    public void SetSkill(uint _skillIdx)
    {
        // Looks the skill up by index. When that returns null, falls back to the skill registered
        // under "attack01"; if that is missing too, currentSkill stays null.
        currentSkill = me.GetSkill(_skillIdx);

        if (currentSkill == null)
        {
            currentSkill = me.GetSkill("attack01");
        }
    }

    /// <summary>
    /// 유닛의 스킬 타입으로 선택
    /// </summary>    
    public void ChangeCurrentSkill(Hero_Skill_Slot.FLAG _changeSkillType)
    {
        // Only the ACTIVE01 and ACTIVE02 slots map to a skill flag. Any other slot leaves MAX,
        // which is the type CreateSkillFxSet gives basic attacks, so BASIC_ATTACK selects the
        // first skill of type MAX. The first match in enumeration order wins, and with no match
        // the current skill is left as it was.
        showTile = true;

        Hero_Skill.FLAG _skillFlag = Hero_Skill.FLAG.MAX;

        if (_changeSkillType == Hero_Skill_Slot.FLAG.ACTIVE01)
        {
            _skillFlag = Hero_Skill.FLAG.ACTIVE01;
        }
        else if (_changeSkillType == Hero_Skill_Slot.FLAG.ACTIVE02)
        {
            _skillFlag = Hero_Skill.FLAG.ACTIVE02;
        }        

        var skillListEnumerator = me.skillObjectListEnumerator;        
        while (skillListEnumerator.MoveNext())
        {
            if (_skillFlag == skillListEnumerator.Current.Value.type)
            {
                // Goes through the setter, so the end-of-action flags are reset for the new
                // choice.
                CurrentSkill = skillListEnumerator.Current.Value;
                break;
            }
        }
    }

    /// <summary>
    /// 애니메이셔 종료 시 밸-런스 프로세스를 위한 콜
    /// </summary>
    void Update()
    {
        // Runs only between a skill start and a successful state check. UpdateCheckSkillState
        // clears checkUpdate when it returns true, so the end path below runs once per skill.
        if (checkUpdate == false)
        {
            return;
        }

        if (currentSkill && UpdateCheckSkillState())
        {
            if (onEventPlay)
            {
                EndBattelEvent();               
            }
            else
            {
				// A skill already marked to show damage on each hit ends at once. Otherwise
				// ShowDamageFont shows the damage text once at the end before finishing the
				// action.
				if (currentSkill.showHittingDmgFont == true)
				{
					EndSkill();
				}
				else
				{
					StartCoroutine(ShowDamageFont());
				}				
            }
        }
    }

    /// <summary>
    /// 스킬 초기화
    /// </summary>
    public void Init(UnitBase _me)
    {
        // Resetting the counters restarts slot assignment at ACTIVE01 and PASSIVE01 when the
        // component is reused for another unit.
        me = _me;
        activeSkillCount = 0;
        passiveSkillCount = 0;
    }

    /// <summary>
    /// 이펙트 세팅 및 프리팹 생성 및 초기화
    /// </summary>
    /// <returns></returns>
    public IEnumerator CreateSkillFxSet(uint _skillID, int _skillLevel, bool _normalAttack = false)
    {
        // Heroes (UnitType NONE) read the hero skill table keyed by ID and attribute; all other
        // units read the monster table by ID only. The same split repeats for every column read
        // below.
        uint __uSkillID = _skillID;
        ABFunctionTDBID __function = CallbackCreateSkillPrefab;

        // A skill ID of 0 skips the table lookups and gets a bare SkillBase object through the
        // same callback.
        if (__uSkillID > 0)
        {
            TypeSKILLSKILL.SKILL_SKILL _eSkillType = TypeSKILLSKILL.SKILL_SKILL.PASSIVE;

            if (me.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.NONE)
            {
                _eSkillType = (TypeSKILLSKILL.SKILL_SKILL)ClientTableDataBaseDefine.Skill.GetIntColumn(__uSkillID, me.AttributeType, TypeSKILL.SKILL.SKILLTYPE);                
            }
            else
            {
                _eSkillType = (TypeSKILLSKILL.SKILL_SKILL)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(__uSkillID, FieldSkillMonster.FIELD.SKILLTYPE);
            }

            // Only NORMAL skills with a level above 0 load a prefab from a bundle. Level-0 normal
            // skills and every other skill type take the else branch and get a bare object. An
            // empty bundle or prefab name creates nothing here, so the lookup after these branches
            // finds a skill only if one was registered before.
            if (_skillLevel > 0 && _eSkillType == TypeSKILLSKILL.SKILL_SKILL.NORMAL)
            {
                string _sBundleName = string.Empty;
                if (me.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.NONE)
                {
                    _sBundleName = ClientTableDataBaseDefine.Skill.GetStringColumn(__uSkillID, me.AttributeType, TypeSKILL.SKILL.SKILLBUNDLENAME);                    
                }
                else
                {
                    _sBundleName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(__uSkillID, FieldSkillMonster.FIELD.SKILLBUNDLENAME);                    
                }

                if (_sBundleName != string.Empty && _sBundleName.Length > 0)
                {
                    string _sPrefabName = string.Empty;

                    if (me.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.NONE)
                    {
                        _sPrefabName = ClientTableDataBaseDefine.Skill.GetStringColumn(__uSkillID, me.AttributeType, TypeSKILL.SKILL.SKILLPREFABNAME);                    
                    }
                    else
                    {
                        _sPrefabName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(__uSkillID, FieldSkillMonster.FIELD.SKILLPREFABNAME);					
                    }

                    if (_sPrefabName != string.Empty && _sPrefabName.Length > 0)
                    {
                        // Waits for the bundle load. The manager hands the instantiated object and
                        // the ID to CallbackCreateSkillPrefab, which makes it currentSkill and
                        // registers it on the unit.
                        yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_sBundleName, _sPrefabName,
                                                                                                                    __function, (int)_skillID,
                                                                                                                    SafeInstantiater.InstantiateType.None,
                                                                                                                    true, ABLoadingType.None));
                    }
                }
            }
            else
            {
                // 스킬 클래스 생성                               
                var go = new GameObject("Skill_" + _skillID.ToString());
                // Calls the callback directly with the new object, so a bare skill follows the
                // same SetSkillBase path as a loaded prefab.
                go.AddComponent<SkillBase>();
                __function(go, (int)_skillID);                
            }
        }
        else
        {
            var go = new GameObject("Skill_" + _skillID.ToString());
            go.AddComponent<SkillBase>();
            __function(go, (int)_skillID);            
        }

        // Finds the skill the callback just registered. Core registration and icon loading use
        // currentSkill, which SetSkillBase set to the new skill; the level and the slot flags go
        // on the looked-up _skill.
        SkillBase _skill = me.GetSkill(_skillID);
        if (_skill)
        {
            _skill.SetSkillLevel(_skillLevel);

            BattleCoreDllAddSkill(currentSkill);

            // The icon load runs on its own; this coroutine does not wait for it.
            StartCoroutine(currentSkill.DoLoadSkillIcon());

            if (_skill.skillType == TypeSKILLSKILL.SKILL_SKILL.NORMAL)
            {
                if (_skill.skillLevel > 0)
                {
                    // Effect resources are prepared only for normal skills that have been
                    // levelled.
                    _skill.InitEffectResources();
                }

                // A basic attack gets type MAX and the basic-attack button. OnSkill then routes it
                // to StartBaseAttack, and ChangeCurrentSkill finds it for any slot other than
                // ACTIVE01 or ACTIVE02.
                if (_normalAttack == true)
                {
                    _skill.type = Hero_Skill.FLAG.MAX;
                    _skill.battleButtonSlot = Hero_Skill_Slot.FLAG.BASIC_ATTACK;
                }
                else
                {
                
                // The slot follows creation order. For example, three non-basic normal skills
                // become ACTIVE01, then ACTIVE02, and the third keeps its type, although the
                // counter still goes up to 3.
                if (activeSkillCount == 0)
                {
                    _skill.type = Hero_Skill.FLAG.ACTIVE01;
                    _skill.battleButtonSlot = Hero_Skill_Slot.FLAG.ACTIVE01;
                }
                else if (activeSkillCount == 1)
                {
                    _skill.type = Hero_Skill.FLAG.ACTIVE02;
                    _skill.battleButtonSlot = Hero_Skill_Slot.FLAG.ACTIVE02;
                }

                activeSkillCount++;
                }
            }
            else if (_skill.skillType == TypeSKILLSKILL.SKILL_SKILL.PASSIVE)
            {
                // Passive skills are numbered the same way: the first is PASSIVE01, the second
                // PASSIVE02, and later ones keep their type.
                if (passiveSkillCount == 0)
                {
                    _skill.type = Hero_Skill.FLAG.PASSIVE01;
                }
                else if (passiveSkillCount == 1)
                {
                    _skill.type = Hero_Skill.FLAG.PASSIVE02;
                }

                passiveSkillCount++;
            }
        }
    }

    /// <summary>
    /// 이펙트 세팅 및 프리팹 생성 및 초기화 (단, 기존의 스킬에 추가로 모션을 붙일 수 있는 스킬을 만들 때를 위해 별도의 SkillID 를 만들어 붙인다.)
    /// </summary>
    /// <returns></returns>
    public IEnumerator CreateExtraMotionFXSet(uint _skillID, uint _originSkillID)
    {
        // Loads the prefab for _skillID through CallbackCreateExtraMotionPrefab, which registers
        // it as an extra motion without touching currentSkill. It then sets the registered
        // motion's uSkillID to _originSkillID, so the motion reports the ID of the skill it
        // extends.
        uint __uSkillID = _skillID;
        ABFunctionTDBID __function = CallbackCreateExtraMotionPrefab;

        if (__uSkillID > 0)
        {
            string _sBundleName = string.Empty;
            string _sPrefabName = string.Empty;

            if (me.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.NONE)
            {
                _sBundleName = ClientTableDataBaseDefine.Skill.GetStringColumn(__uSkillID, me.AttributeType, TypeSKILL.SKILL.SKILLBUNDLENAME);                
                _sPrefabName = ClientTableDataBaseDefine.Skill.GetStringColumn(__uSkillID, me.AttributeType, TypeSKILL.SKILL.SKILLPREFABNAME);                
            }
            else
            {
                _sBundleName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(__uSkillID, FieldSkillMonster.FIELD.SKILLBUNDLENAME);               
                _sPrefabName = ClientTableDataBaseDefine.Skill_Monster.GetStringColumn(__uSkillID, FieldSkillMonster.FIELD.SKILLPREFABNAME);
            }

            // Unlike CreateSkillFxSet, the names go to the loader whether they are empty or not.
            yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_sBundleName, _sPrefabName,
                                                                                                           __function, (int)_skillID,
                                                                                                           SafeInstantiater.InstantiateType.None,
                                                                                                           true, ABLoadingType.None));

            SkillBase _createExtraMotion = me.GetExtraMotion(_skillID);
            if (_createExtraMotion)
            {
                _createExtraMotion.uSkillID = _originSkillID;
            }
        }

        yield break;
    }

    /// <summary>
    /// 생성된 스킬프리팹을 스킬로 초기화
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="_skillID"></param>
    public SkillBase SetSkillBase(Object _obj, int _skillID)
    {
        // Returns null before Init has run. The cast below throws InvalidCastException for an
        // object that is not a GameObject.
        if (me == null)
        {
            return null;
        }

        // Writes currentSkill as a side effect, so after each creation the newest skill is the
        // current one.
        currentSkill = ((GameObject)_obj).GetComponent<SkillBase>();

        if (currentSkill)
        {
            currentSkill.uSkillID = (uint)_skillID;
            currentSkill.transform.parent = me.Trans;
            // When the skill data fails to initialise, it returns null before registration, so the
            // skill is not added to the unit's list.
            if (!currentSkill.InitSkillData(me))
                return null;

            // Registered under its animation name, the same list ChangeCurrentSkill and
            // IsCastingSkill walk.
            me.AddSkillObjectList(currentSkill.animName, currentSkill);           
        }

        return currentSkill;
    }

    /// <summary>
    /// Same steps as SetSkillBase, with two differences: it leaves currentSkill alone, and it
    /// registers the skill as an extra motion whatever InitSkillData returns.
    /// </summary>
    public SkillBase SetExtraMotionSkillBase(Object _obj, int _skillID)
    {
        if (me == null)
        {
            return null;
        }

        SkillBase _skill = ((GameObject)_obj).GetComponent<SkillBase>();
        if (_skill)
        {
            _skill.uSkillID = (uint)_skillID;
            _skill.transform.parent = me.Trans;
        
            _skill.InitSkillData(me);

            me.AddExtraMotionSkill(_skill);

        }

        return _skill;
    }

	/// <summary>
	/// The loader gets true only when a SkillBase was found and initialised.
	/// </summary>
	protected bool CallbackCreateSkillPrefab(Object _obj, int _skillID)
	{
        SkillBase _skill = SetSkillBase(_obj, _skillID);
        if (_skill)
        {    
            return true;
        }
        else
        {
            return false;
        }
	}

    /// <summary>
    /// 생성된 스킬프리팹을 스킬로 초기화 (단, 기존의 스킬에 추가로 모션을 붙일 수 있는 스킬을 만들 때를 위해)
    /// </summary>
    /// <param name="_obj"></param>
    /// <param name="_skillID"></param>
	protected bool CallbackCreateExtraMotionPrefab(Object _obj, int _skillID)
	{
        // Extra motions get the basic-attack flags because StartBaseAttack swaps them in for its
        // current skill against adjacent targets.
        SkillBase _skill = SetExtraMotionSkillBase(_obj, _skillID);
        if (_skill != null)
        {
            _skill.type = Hero_Skill.FLAG.MAX;
            _skill.battleButtonSlot = Hero_Skill_Slot.FLAG.BASIC_ATTACK;
        }
        else
        {
            return false;                    
        }

        return true;
	}

    /// <summary>
    /// The table values are cast to byte, so each must fit in 0 to 255 or it wraps; for example 300
    /// becomes 44. After the range the core takes pick type, group type, cast turn, cool turn and use
    /// count, in that order (its target searches read the group type).
    /// </summary>
    protected void BattleCoreDllAddSkill(SkillBase _skill)
    {
        // Heroes and monsters both register through AddHeroSkill; only the table the columns come
        // from and the follow-up setting call differ. The cool turn, projectile time and
        // hit-animation values are passed without a byte cast.
        uint _uSkillID = _skill.uSkillID;
        if (me.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.NONE)
        {
            TypeATTRIBUTE.ATTRIBUTE _eAttribute = me.AttributeType;

            DllBattleCore.Core.AddHeroSkill(me.battleId,
                                    (int)_uSkillID,													// SkillID
                                    (byte)_skill.skillRangeType,									// SkillRangeType
                                    (byte)_skill.skillRangeDistance,                                // SkillRangeDistance
                                    (byte)_skill.skillPickType,                                     // pickType
                                    (byte)_skill.skillGroupType,                                    // groupType
                                    (byte)ClientTableDataBaseDefine.Skill.GetIntColumn(_uSkillID, _eAttribute, TypeSKILL.SKILL.CASTINGTURN),
                                    _skill.maxSkillCoolTurn,
                                    (byte)ClientTableDataBaseDefine.Skill.GetIntColumn(_uSkillID, _eAttribute, TypeSKILL.SKILL.MAXSKILLUSECOUNT),
                                    ClientTableDataBaseDefine.Skill.GetIntColumn(_uSkillID, _eAttribute, TypeSKILL.SKILL.PROJECTILETIME),
                                    ClientTableDataBaseDefine.Skill.GetIntColumn(_uSkillID, _eAttribute, TypeSKILL.SKILL.HITANIMIDNTIFY));
            // The unit is updated from the skill only after the core knows about it.
            me.SettingDllSkill(_skill);
        }
        else
        {                        
            DllBattleCore.Core.AddHeroSkill(me.battleId,
                                            (int)_uSkillID,                                                 // SkillID
                                            (byte)_skill.skillRangeType,                                    // SkillRangeType
                                            (byte)_skill.skillRangeDistance,                                // SkillRangeDistance
                                            (byte)_skill.skillPickType,                                     // pickType
                                            (byte)_skill.skillGroupType,                                    // groupType
                                            (byte)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(_uSkillID, FieldSkillMonster.FIELD.CASTINGTURN),
                                            _skill.maxSkillCoolTurn,
                                            (byte)ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(_uSkillID, FieldSkillMonster.FIELD.MAXSKILLUSECOUNT),
                                            ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(_uSkillID, FieldSkillMonster.FIELD.PROJECTILETIME),
                                            ClientTableDataBaseDefine.Skill_Monster.GetIntColumn(_uSkillID, FieldSkillMonster.FIELD.HITANIMIDNTIFY));
            
            me.SettingDllMonsterSkill(_skill);
        }
    }

    /// <summary>
    /// Returns false while the model is hidden, so a hidden unit never finishes its action here.
    /// </summary>
    public bool UpdateCheckSkillState()
    {
        if (!me.model.IsShow())
            return false;

        // On a normal skill it waits while the animation component is missing or playing and the
        // unit is still in the Attack state. Once past that, it forces the idle animation on every
        // frame that reaches this point, even if a camera or hit check below then holds the result
        // back.
        if (onEventPlay == false)
        {
            // 스킬 애니가 끝나고 & 카메라가 종료됐을 때만
            if (me.modelAnimation == null || me.modelAnimation.isPlaying == true)
            {
                if (me.State == UnitBase.UnitState.Attack) 
                    return false;
            }

            me.DoIdle(0.1f, "battlestand");
        }
        else
        {
            // 스킬 애니가 끝나고 & 카메라가 종료됐을 때만
            if (me.modelAnimation == null || me.modelAnimation.isPlaying == true)
            {
                // During an event it waits only while one of these phase or respawn animations is
                // named as current; any other animation lets the check go on.
                if (me.CurrentAnimationName == "phase02" ||
                    me.CurrentAnimationName == "phase03" ||
                    me.CurrentAnimationName == "phase04" ||
                    me.CurrentAnimationName == "phase05" ||
                    me.CurrentAnimationName == "respawn")
                    return false;
            }
        }

        // Each of the three camera sources can hold the result back, and each is skipped when
        // absent.
        if (skillCameraPlayer != null && skillCameraPlayer.IsAllCameraWorkEnd() == true)
            return false;

        if (skillCameraPlayerOrtho != null && skillCameraPlayerOrtho.IsPlaying() == true)
            return false;

        if (me.model.GetCameraAnimationController() != null && me.model.GetCameraAnimationController().IsPlay() == true)
            return false;

        // The hit flag is checked last. For a projectile skill it starts false and blocks the end
        // until it is set through the public setter.
        if (endSkillHit == false)
            return false;

        // Clearing both flags makes this succeed once, so Update runs a single end path per skill.
        endSkillHit = false;
        checkUpdate = false;

        return true;
    }

    /// <summary>
    /// Entries whose wSkillIndex matches no skill are skipped.
    /// </summary>
    public void InitNetSkillInfo()
    {
        SkillBase _skill = null;

        for (int i = 0; i < networkSkillInfos.Length; ++i)
        {
            _skill = me.GetSkill((uint)networkSkillInfos[i].wSkillIndex);

            if (_skill)
            {
                _skill.remainSkillCoolTurn = networkSkillInfos[i].byCoolTurn;
                _skill.byUseCount = networkSkillInfos[i].byUseCount;
            }
        }
    }

    /// <summary>
    /// Counts each matching skill's remaining cool turn down by one, never below zero: 2 becomes 1,
    /// and 0 stays 0. It then writes the cool turn and the current use count back into the network
    /// record.
    /// </summary>
    public void UpdateNetSkillInfo()
    {
        SkillBase _skill = null;

        int _currentCoolTurn = 0;
        for (int i = 0; i < networkSkillInfos.Length; ++i)
        {
            _skill = me.GetSkill((uint)networkSkillInfos[i].wSkillIndex);
            
            if (_skill)
            {
                _currentCoolTurn = _skill.remainSkillCoolTurn;
                _currentCoolTurn = Mathf.Max(_currentCoolTurn - 1, 0);

                // 스킬 사용 쿨 턴 갱신
                _skill.remainSkillCoolTurn = (byte)_currentCoolTurn;
                networkSkillInfos[i].SetCoolTurn(_skill.remainSkillCoolTurn);
                networkSkillInfos[i].SetUseCount(_skill.byUseCount);
            }
        }
    }

    /// <summary>
    /// Calls made after the battle phase reaches End are ignored. Both a current skill and a target
    /// tile are needed; otherwise the turn ends at once and an error is reported.
    /// </summary>
    public virtual void OnSkill()
    {
        if (BattleController.Phase >= BattlePhase.End)
        {
            return;
        }

        if (me == null)
        {
            return;
        }
       
        if (currentSkill && BattleController.skillTargetTile)
        {
            // In test battles a player-controlled unit starts the core damage process directly. An
            // AI unit first recomputes its targets and asks the core for its AI skill. Either way
            // the test controller then receives the same action a server would.
            if (StageManager.BattleType == ClientGameDefine.BattleType.Test)
            {
                // 테스트 모드 매니저 쪽에서 함수 호출 할 수 있도록 설정
                // 현재 내 챕터 일 턴의 선택 스킬
                if (!DllBattleCore.Core.IsAIController(me.battleId))
                {
                    DllBattleCore.Core.StartDamageProcess(me.battleId, (int)currentSkill.uSkillID, BattleController.skillTargetTile.idx);
                }
                else
                {
                    //AI유닛이 플레이어 유닛을 찾지 못했을 때.
                    DllCheckTarget();
                    // An AI self-pick skill that found no targets gives up the turn before any
                    // packet is sent.
                    if (currentSkill.skillPickType == TypeSKILLPICKTYPE.SKILL_PICK_TYPE.SKILL_PICK_TYPE_SELF &&
                        BattleController.skillTargetLists.Count == 0)
                    {
                        StartCoroutine(me.EndTurn(true));
                        return;
                    }

                    DllBattleCore.Core.GetUpdateAIAttackSkillId(me.battleId);
                }

                // 테스트 모드에서 백엔드처럼 동작하는 테스트 매니저에 패킷을 보낸다.
                // 웹 통신으로 서버로 패킷을 보낸 후 받는 것과 동일한 방식 유지
                TestBattleController.RecvBattleActionTestTool(me.battleId, (int)currentSkill.uSkillID, (ushort)BattleController.skillTargetTile.idx);
            }

            // A self-pick skill with an empty target list ends the turn without playing anything.
            if (currentSkill.skillPickType == TypeSKILLPICKTYPE.SKILL_PICK_TYPE.SKILL_PICK_TYPE_SELF &&
                BattleController.skillTargetLists.Count == 0)
            {
                StartCoroutine(me.EndTurn(true));
                return;
            }

			// Uses the skill only while uses remain. For example, byUseCount 1 with byMaxUseCount
			// 2 goes to 2, the cool turn resets to its maximum and the skill starts. At 2 of 2
			// this method neither starts the skill nor ends the turn.
			if (currentSkill.byUseCount < currentSkill.byMaxUseCount)
			{
                currentSkill.byUseCount++;
				currentSkill.remainSkillCoolTurn = currentSkill.maxSkillCoolTurn;				
				// The basic attack starts at once. Other skills get a 2-second value that only
				// sets the skill-name display; the StartSkill coroutine itself waits a fixed 0.5
				// seconds.
				if (currentSkill.battleButtonSlot == Hero_Skill_Slot.FLAG.BASIC_ATTACK)
				{
					StartBaseAttack();
				}
				else
				{
					StartCoroutine(StartSkill(2f));
				}
			}
        }
        else
        {
            // 스킬 액션 종료
            StartCoroutine(me.EndTurn(true));

            // Reports through Bugsnag with the unit's name and unique ID so the missing skill or
            // target can be traced.
            Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : unit = {1}, uniqueID = {2}", "Hana Error Skill is null!!!", me.name, me.uniqueId)));
        }

        // The target window is hidden on every path that gets past the early returns.
        BattleUI.ShowTargetUnitWindow(false, null, null);
    }


    /// <summary>
    /// Start Event 가 없는 스킬이 Mez 스킬 인경우 AE_MezStart 가 없어도
    /// Mez 처리를 하게 하기 위해 이벤트 여부 체크
    /// </summary>
    private void CheckMezStartEvent()
    {
        // A negative value means the clip has not been checked yet. The value becomes 0, then 1 if
        // the skill's clip carries an AE_MezStart event, so the scan runs only once per skill. A
        // missing clip leaves it at 0.
        if((currentSkill) && (currentSkill.mezAnimationEvent < 0))
        {
            currentSkill.mezAnimationEvent = 0;//없다치고 세팅해 본다

            //있으면 있다 세팅
            AnimationClip clip = me.modelAnimation.GetClip(currentSkill.animName);
            if (clip)
            {
                AnimationEvent[] events = clip.events;
                for (int i = 0; i < events.Length; ++i)
                {
                    if (events[i].functionName == "AE_MezStart")
                    {
                        currentSkill.mezAnimationEvent = 1;
                        break;
                    }
                }
            }
        }
    }

    // 이벤트 보스 진행 시 날라오는 스킬
    public float StartEvent(SkillBase _event)
    {
        // Writes the field directly, so the setter's flag reset is skipped and the flags are set
        // by hand below. The return value is the animation length from PlayAnimation, which lets
        // the caller time the event.
        currentSkill = _event;
        me.State = UnitBase.UnitState.Attack;

        float _animLength = 0f;

        if (Camera.main != null)
        {
            if (skillCameraPlayer == null)
            {
                skillCameraPlayer = Camera.main.gameObject.GetComponent<SkillCameraPlayer>();
            }

            if (skillCameraPlayerOrtho == null)
            {
                skillCameraPlayerOrtho = Camera.main.gameObject.GetComponent<SkillCameraPlayerOrtho>();
            }
        }
      
        // 이벤트 보스가 날라오는 스킬 액션에선 타겟을 적용하지 않고 카메라 모션한다.        
        onEventPlay = true;
        // onEventPlay makes Update finish through EndBattelEvent instead of EndSkill.
        checkUpdate = true;
        endSkillHit = true;

        if (_event.effectSet.projectileEffect.Length > 0)        
            endSkillHit = false;

        BattleController.Instance.marker.DisableMarker();
        _animLength = me.PlayAnimation(_event.animName, 0f);
        
        me.model.SetSkill(_event.gameObject);
        me.attackHitCount = _event.hitCount;
        me.shootCount = 0;

        _event.OnSkillStart();

        return _animLength;
    }

    public void EndBattelEvent()
    {
        // Restores the time scale to battle speed, returns the unit to idle, clears the current
        // skill and hands control back to the battle controller with the UI shown.
        Time.timeScale = BattleController.battleSpeed;
        onEventPlay = false;
        me.DoIdle(0.1f, "battlestand");
        if (me.model != null)
            me.model.OnSkillEnd();

        currentSkill = null;
        BattleUI.ShowUI(true);
        BattleController.Instance.RestoreBattleState();
    }

    private void StartBaseAttack()
    {
        if (me == null)
        {
            StartCoroutine(me.EndTurn(true));
        }

		UnitBase _attackTarget = BattleController.skillTargetTile.tileOnUnit;
		if (_attackTarget)
		{
			BattleController.PlayFocus(_attackTarget.GetLinkNode(ClientGameDefine.LinkNode.Link_Damage).position, true);
			
			// The y component is zeroed so the unit turns only on the ground plane. When both
			// units share a position the direction is zero and the facing is left as it was.
			Vector3 _seeDir = _attackTarget.Trans.position - me.Trans.position;
			_seeDir.y = 0;
			_seeDir.Normalize();
			
			if (_seeDir != Vector3.zero)
			{
				me.Trans.forward = _seeDir;
			}

			// Against a target at distance 1 or less, the extra motion registered for this skill's
			// ID, if any, replaces currentSkill. The animation and hit data below then come from
			// that motion, while the use count was already charged to the original skill.
			int _distance = DllBattleCore.Core.GetTileDistance(me.currentTile.idx, _attackTarget.currentTile.idx);
			if (_distance <= 1)
            {
                SkillBase _extraMotionSkill = me.GetExtraMotion(currentSkill.uSkillID);
				if (_extraMotionSkill)
				{
					currentSkill = _extraMotionSkill;
				}
			}
		}

        BattleController.Instance.attackMarker.HideDirectionAttackTarget();

        me.PlayAnimation(currentSkill.animName, 0f);
        
        me.model.SetSkill(currentSkill.gameObject);
        
        CheckMezStartEvent();
    
        // These are the same end-of-action flags StartSkill sets, but here there is no wait and no
        // OnSkillStart call.
        checkUpdate = true;
        endSkillHit = true;

        if (currentSkill.effectSet.projectileEffect.Length > 0)        
            endSkillHit = false;

        me.attackHitCount = currentSkill.hitCount;
        me.shootCount = 0;
    }

    /// <summary>
    /// The camera players are looked up here because UpdateCheckSkillState reads them after the
    /// animation starts.
    /// </summary>
    private IEnumerator StartSkill(float startDelay)
    {
        if (me == null)
        {
            StartCoroutine(me.EndTurn(true));
        }

        if (Camera.main != null)
        {
            if (skillCameraPlayer == null)
            {
                skillCameraPlayer = Camera.main.gameObject.GetComponent<SkillCameraPlayer>();
            }

            if (skillCameraPlayerOrtho == null)
            {
                skillCameraPlayerOrtho = Camera.main.gameObject.GetComponent<SkillCameraPlayerOrtho>();
            }
        }

        // 스킬 발동 시 스킬 이름 표시
        BattleUI.Instance.DisplayUseSkillName(currentSkill.skillName, startDelay);
        
        // Target choice falls back from the unit on the tile, to the first entry of the target
        // list, to a camera focus on the empty tile itself. If the list's first entry is null, no
        // focus happens.
        if (BattleController.skillTargetTile)
        {
            UnitBase attackTarget = BattleController.skillTargetTile.tileOnUnit;
            if (attackTarget == null)
            {
                if (BattleController.skillTargetLists.Count > 0)
                {
                    if (BattleController.skillTargetLists[0])
                    {
                        attackTarget = BattleController.skillTargetLists[0];
                    }
                }
                else
                {
                    BattleController.PlayFocus(BattleController.skillTargetTile.trans.position, true);
                }
            }

            if (attackTarget)
            {
                Vector3 seeDir = attackTarget.Trans.position - me.Trans.position;
                seeDir.y = 0;
                seeDir.Normalize();

                if (seeDir != Vector3.zero)
                {
                    me.Trans.forward = seeDir;
                }

                // 타겟이 존재할 경우 원한다면 타겟을 바라볼수 있게 카메라를 구성해 볼 수 있다.
                if (attackTarget != null && currentSkill.skillRangeType != TypeSKILLUSEAREA.SKILL_USE_AREA.SCAN_CROSS)
                {
                    BattleController.PlayFocus(attackTarget.GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, false);
                }
                else
                {
                    BattleController.PlayFocus(me.GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, true);
                }
            }
        }

        me.HideAllRange();
        BattleController.Instance.attackMarker.AllDisable();
           
        // The flags are set only after this wait, so Update's polling starts together with the
        // animation.
        yield return new WaitForSeconds(0.5f);

        checkUpdate = true;
        endSkillHit = true;

        if (currentSkill.effectSet.projectileEffect.Length > 0)        
            endSkillHit = false;
        
        BattleController.Instance.marker.DisableMarker();
        me.PlayAnimation(currentSkill.animName, 0f);
        me.model.SetSkill(currentSkill.gameObject);
        
        CheckMezStartEvent();
       
        me.attackHitCount = currentSkill.hitCount;
        me.shootCount = 0;

        currentSkill.OnSkillStart();
    }

    /// <summary>
    /// Restores the time scale to battle speed, removes any vertical tilt from the facing, returns
    /// to idle and clears the current skill before the unit checks for its end action.
    /// </summary>
    public void EndSkill()
    {
        Time.timeScale = BattleController.battleSpeed;
        
        Vector3 seeDir = me.Trans.forward;
        seeDir.y = 0;
        me.Trans.forward = seeDir;
        me.DoIdle(0.1f, "battlestand");

        if (me.model != null)
            me.model.OnSkillEnd();

        currentSkill = null;
        me.CheckEndAction(0);
    }

    /// <summary>
    /// Returns true when any ACTIVE01 or ACTIVE02 skill still has cast turns remaining.
    /// </summary>
    public bool IsCastingSkill()
    {
        var skillListEnumerator = me.skillObjectListEnumerator;
        while (skillListEnumerator.MoveNext())
        {
            if (skillListEnumerator.Current.Value.type == Hero_Skill.FLAG.ACTIVE01 ||
                skillListEnumerator.Current.Value.type == Hero_Skill.FLAG.ACTIVE02)
            {
                if (skillListEnumerator.Current.Value.remainSkillCastTurn > 0)
                    return true;
            }
        }

        return false;
    }

    private IEnumerator ShowDamageFont()
    {
        // WaitForSeconds uses scaled time, so after the scale is set to battle speed the total
        // 1.5-second wait takes 0.75 real seconds at speed 2.
        Time.timeScale = BattleController.battleSpeed;
        
        Vector3 seeDir = me.Trans.forward;
        seeDir.y = 0;
        me.Trans.forward = seeDir;
        me.DoIdle(0.1f, "battlestand");

        if (me.model != null)
            me.model.OnSkillEnd();
        
        // The skill is kept locally because currentSkill is cleared before the damage message is
        // sent.
        SkillBase tmpSkill = currentSkill;
        currentSkill = null;

        // 카메라 돌아올때까지 기다림
        float cameraRestoreTime = 0.5f;
        yield return new WaitForSeconds(cameraRestoreTime);


        float damageFontShowTime = 1f;
        me.attackHitCount = 1;

        // The flag is forced to true for the OnHitDamage message and then restored, so the skill's
        // own setting is unchanged afterwards. Sending with DontRequireReceiver raises no error
        // when nothing handles the message.
        bool showHittingDamageFont = tmpSkill.showHittingDmgFont;
        if (tmpSkill.showHittingDmgFont == false)
            tmpSkill.showHittingDmgFont = true;

        tmpSkill.SendMessage("OnHitDamage", 0, SendMessageOptions.DontRequireReceiver);
        tmpSkill.showHittingDmgFont = showHittingDamageFont;
        yield return new WaitForSeconds(damageFontShowTime);

        me.CheckEndAction(0f);
    }

    /// <summary>
    /// Shows the move tiles and attack tiles the core returns for this skill. Units with
    /// applyMoveRange 0 show no move tiles. By group type, ALLY uses team colors, MYSELF_ALLY_ENEMY
    /// changes only the move color, and other groups use the enemy colors.
    /// </summary>
    public void DllShowAddSkillRange()
    {
        if (currentSkill == null)
            return;

        if (StageManager.Mode != SceneMode.SkillTest && BattleController.Phase >= BattlePhase.End)
        {
            return;
        }
        
        int _currentSkillID = (int)currentSkill.uSkillID;        
        List<int> _moveTileIdx = new List<int>();
        List<int> _attackTileIdx = new List<int>();

        DllBattleCore.Core.GetMoveAttackTileIdxs(me.battleId, _currentSkillID, ref _moveTileIdx, ref _attackTileIdx);

        if (me.Movement && me.Movement.applyMoveRange == 0)
        {
            _moveTileIdx.Clear();
        }
      
        TileColorType _moveColor = TileColorType.MoveRange;
        TileColorType _attackColor = TileColorType.AddAttackRangeEnemy;

        if (currentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALLY)
        {
            _moveColor = TileColorType.MoveRangeTeam;
            _attackColor = TileColorType.AddAttackRangeTeam;
        }
        else if (currentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.MYSELF_ALLY_ENEMY)
        {
            _moveColor = TileColorType.MoveRangeAll;
        }

        int _addAttackTileRetsCount = _moveTileIdx.Count;
        MapNavTile _range = null;
        for (int i = 0; i < _addAttackTileRetsCount; ++i)
        {
            //타일 컬러 칠하고
            _range = BattleController.Instance.mapNav.GetTile(_moveTileIdx[i]);

            if (showTile)
            {
                _range.EnableTile(me, _moveColor);
            }
            
            // Move tiles are appended to the movement component's queue, which this method never
            // clears.
            if (me.Movement)
                me.Movement.canMoveTile.Enqueue(_range);
        }

        _addAttackTileRetsCount = _attackTileIdx.Count;        

        int _currentIdx = me.currentTile.idx;
        int _targetIdx = 0;

        int _skillRange = currentSkill.GetSkillRange();

        for (int i = 0; i < _addAttackTileRetsCount; ++i)
        {
            //타일 컬러 칠하고
            _range = BattleController.Instance.mapNav.GetTile(_attackTileIdx[i]);

            _targetIdx = DllBattleCore.Core.GetTileDistance(_currentIdx, _attackTileIdx[i]);

            // Only player units gather targets here. IsAttackClient returns -1 for a unit the
            // skill cannot hit, and the group type then filters the unit by side. This runs before
            // the skip check below, so a unit on a move tile can still become a target.
            if ((me.ObjectType == ClientGameDefine.ObjectType.Player) && _range.tileOnUnit != null)
            {
                // 공격 대상을 리스트에 추가
                int _battleIndex = DllBattleCore.Core.IsAttackClient(
                                                    me.battleId,
                                                    _range.tileOnUnit.battleId,              // 이미 _addAttackTileRets[i] 에 베틀아이디가 있음
                                                    _currentSkillID);

                if (_battleIndex != -1)
                {
                    if (currentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ENEMY)
                    {
                        if (me.ObjectType != _range.tileOnUnit.ObjectType)
                        {
                            BattleController.AddSkillTargetLists(_range.tileOnUnit);
                        }
                    }
                    else if (currentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALLY)
                    {
                        if (me.ObjectType == _range.tileOnUnit.ObjectType)
                        {
                            BattleController.AddSkillTargetLists(_range.tileOnUnit);
                        }
                    }
                    else
                    {
                        BattleController.AddSkillTargetLists(_range.tileOnUnit);
                    }
                }
            }

            // Tiles already shown as move tiles are not repainted or queued a second time.
            if (me.Movement && me.Movement.canMoveTile.Contains(_range))
            {
                continue;
            }

            if (showTile)
            {
                // _targetIdx holds a tile distance. A unit-occupied tile within move range is
                // painted in the move color. For example, with applyMoveRange 2, an occupied tile
                // at distance 2 gets the move color and one at distance 3 the attack color.
                if (_range.tileOnUnit && me.Movement != null && _targetIdx <= me.Movement.applyMoveRange)
                {
                    _range.EnableTile(me, _moveColor);                                        
                }
                else
                {
                    _range.EnableTile(me, _attackColor);                    
                }
            }
   
            moveRangeAddAttackRange.Enqueue(_range);
        }
    }

    public void DllCheckTarget()
    {
        if (currentSkill == null)
            return;

        if (StageManager.Mode != SceneMode.SkillTest && BattleController.Phase >= BattlePhase.End)
        {
            return;
        }

        int _currentSkillID = (int)currentSkill.uSkillID;        
        List<int> _addAttackTileRets = new List<int>();
        List<int> _skillFxTileIdxList = new List<int>();        
        List<int> _ExtraSkillTileIdxList = new List<int>();
        
        TileColorType _attackColor = TileColorType.AddAttackRangeEnemy;
        TileColorType _skillColor = TileColorType.AttackRangeDirection;

        // The side to target: ALLY targets the unit's own side, MYSELF_ALLY_ENEMY keeps None (any
        // side), and all other groups target Player, or Enemy when the caster is a Player.
        ClientGameDefine.ObjectType targetType = ClientGameDefine.ObjectType.None;
        int tileOnUnitBattleIndex = -1;
        int _targetBattleId = 0;
        
        if (currentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.ALLY)
        {
            _attackColor = TileColorType.AddAttackRangeTeam;
            _skillColor = TileColorType.BuffRangeDirection;
            targetType = me.ObjectType;
        }
        else if(currentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.MYSELF_ALLY_ENEMY)
        {
            _attackColor = TileColorType.AddAttackRangeAll;
            _skillColor = TileColorType.AllSkillRangeDirection;
        }
        else
        {
            targetType = me.ObjectType == ClientGameDefine.ObjectType.Player 
                ? ClientGameDefine.ObjectType.Enemy 
                : ClientGameDefine.ObjectType.Player;
        }


        // The chosen tile is kept only if the unit on it is on the target side, or any side is
        // allowed, or the skill picks tiles, and the core accepts the hit. A tile without a unit
        // is kept as is but leaves the index at -1.
        if (BattleController.skillTargetTile && BattleController.skillTargetTile.tileOnUnit)
        {
            if (targetType == BattleController.skillTargetTile.tileOnUnit.ObjectType ||
                targetType == ClientGameDefine.ObjectType.None || 
                currentSkill.skillPickType == TypeSKILLPICKTYPE.SKILL_PICK_TYPE.SKILL_PICK_TYPE_TILE)
            {
                _targetBattleId = BattleController.skillTargetTile.tileOnUnit.battleId;
                tileOnUnitBattleIndex = DllBattleCore.Core.IsAttackClient(me.battleId, _targetBattleId, _currentSkillID);

                if (tileOnUnitBattleIndex == -1)
                {
                    BattleController.skillTargetTile = null;
                }
            }
            else
            {
                BattleController.skillTargetTile = null;
            }
        }

        canSkillFxTile.Clear();
        canAttackTile.Clear();

        // The area comes from one of three sources. An accepted target gives the area around that
        // unit. A tile-pick skill gives a ground area from the target tile, or the caster's own
        // tile, in the facing direction. Otherwise the core's SearchTarget picks a unit (-1 when
        // none) and the target tile moves to it; with no unit found, the area lies ahead in the
        // facing direction.
        if (tileOnUnitBattleIndex != -1)
        {
            DllBattleCore.Core.GetTargetAttackAreaTileIdxs(me.battleId, _currentSkillID, 
                                                            _targetBattleId,
                                                            ref _addAttackTileRets, 
                                                            ref _skillFxTileIdxList,
                                                            ref _ExtraSkillTileIdxList);
        }
        else
        {
            if (currentSkill.skillPickType == TypeSKILLPICKTYPE.SKILL_PICK_TYPE.SKILL_PICK_TYPE_TILE)
            {
                byte _direction = GetAttackDirection();

                if (BattleController.skillTargetTile == null)
                {
                    BattleController.skillTargetTile = me.currentTile;
                }

                DllBattleCore.Core.GetGroundAttackAreaTileIdxs(me.battleId, BattleController.skillTargetTile.idx, _currentSkillID, _direction,
                                                    ref _addAttackTileRets,
                                                    ref _skillFxTileIdxList,
                                                    ref _ExtraSkillTileIdxList);
            }
            else
            {
                int selectedTarget = DllBattleCore.Core.SearchTarget(me.battleId,
                                                    me.currentTile.idx,
                                                    _currentSkillID);

                if (selectedTarget > -1)
                {
                    DllBattleCore.Core.GetTargetAttackAreaTileIdxs(me.battleId, _currentSkillID,
                                                            selectedTarget,
                                                            ref _addAttackTileRets,
                                                            ref _skillFxTileIdxList,
                                                            ref _ExtraSkillTileIdxList);

                    UnitBase selectedUnit = BattleController.GetBattleUnitFromBattleID(selectedTarget);
                    if (selectedUnit)
                    {
                        BattleController.skillTargetTile = selectedUnit.currentTile;
                    }
                }
                else
                {                    
                    byte _direction = GetAttackDirection();
                    
                    DllBattleCore.Core.GetAttackAreaTileIdxs(me.battleId, _currentSkillID, _direction, ref _addAttackTileRets, ref _skillFxTileIdxList, ref _ExtraSkillTileIdxList);             
                }               
            }
        }

        // 공격 표시
        int _addAttackTileRetsCount = _addAttackTileRets.Count;
        MapNavTile _range = null;
        bool _existTarget = false;

        // Every attack tile is painted and queued. If the target tile is not among them, it is
        // cleared below.
        for (int i = 0; i < _addAttackTileRetsCount; i++)
        {
            //타일 컬러 칠하고
            _range = BattleController.Instance.mapNav.GetTile(_addAttackTileRets[i]);
            
            if (showTile == true)
            {
                _range.EnableTile(me, _attackColor);                
            }
         
            canAttackTile.Enqueue(_range);

            if (_range == BattleController.skillTargetTile)
            {
                _existTarget = true; 
            }
        }        

        if (_existTarget == false)
        {
            BattleController.skillTargetTile = null;            
        }

        // 실제 스킬 표시
        _addAttackTileRetsCount = _skillFxTileIdxList.Count;
        // Effect tiles are painted and queued. Units on them that the core accepts and that are on
        // the target side (any side for MYSELF_ALLY_ENEMY) join the target list.
        for (int i = 0; i < _addAttackTileRetsCount; ++i)
        {
            //타일 컬러 칠하고
            _range = BattleController.Instance.mapNav.GetTile(_skillFxTileIdxList[i]);
            
            if (showTile)
            {
                _range.EnableTile(me, _skillColor);
            }

            if (_range.tileOnUnit)
            {
                // 스킬 타겟이 되었는지 판별
                tileOnUnitBattleIndex = DllBattleCore.Core.IsAttackClient(
                                                    me.battleId,
                                                    _range.tileOnUnit.battleId,              // 이미 _addAttackTileRets[i] 에 베틀아이디가 있음
                                                    _currentSkillID);

                if (tileOnUnitBattleIndex != -1)
                {                    
                    if (currentSkill.skillGroupType == TypeSKILLGROUPTYPE.SKILL_GROUP_TYPE.MYSELF_ALLY_ENEMY)
                    {
                        BattleController.AddSkillTargetLists(_range.tileOnUnit);
                    }
                    else
                    {
                        if (_range.tileOnUnit.ObjectType == targetType)
                        {
                            BattleController.AddSkillTargetLists(_range.tileOnUnit);
                        }
                    }
                }
            }
          
            canSkillFxTile.Enqueue(_range);
        }

        // 선택한 타겟이 없을 때
        if (BattleController.skillTargetTile == null && BattleController.skillTargetLists.Count > 0)
        {
            BattleController.skillTargetTile = BattleController.skillTargetLists[0].currentTile;
        }

        me.SeeTarget();
    }

    /// <summary>
    /// 표시된 범위 타일 숨김
    /// </summary>
    public void HideAttackRange()
    {
        // Starts the coroutine so the caller does not wait for the fade.
        StartCoroutine(HideAttackRangeCoroutine());
    }

    /// <summary>
    /// 표시된 범위 타일 숨김 : Coroutine
    /// </summary>
    public IEnumerator HideAttackRangeCoroutine()
    {
        // Reverses the tweens of all three queues, waits 0.1 seconds of scaled time, then disables
        // and empties whatever the queues hold at that moment.
        Queue<MapNavTile>.Enumerator _iter = canAttackTile.GetEnumerator();
        while (_iter.MoveNext())
        {
            _iter.Current.tween.PlayReverse();
        }

        _iter = canSkillFxTile.GetEnumerator();
        while (_iter.MoveNext())
        {
            _iter.Current.tween.PlayReverse();
        }

        _iter = moveRangeAddAttackRange.GetEnumerator();
        while (_iter.MoveNext())
        {
            _iter.Current.tween.PlayReverse();
        }

        yield return new WaitForSeconds(0.1f);

        ClearAttackRangeTiles();
    }

    public void ClearAttackRangeTiles()
    {
        // The count is read before the loop because each Dequeue shrinks the queue; every tile
        // present at the start is disabled.
        int _attackRangeCount = canAttackTile.Count;
        for (int i = 0; i < _attackRangeCount; ++i)
        {
            canAttackTile.Dequeue().DisableTile();
        }

        canAttackTile.Clear();

        _attackRangeCount = canSkillFxTile.Count;
        for (int i = 0; i < _attackRangeCount; ++i)
        {
            canSkillFxTile.Dequeue().DisableTile();
        }

        canSkillFxTile.Clear();

        _attackRangeCount = moveRangeAddAttackRange.Count;
        for (int i = 0; i < _attackRangeCount; i++)
        {
            moveRangeAddAttackRange.Dequeue().DisableTile();
        }

        moveRangeAddAttackRange.Clear();
    }

    /// <summary>
    /// Maps the facing to 0 (+z), 1 (-z), 2 (-x) or 3 (+x) when the other axis component is under
    /// 0.5 in magnitude. For example, forward (0.2, 0, -0.98) gives 1. A diagonal such as (0.7, 0,
    /// 0.7) matches no case and returns 0.
    /// </summary>
    private byte GetAttackDirection()
    {
        byte _direction = 0;

        float _absForwardX = Mathf.Abs(me.Trans.forward.x);
        float _absForwardZ = Mathf.Abs(me.Trans.forward.z);

        if (me.Trans.forward.z > 0 && _absForwardX < 0.5f)
        {
            _direction = 0;
        }
        else if (me.Trans.forward.z < 0 && _absForwardX < 0.5f)
        {
            _direction = 1;
        }
        else if (me.Trans.forward.x < 0 && _absForwardZ < 0.5f)
        {
            _direction = 2;
        }
        else if (me.Trans.forward.x > 0 && _absForwardZ < 0.5f)
        {
            _direction = 3;
        }

        return _direction;
    }
}
