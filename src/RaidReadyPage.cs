/*
 * Runs the two-player raid lobby screen. A leader and one member each pick three heroes and mark
 * themselves ready, then the leader starts the raid. Shared state lives in RaidManager: team, user
 * count, ready flags and hero lists. This page keeps only a display phase for each side in
 * masterPhase and memberPhase. RefreshAll redraws labels and hero slots from RaidManager,
 * PhaseCheck adjusts the phases from hero counts and ready flags, and ActiveUI shows the buttons
 * and labels for those phases. In ClientGlobalDefine.clientOnly mode actions change RaidManager
 * directly and a test coroutine plays the partner; otherwise they send request packets and show a
 * wait indicator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class RaidReadyPage : RevertiblePage
{
    #region public variable

    public UILabel roomNumberLabel;
    public UILabel raidNameLabel;
    public UILabel monsterNameLabel;
    public UILabel raidObjectLabel;                 // 레이드 내용 (예: 파도를 막아라)
    public UITexture monsterTexture;

    public UIToggle publicButton;
    public UIToggle privateButton;

    public GameObject inviteWindow;
    public GameObject memberWindow;

    // master process
    public UILabel masterLevel;
    public UILabel masterName;
    public UILabel masterGuild;
    public UILabel masterShoesCountLabel;
    public UIGrid masterHeroGrid;            

    public GameObject masterReadyButton;            // 준비하기 버튼
    public GameObject masterResetHeroButton;        // (준비) -> 출전영웅 다시 선택
    public GameObject masterSelectHeroLabel;        // 출전영웅을 선택해주세요
    public GameObject masterSelectingLabel;         // 출전영웅 선택중
    public GameObject masterReadyCompleteLabel;     // 준비완료
  
    public GameObject banButton;                    // 강퇴 버튼           

    // member process
    public UILabel memberLevel;
    public UILabel memberName;
    public UILabel memberGuild;
    public UILabel memberShoesCountLabel;
    public UIGrid memberHeroGrid;

    public GameObject memberReadyButton;            // 준비하기 버튼
    public GameObject memberResetHeroButton;        // (준비) -> 출전영웅 다시 선택
    public GameObject memberSelectHeroLabel;        // 출전영웅을 선택해주세요
    public GameObject memberSelectingLabel;         // 출전영웅 선택중
    public GameObject memberReadyCompleteLabel;     // 준비완료

    public GameObject startButton;                  // 시작하기 버튼(방장만 볼수 있는 버튼)
    
    public GameObject heroList;                     // 보유중인 영숭곡록(영웅선택 전까지 표시, 방장 인원 꽉찬 상태 -> 숨김, 양쪽 준비완료 -> 숨김)
    public GameObject readyToStartLabel;            // 방장 시작버튼 누르기를 대기중...(방장 인원 꽉찬 상태, 멤버 준비완료 상태)
    
    #endregion
    #region reference variable
    public RaidPage RaidPage;
    public RaidInvitePopup invitePopup;
    public BottomHeroList _bottomHeroList;
    public GameObject heroIconPrefab;
    #endregion
    #region private variable
    /// <summary>
    /// Name of the last monster texture asset requested. LoadMonsterTexture compares against it so
    /// that re-enabling the page for the same raid does not reload the image. It starts empty, and
    /// a real asset name never is, so the first enable loads.
    /// </summary>
    private string textureName = string.Empty;

    /// <summary>
    /// Display phase of the leader's side and of the member's side. Only SetMasterPhase and
    /// SetMemberPhase write them, and ActiveUI reads them through SetMasterWindowUI and
    /// SetMemberWindowUI, so a phase change becomes visible only after ActiveUI runs.
    /// </summary>
    private RaidPickPhase masterPhase;
    private RaidPickPhase memberPhase;
    private TeamMember.FLAG playerTeam;             // 유저 자신의 팀 
    /// <summary>
    /// Set by NetInit so that later calls return early.
    /// </summary>
    private bool isNetFuncBinded = false;

    #endregion
    #region MonoBehaviour
    /// <summary>
    /// Initialize runs here rather than in OnEnable, so hero icons are created in the grids once
    /// per object even when the page is shown repeatedly. NetInit is skipped in client-only mode,
    /// where no packets are sent.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Initialize();

        if (ClientGlobalDefine.clientOnly == false)
        {
            NetInit();
        }
    }

    void Initialize()
    {
        // Routes the base page's back and lobby navigation through confirmation popups instead of
        // leaving at once.
        goBackEvent = OnGoBackEvent;
        goToLobbyEvent = OnGoToLobbyEvent;
   
        // A tap on a bottom-list hero goes to OnClickHeroSlot. Scrolling reuses pooled slots, so
        // CheckSelectHeroList reapplies check marks whenever the visible items change.
        _bottomHeroList.SetClickSlotItemCallBack(OnClickHeroSlot);
        _bottomHeroList.SetScrollItemChangeCallBack(CheckSelectHeroList);

        // Puts one hero icon under each existing grid cell, and the name suffix is the cell index:
        // the third cell gets HeroSlot_2. OnClickMasterJoinHero and OnClickMemberJoinHero parse
        // that suffix back into the slot index they send, so renaming the icons breaks those
        // handlers.
        for ( int i = 0; i < masterHeroGrid.GetChildList().Count; ++i)
        {
            GameObject iconSlot = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            iconSlot.name = "HeroSlot_" + i.ToString();
            iconSlot.transform.parent = masterHeroGrid.GetChild(i).transform;
            iconSlot.transform.localPosition = Vector3.zero;
            // After reparenting, zero position and unit scale centre the icon in its cell at the
            // prefab's size.
            iconSlot.transform.localScale = Vector3.one;
        }

        // Same setup for the member's grid. Indices restart at 0, so both grids hold HeroSlot_0
        // onward.
        for ( int i = 0; i < memberHeroGrid.GetChildList().Count; ++i)
        {
            GameObject iconSlot = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
            iconSlot.name = "HeroSlot_" + i.ToString();
            iconSlot.transform.parent = memberHeroGrid.GetChild(i).transform;
            iconSlot.transform.localPosition = Vector3.zero;
            iconSlot.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Runs each time the page is shown. It reloads raid data and resets pick state, so both sides
    /// start from the no-hero phases.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        StartCoroutine(LoadMonsterTexture());

        ISingletonDontDestroy<AcquiredUnitList>.Instance.ReSetSortList(AcquiredUnitList.Condition.NONE, ClientGameDefine.OrederType.Hero, true,0, -1);
    
        // StageID is filled after Reset from the raid table row of RaidID, then SceneID from the
        // stage table row of that StageID, so these three lines must keep this order.
        RaidManager.Reset();
        RaidManager.StageID = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, FieldRaidInfo.FIELD.STAGE_FK);        // 스테이지 키(STAGE.csv 참조)
        StageManager.SceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(RaidManager.StageID, FieldStageInfo.FIELD.SCENE_BUNDLE);
    
        // The local player's own side starts at SelectHero, which shows the pick prompt. The
        // partner's side starts at Selecting, which shows the waiting label.
        if(RaidManager.PlayerTeam == TeamMember.FLAG.LEADER)
        {
            SetMasterPhase(RaidPickPhase.SelectHero);
            SetMemberPhase(RaidPickPhase.Selecting);
        }else
        {
            SetMasterPhase(RaidPickPhase.Selecting);
            SetMemberPhase(RaidPickPhase.SelectHero);
        }

        RefreshAll();
        InitializeTabButton();

        // In client-only mode a coroutine plays the absent partner: a leader gets a simulated
        // member, and a member gets a simulated leader.
        if (ClientGlobalDefine.clientOnly)
        {
            if ( RaidManager.PlayerTeam == TeamMember.FLAG.LEADER)
            {
                StartCoroutine( TestMemberPlayerProcess());
            }else
            {
                StartCoroutine(TestMasterPlayerProcess());
            }
        }
        ISingletonWithPrefab<SoundManager>.Instance.PlayBGM("BGM_Arena_Select_Hero", true);
    }
    #endregion //MonoBehaviour
    #region interface

    /// <summary>
    /// RaidID is padded to three digits. RaidID 7 gives asset Raid_Monster_007 and bundle
    /// ui/raid/raid_monster_007.abd.
    /// </summary>
    IEnumerator LoadMonsterTexture()
    {
        string assetName = "Raid_Monster_" + string.Format("{0:D3}", RaidManager.RaidID);
        if ( textureName == assetName)
        {
            yield break;
        }

        string bundleName = "ui/raid/" + assetName.ToLower() + ".abd";
        // The name is stored before the load finishes. A second enable for the same raid, during
        // or after the load, therefore returns early, even if that load yielded no texture.
        textureName = assetName;
        yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, assetName, OnLoadCompleteMonsterTexture, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.Lobby));
    }

    bool OnLoadCompleteMonsterTexture( UnityEngine.Object obj, string abName)
    {
        // The cast throws if the loaded object is not a Texture2D. A null object leaves the
        // previous texture in place, and the callback returns true in every case.
        Texture2D textureSheet = (Texture2D) obj;
        if ( textureSheet != null )
        {
            monsterTexture.mainTexture = textureSheet;
        }
        return true;
    }

    void InitializeTabButton()
    {
        // Only the value 1 counts as public; any other value selects the private toggle.
        if ( RaidManager.IsPublicRoom == 1)
        {
            publicButton.Set(true);
            privateButton.Set(false);
        }else
        {
             publicButton.Set(false);
            privateButton.Set(true);
        }
    }

    void SetMasterPhase(RaidPickPhase _phase)
    {
        masterPhase = _phase;
    }

    void SetMemberPhase(RaidPickPhase _phase)
    {
        memberPhase = _phase;
    }

    // 입장 표사
    public void ShowInviteWindow(bool _show)
    {
        // The invite window and the member window are mutually exclusive: while the room waits for
        // a second player, the invite window replaces the member panel. Only the leader sees the
        // ban button.
        inviteWindow.SetActive(_show);
        memberWindow.SetActive(!_show);

        if (RaidManager.PlayerTeam == TeamMember.FLAG.LEADER)
        {
            banButton.SetActive(true);
        }else
        {
            banButton.SetActive(false);
        }
    }

    bool IsBothReady()
    {
        // Both RaidManager flags must be set. SetReady sets them and ReadyCancel clears them.
        if ( RaidManager.MasterReady &&
             RaidManager.MemberReady)
        {
            return true;
        }
        return false;
    }

    public override void RefreshAll()
    {
        // Order matters. Labels and hero slots are drawn from RaidManager first and bottom-list
        // check marks follow. PhaseCheck then updates phases from hero counts, and only after that
        // does ActiveUI show controls for those phases. Calling ActiveUI before PhaseCheck would
        // show the old phase.
        base.RefreshAll();

        DisplayRaidInfo();
        
        DisplayMasterInfo();
        DisplayMemberInfo();

        // 이미 선택했던 영웅을 보여준다.
        DisplaySelectHero(TeamMember.FLAG.LEADER);
        DisplaySelectHero(TeamMember.FLAG.MEMBER1);
        
        CheckSelectHeroList();

        PhaseCheck();
        ActiveUI();
    }

    /// <summary>
    /// Hero count moves only the local player's own phase: 1 or 2 heroes give Selecting, and 3 give
    /// PreReady, which shows the ready button. A count of 0, or above 3, leaves the phase
    /// unchanged. A side in ResetHero has already readied, so its phase is kept, and the other side
    /// may be marked Complete instead.
    /// </summary>
    void PhaseCheck()
    {
        // 현재 선택중인 영웅수 
        // 방장/멤버 출전 영웅수
        int masterHeroCount = RaidManager.GetHeroCount(TeamMember.FLAG.LEADER);
        int memberHeroCount = RaidManager.GetHeroCount(TeamMember.FLAG.MEMBER1);

        // user process
        if ( RaidManager.PlayerTeam == TeamMember.FLAG.LEADER)
        {
            if ( masterPhase != RaidPickPhase.ResetHero)
            {
                // Example: a leader with 3 heroes and UserCount 2 goes to PreReady. With UserCount
                // 1 the leader stays in Selecting and gets no ready button from this path.
                if ( masterHeroCount > 0 && masterHeroCount < 3)
                {
                    SetMasterPhase(RaidPickPhase.Selecting);
                }else if( masterHeroCount == 3)
                {
                    // 한명만 입장했다면 바로 준비할수 있도록
                    if ( RaidManager.UserCount > 1)
                    {
                        SetMasterPhase(RaidPickPhase.PreReady);
                    }else
                    {
                        SetMasterPhase(RaidPickPhase.Selecting);
                    }
                }
            }else
            {
                // ResetHero
                if ( RaidManager.MasterReady )
                {
                    if ( RaidManager.UserCount > 1)
                    {
                        if ( RaidManager.MemberReady )
                        {
                            SetMemberPhase(RaidPickPhase.Complete);
                        }
                    }
                    else
                    {                        
                        SetMasterPhase(RaidPickPhase.PreReady);
                    }
                }
            }            
        }else
        {
            if ( memberPhase != RaidPickPhase.ResetHero)
            {
                if ( memberHeroCount > 0 && memberHeroCount < 3)
                {
                    SetMemberPhase(RaidPickPhase.Selecting);
                }else if( memberHeroCount == 3)
                {
                    SetMemberPhase(RaidPickPhase.PreReady);
                }
            }else
            {
                // ResetHero
                if ( RaidManager.MasterReady )
                {
                    SetMasterPhase(RaidPickPhase.Complete);
                }
            }
        }
    }
    
    void DisplayRaidInfo()
    {
        // Table strings are localization keys, and each is resolved through Localization.Get
        // before display.
        string raidName = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, FieldRaidInfo.FIELD.RAID_NAME,false);
        raidNameLabel.text = Localization.Get(raidName);

        string monsterName = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, FieldRaidInfo.FIELD.MONSTER_NAME, false);
        monsterNameLabel.text = Localization.Get(monsterName);

        string objective = ClientTableDataBaseDefine.Raid_Info.GetStringColumn(RaidManager.RaidID, FieldRaidInfo.FIELD.OBJECTIVE, false);
        raidObjectLabel.text = Localization.Get(objective);       

        // The RoomNumber format string receives the room number from the network room info.
        roomNumberLabel.text = string.Format(Localization.Get("RoomNumber"), Net.Instance.RaidRoomInfo.m_dwRoomNumber.ToString());
    }

    void DisplayMasterInfo()
    {
        masterName.text = RaidManager.MasterName;
        masterLevel.text = RaidManager.MasterLevel.ToString();             // 레벨
    }
    
    void DisplayMemberInfo()
    {
        memberName.text = RaidManager.MemberName;
        memberLevel.text = RaidManager.MemberLevel.ToString();        
    }

    /// <summary>
    /// Fills one team's grid from that team's hero key list, index for index: cell i shows
    /// heroKeyList[i]. It draws nothing when either grid is unassigned or the list is null, and it
    /// skips cells without a HeroSlot.
    /// </summary>
    void DisplaySelectHero(TeamMember.FLAG _team)
    {
        if (masterHeroGrid == null || memberHeroGrid == null)
        {
            return;
        }

        List<long> heroKeyList = RaidManager.GetHeroList(_team);
        if (heroKeyList == null)
        {
            return;
        }

        List<Transform> heroGrid = null;
        if ( _team == TeamMember.FLAG.LEADER)
        {
            heroGrid = masterHeroGrid.GetChildList();
        }else
        {
            heroGrid = memberHeroGrid.GetChildList();
        }

        if ( heroGrid == null)
            return;

        for( int i = 0; i < heroGrid.Count; ++i)
        {
            HeroSlot slot = heroGrid[i].GetComponentInChildren<HeroSlot>();
            if ( slot == null )
            {
                continue;
            }
            if ( _team != RaidManager.PlayerTeam)                   // 다른 유저의 영웅정보라면
            {
                // For the partner's heroes, the key is cast to int and looked up as pick data.
                // Star rank and level come from that record, and rarity comes from the hero table
                // for its heroID. Cells with no record are left unchanged.
                OtherPlayerPickHeroData data = RaidManager.GetOtherPlayerPickHero((int) heroKeyList[i]);
                if ( data == null)
                {
                    continue;
                }

                int starRank = data.starRank;
                int rarity = ClientTableDataBaseDefine.Hero.GetintColumn(data.heroID, FieldHero.FIELD.RARITY);
                int level = data.level;

                slot.SetStarRank(starRank, rarity);
                slot.SetLevel(level, 0, true);
                slot.DisplayByHeroID((int) heroKeyList[i]);
            }else
            {
                // The local player's own heroes are drawn straight from their unique key.
                slot.Display(heroKeyList[i]);
            }
        }
    }
    
    // UI Active
    void ActiveUI()
    {
        // 대기상태
        if(IsBothReady())
        {
            // 선택가능한 영웅리스트 숨김
            heroList.SetActive(false);

            // 방장임시
            if (RaidManager.PlayerTeam == TeamMember.FLAG.LEADER)
            {
                // Both sides are ready and the bottom hero list is hidden, so no picks can change.
                // The leader gets the start button and the member gets the waiting label.
                startButton.SetActive(true);
                readyToStartLabel.SetActive(false);
            }else
            {
                startButton.SetActive(false);
                readyToStartLabel.SetActive(true);
            }
        }else
        {
            // Until both sides are ready, the hero list stays open and neither start control
            // shows.
            heroList.SetActive(true);
            startButton.SetActive(false);
            readyToStartLabel.SetActive(false);
        }

        // 참여인원
        if(RaidManager.UserCount > 1 )
        {
            // A second user swaps the invite window for the member panel. UserCount 1, as after a
            // ban, brings the invite window back.
            ShowInviteWindow(false);
        }else
        {
            ShowInviteWindow(true);
        }

        // Each side's window is rebuilt from its stored phase.
        SetMasterWindowUI(masterPhase);
        SetMemberWindowUI(memberPhase);
    }

    /// <summary>
    /// Sets both tab toggles together so that exactly one is on. Unlike InitializeTabButton, it
    /// does not read IsPublicRoom.
    /// </summary>
    public void SetPublic( bool _isPublic)
    {
        privateButton.Set(!_isPublic);
        publicButton.Set(_isPublic);
    }

    /// <summary>
    /// Hides all five status objects, then shows the one for the phase, so at most one is visible.
    /// A phase outside the five checked leaves all of them hidden. PreReady also writes the start
    /// cost beside the ready button.
    /// </summary>
    void SetMasterWindowUI(RaidPickPhase _phase)
    {
        // 상태에 따른 오픈 윈도우 구성
        // Reset
        masterReadyButton.SetActive(false);
        masterResetHeroButton.SetActive(false);
        masterSelectHeroLabel.SetActive(false);
        masterSelectingLabel.SetActive(false);
        masterReadyCompleteLabel.SetActive(false);

        if (_phase == RaidPickPhase.SelectHero)
        {
            masterSelectHeroLabel.SetActive(true);
        }else if( _phase == RaidPickPhase.Selecting)
        {
            masterSelectingLabel.SetActive(true);
        }else if (_phase == RaidPickPhase.PreReady)
        {   
            masterReadyButton.SetActive(true);            
            
            DisplayReadyButton(masterShoesCountLabel);

        }else if ( _phase == RaidPickPhase.ResetHero)
        {
            masterResetHeroButton.SetActive(true);
        }else if ( _phase == RaidPickPhase.Complete)
        {
            masterReadyCompleteLabel.SetActive(true);
        }
    }

    /// <summary>
    /// Same hide-then-show pattern as SetMasterWindowUI, applied to the member's side.
    /// </summary>
    void SetMemberWindowUI(RaidPickPhase _phase)
    {
        // Reset
        memberReadyButton.SetActive(false);
        memberResetHeroButton.SetActive(false);
        memberSelectHeroLabel.SetActive(false);
        memberSelectingLabel.SetActive(false);
        memberReadyCompleteLabel.SetActive(false);

        if (_phase == RaidPickPhase.SelectHero)
        {
            memberSelectHeroLabel.SetActive(true);
        }
        else if (_phase == RaidPickPhase.Selecting)
        {
            memberSelectingLabel.SetActive(true);
        }
        else if (_phase == RaidPickPhase.PreReady)
        {
            memberReadyButton.SetActive(true);

            DisplayReadyButton(memberShoesCountLabel);

        }
        else if (_phase == RaidPickPhase.ResetHero)
        {
            memberResetHeroButton.SetActive(true);
        }
        else if (_phase == RaidPickPhase.Complete)
        {
            memberReadyCompleteLabel.SetActive(true);
        }
    }

    /// <summary>
    /// Writes the stage's STARTING_PAYMENT as a negative cost: 5 becomes "-5". The value comes from
    /// the StageID set in OnEnable, so both sides show the same cost. A missing label is skipped.
    /// </summary>
    void DisplayReadyButton(UILabel _shoesCountLabel)
    {
        if (_shoesCountLabel == null)
        {
            return;
        }
        int shoesCount = ClientTableDataBaseDefine.Stage.GetIntColumn(RaidManager.StageID, FieldStageInfo.FIELD.STARTING_PAYMENT);
        _shoesCountLabel.text = "-" + shoesCount.ToString();
    }

    // 선택중인 영웅목록 체크
    public void CheckSelectHeroList( HeroSlot slot = null)
    {
        // With a slot argument, only that slot is updated, as when a pooled item scrolls in. With
        // none, every pooled item of the bottom list's infinite list is rechecked, which is how
        // RefreshAll calls it.
        if (slot != null)
        {
            ProcessCheckSekectHero(slot);
        }else
        {
            for ( int i = 0; i < _bottomHeroList._infiniteList.ItemPool.Count; ++i)
            {
                HeroSlot checkSlot = _bottomHeroList._infiniteList.ItemPool[i].GetComponent<HeroSlot>();

                if (checkSlot == null)
                {
                    continue;
                }

                ProcessCheckSekectHero(checkSlot);
            }
        }
    }

    /// <summary>
    /// The mark is cleared before testing because pooled slots are reused for other heroes; without
    /// this step, a recycled slot would keep a stale check. Empty slots (uniqueID -1) stay
    /// unchecked, and heroes in the local player's list get the BlueTeam mark. A null list leaves
    /// the current mark untouched.
    /// </summary>
    void ProcessCheckSekectHero(HeroSlot _slot)
    {
        List<long> selectHeroList = RaidManager.GetHeroList(RaidManager.PlayerTeam);
        if (selectHeroList == null)
        {
            return;
        }

        _slot.SetChecked(false, HeroCheckType.Default);
        int uniqueID = _slot.uniqueID;      // -1이면 없는 데이터
        if ( uniqueID == -1)
        {
            return;
        }

        if (selectHeroList.Contains(_slot.uniqueKey))
        {
            _slot.SetChecked(true, HeroCheckType.BlueTeam);
        }
    }

    // 영웅 아이콘 선택
    public void OnClickHeroSlot(long _heroUniqueKey, HeroSlot _slot)
    {
        // Picks are locked while the local side is ready; the reset-hero button must cancel
        // readiness first.
        if (RaidManager.PlayerTeam == TeamMember.FLAG.LEADER && RaidManager.MasterReady)
        {
            return;
        }
        if ( RaidManager.PlayerTeam == TeamMember.FLAG.MEMBER1 && RaidManager.MemberReady)
        {
            return;
        }
        if ( _slot == null)
        {
            return;
        }

        // Client-only mode edits RaidManager directly and redraws. Online mode only sends a
        // request and changes nothing locally.
        if( ClientGlobalDefine.clientOnly)
        {
            if (_slot.IsChecked == false)
            {
                // A nonzero key from GetSelectedSameAttributeHeroKey blocks the pick: the
                // msg_JoinSameHero notice is shown and nothing is added.
                if (RaidManager.GetSelectedSameAttributeHeroKey(_slot.uniqueID) != 0)
                {
                    ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"),
                                                                    Localization.Get("msg_JoinSameHero"), null, null,
                                                                    null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
                    return;
                }

                RaidManager.AddHero(_slot.uniqueKey, RaidManager.PlayerTeam);
            }
            else
            {
                RaidManager.RemoveHero(_slot.uniqueKey, RaidManager.PlayerTeam);
            }
            RefreshAll();
            return;
        }
   
        // 선택
        if ( _slot.IsChecked == false)
        {
            if (RaidManager.GetSelectedSameAttributeHeroKey(_slot.uniqueID) != 0)
            {
                ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"),
                                                                Localization.Get("msg_JoinSameHero"), null, null,
                                                                null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
                return;
            }

            // The request names the local team's first empty slot plus the hero's star rank and
            // level. If GetFirstEmptySlot returns -1, nothing is sent and no wait indicator
            // appears.
            int slotIndex = RaidManager.GetFirstEmptySlot(RaidManager.PlayerTeam);
                
            sbyte transcendenceGrade = (sbyte) _slot.GetStarRank();
            ushort level = (ushort) _slot.GetLevel();
            
            if ( slotIndex != -1)
            {
                SendSelectHero(_SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG.PICK_HERO, (sbyte)slotIndex, _slot.uniqueKey, transcendenceGrade, level);
            }
        }
        // 해지
        else
        {
            // Unpicking looks up the slot the hero occupies. A result of -1 sends nothing, and
            // star rank and level go out as their default 0.
            int slotIndex = RaidManager.GetSlotIndex(_slot.uniqueKey, RaidManager.PlayerTeam);
            if ( slotIndex != -1)
            {
                 SendSelectHero(_SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG.UNPICK_HERO, (sbyte)slotIndex, _slot.uniqueKey);
            }
        }
    }

    #endregion
    #region MasterArea
    /// <summary>
    /// Removes a hero when the player taps its icon in the leader's grid; the tap is ignored unless
    /// the local player is the leader. The slot index comes from the icon name (HeroSlot_2 gives
    /// 2), so _heroIcon must be the instantiated icon, not the grid cell. int.Parse throws if the
    /// name has no numeric suffix.
    /// </summary>
    public void OnClickMasterJoinHero(GameObject _heroIcon)
    {
        if ( RaidManager.PlayerTeam != TeamMember.FLAG.LEADER)
        {
            return;
        }
        HeroSlot slot = _heroIcon.GetComponent<HeroSlot>();
        if (slot == null)
        {
            return;
        }

        int slotIndex = int.Parse(_heroIcon.name.Remove(0, "HeroSlot_".Length));
       
        SendSelectHero(_SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG.UNPICK_HERO, (sbyte)slotIndex, slot.uniqueKey);
    }
    #endregion //MasterArea
    #region MemberArea
    /// <summary>
    /// Member-side counterpart of OnClickMasterJoinHero, ignored unless the local player is
    /// MEMBER1.
    /// </summary>
    public void OnClickMemberJoinHero(GameObject _heroIcon)
    {
        if (RaidManager.PlayerTeam != TeamMember.FLAG.MEMBER1)
        {
            return;
        }

        HeroSlot slot = _heroIcon.GetComponent<HeroSlot>();
        if (slot == null)
        {
            return;
        }

        int slotIndex = int.Parse(_heroIcon.name.Remove(0, "HeroSlot_".Length));
        SendSelectHero(_SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG.UNPICK_HERO, (sbyte)slotIndex, slot.uniqueKey);
    }

    #endregion

    #region tabButton
    public void OnTabPublicButton()
    {
        // if currently public, return, no need to alter
        if ( RaidManager.IsPublicRoom == 1)
        {
            return;
        }

        // Switching to public asks first. Only the confirm button sends the change, through
        // OnConfirmPublic.
        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"),
                                                                Localization.Get("msg_Private_To_Public"), null, null,
                                                                OnConfirmPublic, Localization.Get("Change"), ClientGameDefine.IconType.None, 0, string.Empty, null);

        // 팝업 취소 처리(터치 영역 외부 팝업창 비활성화)
        privateButton.Set(true);
        // The toggles are put back on private at once, so dismissing the popup leaves the tabs
        // matching the room. SetPublic or InitializeTabButton can switch them later.
        publicButton.Set(false);

        return;
    }

    void OnConfirmPublic()
    {        
        SendChangePublic();
    }

    /// <summary>
    /// Only shows a notice with no callback, so no request is sent, and the toggles are then set to
    /// public.
    /// </summary>
    public void OnTabPrivateButton()
    {
        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"),
                                                                Localization.Get("msg_Public_To_Private"), null, null,
                                                                null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);

        // 팝업 취소 처리(터치 영역 외부 팝업창 비활성화)
        privateButton.Set(false);
        publicButton.Set(true);
    }
    #endregion
    #region inviteButton
    // 초대하기
    public void OnClickInviteButton()
    {
        // With no popup assigned, the button does nothing.
        if (invitePopup != null)
        {
            invitePopup.gameObject.SetActive(true);
        }
    }
    #endregion
    #region readyButton
    // 준비하기 버튼을 누른 상태
    public void OnClickReadyButton()
    {
        // client only
        if (ClientGlobalDefine.clientOnly)
        {
            // Client-only mode marks the local side ready at once. Online mode sends SET_READY and
            // changes nothing locally here.
            SetReady(RaidManager.PlayerTeam);
            return;
        }

        SendReady(_SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.SET_READY);
    }
    
    // 네트워크 처리 하면서 해당
    public void SetReady(TeamMember.FLAG _team)
    {
        // Called for either side. The local player's own side moves to ResetHero, which shows the
        // button to reopen hero choice, and the partner's side moves to Complete. Example: with
        // the leader already ready, SetReady(MEMBER1) on the leader's client sets MemberReady and
        // shows the member panel as Complete. ActiveUI then shows the start button because both
        // flags are set.
        if (_team == TeamMember.FLAG.LEADER)
        {
            RaidManager.MasterReady = true;
            if (_team == RaidManager.PlayerTeam)
            {
                SetMasterPhase(RaidPickPhase.ResetHero);
            }
            else
            {
                SetMasterPhase(RaidPickPhase.Complete);
            }

        }else
        {
            RaidManager.MemberReady = true;
            if (_team == RaidManager.PlayerTeam)
            {
                SetMemberPhase(RaidPickPhase.ResetHero);
            }
            else
            {
                SetMemberPhase(RaidPickPhase.Complete);
            }
        }

        PhaseCheck();
        ActiveUI();
    }
    
    // 출전영웅 다시 선택하기 버튼 클릭
    public void OnClickResetHeroButton()
    {
        // Reopening hero choice cancels readiness: locally in client-only mode, otherwise by
        // sending READY_CANCEL.
        if( ClientGlobalDefine.clientOnly)
        {
            ReadyCancel(RaidManager.PlayerTeam);
            return;
        }

        SendReady(_SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.READY_CANCEL);
    }

    /// <summary>
    /// Clears that side's ready flag and picks a phase. A local leader with a partner returns to
    /// PreReady and keeps the heroes. A leader alone goes to SelectHero with no heroes, or
    /// Selecting otherwise. A local member returns to PreReady, and the partner's side returns to
    /// Selecting. PhaseCheck can then move the phase again from the hero count.
    /// </summary>
    public void ReadyCancel(TeamMember.FLAG _team)
    {
        if (_team == TeamMember.FLAG.LEADER)
        {
            RaidManager.MasterReady = false;
            if (_team == RaidManager.PlayerTeam)
            {                
                if (RaidManager.UserCount > 1)
                {
                    SetMasterPhase(RaidPickPhase.PreReady);
                }
                else
                {
                    // 영웅 선택여부
                    if (RaidManager.GetHeroCount(TeamMember.FLAG.LEADER) == 0)
                    {
                        SetMasterPhase(RaidPickPhase.SelectHero);
                    }
                    else
                    {
                        SetMasterPhase(RaidPickPhase.Selecting);
                    }
                }
            }
            else
            {
                SetMasterPhase(RaidPickPhase.Selecting);
            }
        }
        else
        {
            RaidManager.MemberReady = false;
            if (_team == RaidManager.PlayerTeam)
            {
                SetMemberPhase(RaidPickPhase.PreReady);
            }
            else
            {
                SetMemberPhase(RaidPickPhase.Selecting);
            }
        }
        PhaseCheck();
        ActiveUI();
    }
    #endregion

    #region startButton
    public void OnClickStartButton()
    {
        // Client-only mode opens the raid loading screen directly. Online mode only sends
        // RAID_START.
        if (ClientGlobalDefine.clientOnly)
        {
            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Raid, false);
            return;
        }
        
        SendReady(_SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.RAID_START);              
    }
    #endregion
    #region banButton
    public void OnClickBanButton()
    {
        // The ban happens only after the player confirms in the two-button popup.
        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"),
                                                                Localization.Get("msg_ask_ban"), null, null,
                                                                OnConfirmBan, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
    }

    void OnConfirmBan()
    {
        // 강퇴 처리
        if (ClientGlobalDefine.clientOnly)
        {
            BanMember();
            return;
        }
        
        SendBan();
    }

    /// <summary>
    /// Returns the room to a single player. UserCount is set to 1 before the ready cancels so that
    /// ReadyCancel picks the leader's solo phase (SelectHero or Selecting, by hero count) rather
    /// than PreReady. The member's heroes are then cleared, and RefreshAll brings back the invite
    /// window.
    /// </summary>
    public void BanMember()
    {
        RaidManager.UserCount = 1;
        ReadyCancel(TeamMember.FLAG.LEADER);
        ReadyCancel(TeamMember.FLAG.MEMBER1);
        RaidManager.ClearRaidHeroList(TeamMember.FLAG.MEMBER1);
        RefreshAll();
    }
    #endregion
    #region goBackEvent
   
    public void OnGoBackEvent()
    {
        // Leader and member see different exit messages, and both confirm through OnConfirmGoBack.
        if (RaidManager.PlayerTeam == TeamMember.FLAG.LEADER)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"),
                                                                    Localization.Get("msg_Ask_Exit_RaidRoom"), null, null,
                                                                    OnConfirmGoBack, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"),
                                                                    Localization.Get("msg_Ask_Exit_RaidRoom_Member"), null, null,
                                                                    OnConfirmGoBack, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
    }

    void OnConfirmGoBack()
    {
        // Local back navigation runs first. The exit request is sent even when no GoBackButton
        // instance exists.
        if (GoBackButton.Instance != null)
        {
            GoBackButton.Instance.DoClickNoDelay();
        }

        SendExit();
    }
    #endregion //goBackEvent
    #region goToLobbyEvent
    public void OnGoToLobbyEvent()
    {
        if (RaidManager.PlayerTeam == TeamMember.FLAG.LEADER)
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"),
                                                                    Localization.Get("msg_Ask_Exit_RaidRoom"), null, null,
                                                                    OnConfirmGoToLobby, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else
        {
            ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"),
                                                                    Localization.Get("msg_Ask_Exit_RaidRoom_Member"), null, null, 
                                                                    OnConfirmGoToLobby, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
    }

    void OnConfirmGoToLobby()
    {
        // Same as OnConfirmGoBack, but navigates to the lobby. SendExit runs whether or not a
        // ResourceMenu is present.
        if (ResourceMenu.Instance != null)
        {
            ResourceMenu.Instance.ToLobby();
        }

        SendExit();
    }
    #endregion
    #region TestCode
    /// <summary>
    /// Simulates a member in client-only mode, one step per second. UserCount becomes 2 at 1s,
    /// heroes with keys 1, 2 and 3 are added at 2s, 3s and 4s, and the member readies at 5s. Each
    /// step redraws so that the phase changes can be watched.
    /// </summary>
    IEnumerator TestMemberPlayerProcess()
    {
        yield return new WaitForSeconds(1.0f);

        RaidManager.UserCount = 2;
        SetMemberPhase(RaidPickPhase.Selecting);                                            // 영웅선택 페이즈
        RefreshAll();

        yield return new WaitForSeconds(1.0f);

        RaidManager.AddHero(1, TeamMember.FLAG.MEMBER1);            
        RefreshAll();

        yield return new WaitForSeconds(1.0f);

        RaidManager.AddHero(2, TeamMember.FLAG.MEMBER1);
        RefreshAll();

        yield return new WaitForSeconds(1.0f);

        RaidManager.AddHero(3, TeamMember.FLAG.MEMBER1);
        RefreshAll();

        yield return new WaitForSeconds(1.0f);
        SetReady(TeamMember.FLAG.MEMBER1);
        RefreshAll();

    }

    /// <summary>
    /// Leader counterpart of TestMemberPlayerProcess, with the same timing and hero keys.
    /// </summary>
    IEnumerator TestMasterPlayerProcess()
    {
        yield return new WaitForSeconds(1.0f);
        RaidManager.UserCount = 2;
        SetMasterPhase(RaidPickPhase.Selecting);                                            // 영웅선택 페이즈
        RefreshAll();

        yield return new WaitForSeconds(1.0f);
        RaidManager.AddHero(1, TeamMember.FLAG.LEADER);
        RefreshAll();
        
        yield return new WaitForSeconds(1.0f);
        RaidManager.AddHero(2, TeamMember.FLAG.LEADER);
        RefreshAll();
  
        yield return new WaitForSeconds(1.0f);
        RaidManager.AddHero(3, TeamMember.FLAG.LEADER);
        RefreshAll();
        
        yield return new WaitForSeconds(1.0f);        
        SetReady(TeamMember.FLAG.LEADER);
        RefreshAll();
    }

    #endregion


    #region network
    /// <summary>
    /// Guarded by isNetFuncBinded, so only the first call gets past the check.
    /// </summary>
    public void NetInit()
    {
        if (isNetFuncBinded == true)
        {
            return;
        }
        
        isNetFuncBinded = true;
    }

    /// <summary>
    /// Shows the wait indicator. The reply is expected to trigger the refresh. Request layout: sbyte
    /// flag, sbyte slot, long hero key, sbyte star rank, ushort level.
    /// </summary>
    void SendSelectHero( _SM_REP_RAID_PICK_HERO_FLAG.SM_REP_RAID_PICK_HERO_FLAG _flag, sbyte _slotIndex, long _heroUniqueKey, sbyte _starRank = 0, ushort _level = 0)
    {
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        // The enum is narrowed to sbyte because the flag is written as one signed byte.
        sbyte flag = (sbyte)_flag;
        ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(RaidManager.CM_QRY_RAID_PICK_HERO);
        packet.Add<sbyte>(ref flag);
        packet.Add<sbyte>(ref _slotIndex);
        packet.Add<long>(ref _heroUniqueKey);
        packet.Add<sbyte>(ref _starRank);
        packet.Add<ushort>(ref _level);
        Net.Instance.SendPacket(packet);
    }

    /// <summary>
    /// Ready, ready cancel and the leader's start: sbyte flag.
    /// </summary>
    void SendReady( _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG _flag)
    {
        ISingletonDontDestroy<Main>.Instance.ShowWait();

        sbyte flag = (sbyte)_flag;
        ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(RaidManager.CM_QRY_READY_RAID_START);
        packet.Add<sbyte>(ref flag);
        Net.Instance.SendPacket(packet);
    }

    /// <summary>
    /// The room's mode change that the reply (330) names: the member forced out.
    /// </summary>
    void SendBan()
    {
        ISingletonDontDestroy<Main>.Instance.ShowWait();
        SendChangeMode(_SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.MEMBER_FORCE_OUT);
    }

    /// <summary>
    /// The room's mode change that the reply (330) names: the room made public.
    /// </summary>
    void SendChangePublic()
    {
        ISingletonDontDestroy<Main>.Instance.ShowWait();
        SendChangeMode(_SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.CHAGED_PUBLIC_ROOM);
    }

    /// <summary>
    /// Shared by ban and public change. It shows no wait indicator itself, so both callers show it
    /// first.
    /// </summary>
    void SendChangeMode(_SM_REP_RAID_CHAGE_MODE_FLAG.FLAG _flag)
    {
        sbyte flag = (sbyte)_flag;
        ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(RaidManager.CM_QRY_RAID_CHAGE_MODE);
        packet.Add<sbyte>(ref flag);
        Net.Instance.SendPacket(packet);
    }

    /// <summary>
    /// Leaves the room; the other player hears of it (329, OPPONENT_OUT).
    /// </summary>
    void SendExit()
    {
        // Has no payload and shows no wait indicator. Both callers run their local navigation
        // before it.
        Net.Instance.SendPacket(Net.Instance.GetPacketSend(RaidManager.CM_QRY_RAID_EXIT));
    }
    #endregion network
}
