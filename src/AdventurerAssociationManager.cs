/*
 * Keeps the client-side state of the adventurer association: quests keyed by quest ID, the current
 * selections, the abyss ruins floor held in the dungeon clear info, and a static shop reset
 * countdown. Awake resets this state, then either fills test data in client-only mode or registers
 * packet handlers with Net. Each Send method shows the wait indicator and writes a request packet.
 * The matching Recv handler hides the indicator, parses fields in a fixed order, and then updates
 * quest or floor state or shows a localized warning for the result code. The quest completion
 * popup is loaded once from an asset bundle and reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AdventurerAssociationManager : ISingletonDontDestroy<AdventurerAssociationManager>
{
	/// <summary>
	/// SendQuestComplete sends this as the quest to complete, and the completion popup is filled
	/// from it, so it must be set before either is used.
	/// </summary>
	public int SelectQuestID { set; get; }				// 선택된 퀘스트ID
	public int SelectMaterialItemID { set; get; }		// 선택된 조합재료 ItemID
	public int SelectMaterialRequireCount { set; get; }	// 조합재료 필요 갯수
	public int ShortcutItemID { set; get; }				// 바로 가기 아이템 ID
	public int SelectAbyssRuinsID { set; get; }			// 선택된 어비스 유적지 ID
	public int AbyssRuinsChallengeCount { set; get; }	// 어비스 보유 횟수

	/// <summary>
	/// Seconds until the shop resets, as last received. It is static so that the static
	/// RecvShopResetTime can set it without an instance.
	/// </summary>
	public static long ShopResetLeftTime				// 상점 리셋 남은 시간 ( 서버 읃잘 송신,수신 )
	{set; get;}
	/// <summary>
	/// Time.time when ShopResetLeftTime arrived. IsShopButtonNewMark subtracts the seconds elapsed
	/// since then to count down.
	/// </summary>
	public static float ShopResetRecievedTime		// 상점 리셋 남은 시간을 받은 시점
	{set; get;}

	/// <summary>
	/// GetQuestList returns this dictionary itself, so callers see every later change and can
	/// modify it.
	/// </summary>
	private Dictionary<int, AdventurerAssociationQuest>		questList				= new Dictionary<int, AdventurerAssociationQuest>();	// 퀘스트

	private ProfessionSkillLvUp			professionSkillLvUp		= new ProfessionSkillLvUp();							// 전문기술 레벨업

	/// <summary>
	/// UpdateClearInfo replaces this object as a whole, and the abyss floor getter and setter work
	/// on whichever object is current.
	/// </summary>
	private LoadDBADventureDungeonInfo	dungeonClearInfo		= new LoadDBADventureDungeonInfo();						// 던전 클리어 정보

	public AdventureQuestCompletePopup	adventureQuestCompletePopup;

	/// <summary>
	/// Order matters: quest and profession state are reset before TestSetting, which calls SetQuest
	/// and SortQuest and reads the clock.
	/// </summary>
	private void Awake() 
	{
		LoadQuest();				// 퀘스트 정보		

		InitializeProfessionSkillLvUp();	// 전문기술 레벨업

		// item popup shortcut id
		ShortcutItemID = 0;

		if (ClientGlobalDefine.clientOnly)
		{
			TestSetting ();
		}
		else
		{
			NetParserInit();
		}
	}

	public Dictionary<int, AdventurerAssociationQuest> GetQuestList()
	{
		return questList;
	}

	private void LoadQuest()
	{
	}

	/// <summary>
	/// Only overwrites an entry whose key is already in questList; an unknown quest ID is ignored
	/// and adds nothing. Any update also unlocks the quest.
	/// </summary>
	public void SetQuest(int _questID, LoadDBQuest _dbQuest)
	{
		if (questList.ContainsKey(_questID) )
		{
			questList[_questID].uniqueID = (int)_dbQuest.m_i64UniqueID;		// 퀘스트ID가 키로 설정하고 DB고유ID를 저장
			questList[_questID].questUID = (int)_dbQuest.m_dwQuestUID;
			questList[_questID].updateTime = _dbQuest.m_stUpdateTime;
			questList[_questID].isComplete = (SByte)_dbQuest.m_byIsComplete;
            questList[_questID].isLock = false;
		}
	}

	/// <summary>
	/// Returns null for an unknown quest ID, so callers must check.
	/// </summary>
	public AdventurerAssociationQuest GetQuest(int _questID)
	{
		if (questList.ContainsKey(_questID) )
		{
			return questList[_questID];
		}
		return null;
	}

	public void RemoveQuest(int _questID)
	{
		if ( questList.ContainsKey(_questID) )
		{
			questList.Remove(_questID);
		}
	}

	// 해당 퀘스트를 클리어 처리
	public void ClearQuest(int _questID)
	{
		if ( questList.ContainsKey(_questID) )
		{
			questList[_questID].isComplete = 1;
		}
	}

	public void SortQuest()
	{
	}

	// 전문기술 검사
	public bool IsEnoughSkillRank(int _itemID)
	{
		return true;
	}

	// 전문기술 레벨업 초기화
	public void InitializeProfessionSkillLvUp()
	{
		if(professionSkillLvUp != null)
		{
			professionSkillLvUp.isReserve = false;
		}
	}

	// 반복 가능한 퀘스트
	public bool IsRepeatQuest(int _questID)
	{
		return true;
	}

	/// <summary>
	/// An unknown ID or a null entry counts as not cleared. A quest counts as cleared only when
	/// isComplete is exactly 1.
	/// </summary>
	public bool IsClearedQuest(int _questID)
	{
		if (questList.ContainsKey(_questID) == false)
			return false;

		AdventurerAssociationQuest quest = questList[_questID];

		if (quest == null)
			return false;

		if (quest.isComplete == 1)
		{
			return true;
		}
		return false;
	}

	// 잠겨 있는지 퀘스트
	public bool IsLockedQuest(int _questID)
	{
		if(questList.ContainsKey(_questID) == false)
		{
			return true;
		}

		AdventurerAssociationQuest quest = questList[_questID];

		if (quest == null)
		{
			return true;
		}
		return (quest.isLock);
	}

	// 전문기술 레벨업 체크
	public bool IsProfessionSkillLvUp()
	{
		if(professionSkillLvUp == null || professionSkillLvUp.isReserve == false)
		{
			return false;
		}
		return true;
	}

	// 어비스 유적지 현재 우주 클리어 스테이지 정보
	public int GetCurrentAbyssRuinsFloor()
	{
		return (dungeonClearInfo.m_usAbyssRuinsStageFloor);
	}

	// 어비스 유적지 현재 우주 클리어 스테이지 정보 셋팅
	public void SetCurrentAbyssRuinsFloor(int _floor)
	{
		// The floor is narrowed to ushort to fit the dungeon clear info field.
		dungeonClearInfo.m_usAbyssRuinsStageFloor = (ushort)_floor;
	}

	// Item사용 팝업 Show/Hide
	public void ShowItemShortcutPopup(bool _show)
	{
		// Looks the page up by name in the UI_Popup group; if no such page exists, nothing
		// happens.
		GameObject popup = UIPageManager.GetPage("ItemShortcutPopup", "UI_Popup");
		if(popup != null)
		{
			popup.SetActive(_show);
		}
	}

	/// <summary>
	/// Loads the popup prefab through AssetBundleManager, and the loader hands the result to
	/// OnCompleteAdventureQuestCompletePopup.
	/// </summary>
	public IEnumerator CreateAdventureQuestCompletePopup()
	{
        if (adventureQuestCompletePopup != null)
            yield return null;

		string popupUIName		= "AdventureQuestCompletePopup";
		// Builds the bundle path from the prefab name, giving
		// "ui/adventurequestcompletepopup.abd".
		string popupUIBundleName = "ui/" + popupUIName.ToLower() + ".abd";

		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(popupUIBundleName, popupUIName, OnCompleteAdventureQuestCompletePopup, SafeInstantiater.InstantiateType.UI));
	}

	/// <summary>
	/// Caches the popup component from the loaded object and fills it with the current
	/// SelectQuestID. It returns true whether or not a popup was found.
	/// </summary>
	private bool OnCompleteAdventureQuestCompletePopup(UnityEngine.Object obj, string abName)
	{
		GameObject adventureQuestCompletePopupGO = (GameObject)obj;
		if (adventureQuestCompletePopupGO != (UnityEngine.Object)null)
		{
			adventureQuestCompletePopup = adventureQuestCompletePopupGO.GetComponent<AdventureQuestCompletePopup>();
		}
		if (adventureQuestCompletePopup != (UnityEngine.Object)null)
		{
			adventureQuestCompletePopup.Set(SelectQuestID);
		}
		return true;
	}

	/// <summary>
	/// Reuses the cached popup when it exists; otherwise it loads it, and the load callback calls
	/// Set. Either way, the popup shows the SelectQuestID current at that moment.
	/// </summary>
	public void ShowQuestCompletePopup()
	{
		if (adventureQuestCompletePopup != null)
        {
			adventureQuestCompletePopup.Set(SelectQuestID);
        }
		else
        {
			StartCoroutine(CreateAdventureQuestCompletePopup());
        }
	}

	/// <summary>
	/// OnDestroy
	/// </summary>
	protected override void OnDestroy()
	{
		questList.Clear();
	}

	/// <summary>
	/// 모험가 협회 버튼의 new 마크
	/// </summary>
	public bool IsButtonNewMark()
	{
		#region 상점 - 우주의 문
		if (this.IsShopButtonNewMark() == true)
		{
			return true;
		}
		#endregion

		// 연구실 함수 참조
		#region 연구실 - 연구
		if( this.IsLaboratoryButtonNewMark() == true)
		{
			return true;
		}
		#endregion

		#region 퀘스트 - 보상 해야 하는 퀘스트 갯수
		if( this.IsQuestButtonNewMark() == true)
		{
			return true;
		}
		#endregion

		return false;
	}

	/// <summary>
	/// 상점 버튼
	/// </summary>
	public bool IsShopButtonNewMark()
	{
		// Example: 3600 received at Time.time 100 gives 3600 - (700 - 100) = 3000 left at time
		// 700, and 0 once 3600 s have passed.
		float currTime		= UnityEngine.Time.time;
		float elapsedTime	= currTime - ShopResetRecievedTime;
		float leftTime		= ShopResetLeftTime - elapsedTime;

		// Clamping a negative remainder to 0 lets the check below catch every countdown that has
		// passed, not only the instant it reaches exactly 0.
		if( leftTime < 0 )
		{
			leftTime = 0;
		}

		// 상점. 0dlr 일 때만 표시
		if( leftTime == 0 )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 연구실 버튼
	/// </summary>
	public bool IsLaboratoryButtonNewMark()
	{
		// Delegates to LaboratoryManager's static check for finished research.
		return LaboratoryManager.IsExistCompleteResearch ();
	}

	/// <summary>
	/// 퀘스트 버튼
	/// </summary>
	public bool IsQuestButtonNewMark()
	{
		foreach (KeyValuePair<int, AdventurerAssociationQuest> iter in questList)
		{
		}

		return false;
	}

	void TestSetting()
	{
		// The shop countdown starts at 3600 s from now, so the shop new mark stays off for an hour
		// of play time.
		ShopResetRecievedTime = UnityEngine.Time.time;
		ShopResetLeftTime = 3600;
		SelectQuestID = 1;

		// 강조, 일반, 미완료, 완료의 의미를 대입해 테스트
		LoadDBQuest _dbQuest;

		// Quest 1 is left incomplete and quest 2 is complete, and the later entries follow a
		// similar mix. SetQuest applies each one only if that quest ID is already in questList.
		_dbQuest = new LoadDBQuest();
		_dbQuest.m_dwQuestUID = 1;
		_dbQuest.m_byIsComplete = 0;
		SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);

		_dbQuest = new LoadDBQuest();
		_dbQuest.m_dwQuestUID = 2;
		_dbQuest.m_byIsComplete = 1;
		SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);

		_dbQuest = new LoadDBQuest();
		_dbQuest.m_dwQuestUID = 3;
		_dbQuest.m_byIsComplete = 0;
		SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);

		_dbQuest = new LoadDBQuest();
		_dbQuest.m_dwQuestUID = 4;
		_dbQuest.m_byIsComplete = 1;
		SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);


		_dbQuest = new LoadDBQuest();
		_dbQuest.m_dwQuestUID = 5;
		_dbQuest.m_byIsComplete = 0;
		SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);

		_dbQuest = new LoadDBQuest();
		_dbQuest.m_dwQuestUID = 6;
		_dbQuest.m_byIsComplete = 1;
		SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);
		
		_dbQuest = new LoadDBQuest();
		_dbQuest.m_dwQuestUID = 7;
		_dbQuest.m_byIsComplete = 0;
		SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);

		_dbQuest = new LoadDBQuest();
		_dbQuest.m_dwQuestUID = 17;
		_dbQuest.m_byIsComplete = 1;
		SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);

		SortQuest();
	}

	#region Net function
	//////////////////////////
	// NetParserInit
	//////////////////////////
	void NetParserInit()
	{
		// Maps each protocol ID to its handler; Net calls the handler with the received packet.
		Net.Instance.AddNetworkFunction((ushort)PROTOCOL.QUEST_STAGE_START_ACK, RecvQuestStageStart);
		Net.Instance.AddNetworkFunction((ushort)PROTOCOL.QUEST_COMPLETE_ACK, RecvQuestComplete);
		Net.Instance.AddNetworkFunction((ushort)PROTOCOL.UPDATE_QUEST_ACK, RecvNewQuestInfo);
		Net.Instance.AddNetworkFunction((ushort)PROTOCOL.ADVENTURE_DUNGEON_CLEARED_ACK, RecvDungeonClear);

		// 어비스 유적지
		Net.Instance.AddNetworkFunction((ushort)PROTOCOL.ABYSS_RUINS_STAGE_START_ACK, RecvAbyssRuinsStart);
		Net.Instance.AddNetworkFunction((ushort)PROTOCOL.ABYSS_RUINS_STAGE_CLEAR_REQ, RecvAbyssRuinsClear);
	}

	/////////////////////
    // 퀘스트의 스테이지 시작
	/////////////////////
	public void SendQuestStageStart(int _questID)
	{
		// The wait indicator shown here is hidden in RecvQuestStageStart.
		ISingletonDontDestroy<Main>.Instance.ShowWait();

		ClientNetwork.PacketSend pkt = Net.Instance.GetPacketSend((ushort)PROTOCOL.QUEST_STAGE_START_REQ);

		uint _unDungeonIndex = 0;
		uint _pickHeroUID = 0;

		// Packet layout: the quest ID as a uint, then a picked hero UID that is always sent as 0.
		_unDungeonIndex = (uint)_questID;
		pkt.Add(ref _unDungeonIndex);
		pkt.Add(ref _pickHeroUID);

		Net.Instance.SendPacket(pkt);
	}

	/// <summary>
	/// Result 0 takes no action here, and codes 1 to 7 each show a warning. Any other code shows
	/// nothing. The handler returns false only for a null packet.
	/// </summary>
	private bool RecvQuestStageStart(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();

		if (null == packet)
		{
			return false;
		}

		SByte _result = 0;
		packet.parse<SByte>(ref _result);

		if(_result == 0)
		{
		}
		else if(_result == 1)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Not_Started_Quest"));
		}
		else if(_result == 2)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_Quest"));
		}
		else if(_result == 3)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Not_Battle_Quest"));
		}
		else if(_result == 4)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_Stage"));
		}
		else if(_result == 5)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Already_Completed_Quest"));
		}
		else if(_result == 6)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_NotEnoughKey"));
		}
		else if(_result == 7)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"));
		}

		return true;
	}

    /////////////////////
    // 퀘스트의 스테이지 클리어
    /////////////////////
	public void SendQuestComplete()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();

		ClientNetwork.PacketSend pkt = Net.Instance.GetPacketSend((ushort)PROTOCOL.QUEST_COMPLETE_REQ);

		uint	unDungeonIndex = 0;
		// The request carries only SelectQuestID, as a uint.
		unDungeonIndex = (uint)SelectQuestID;
		pkt.Add(ref unDungeonIndex);
		
		Net.Instance.SendPacket(pkt);
	}

	private bool RecvQuestComplete(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();

		if (null == packet)
		{
			return false;
		}

		SByte _result = 0;
		uint _iDungeon_Serial_id = 0;
		SByte _isHero_Exp_Up = 0;
		SByte _isHero_Level_Up = 0;
		uint _newly_obtained_quest_id = 0;

        SByte _professionUpResult = 0;
        uint _professionSKillResUID = 0;
        uint _professionSkillExp = 0;

        // Every field is read in the server's order, even when it is not used, so that each later
        // read lines up with the right bytes.
        packet.parse<SByte>(ref _result);
        packet.parse<uint>(ref _iDungeon_Serial_id);

        // 전문기술 레벨업은 영웅 경험치 획득보다 먼저 응답 오도록 작업되어 있으므로 순서에 주의
        // 전문기술 결과 수신
        packet.parse<SByte>(ref _professionUpResult);
        packet.parse<uint>(ref _professionSKillResUID);
        packet.parse<uint>(ref _professionSkillExp);

		packet.parse<SByte>(ref _isHero_Exp_Up);
		packet.parse<SByte>(ref _isHero_Level_Up);
		packet.parse<uint>(ref _newly_obtained_quest_id);

		// On success, the quest named by the returned serial ID is marked complete. The popup is
		// skipped in the battle scene.
		if (_result == 0)
		{

			ClearQuest((int)_iDungeon_Serial_id);

			if (StageManager.Mode != SceneMode.BattleInGame)
			{
				ShowQuestCompletePopup();
			}
		}
		else if(_result == 1)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Not_Started_Quest"));
		}
		else if(_result == 2)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Invalid_Quest"));
		}
		else if(_result == 3)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Already_Completed_Quest"));
		}
		else if(_result == 4)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotEnoughQuestItem"));
		}
		else if(_result == 5)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Need_Stage_Clear"));
		}

		return true;
	}

    /////////////////////
    // 퀘스트 업데이트
    /////////////////////
	private bool RecvNewQuestInfo(ClientNetwork.PacketRecv packet)
	{
		if (null == packet)
		{
			return false;
		}
		
		// The packet holds a count followed by that many LoadDBQuest records. Each record is
		// applied through SetQuest, so only quests already present are updated.
		uint nQuestInfo = 0; 
		packet.parse<uint>(ref nQuestInfo);

		for (ushort i = 0; i < nQuestInfo; ++i)
		{
			LoadDBQuest _dbQuest = new LoadDBQuest();
			packet.parse<LoadDBQuest>(ref _dbQuest);

			ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SetQuest((int)_dbQuest.m_dwQuestUID, _dbQuest);
		}

		// Sorting runs once after all records are applied, and then the request page is refreshed
		// if it is open.
		ISingletonDontDestroy<AdventurerAssociationManager>.Instance.SortQuest();

		AdventurerRequestPage quest = UIPageManager.GetAdventurerRequestPage ();
		if (null != quest)
		{
            quest.RefreshAll ();
		}

		return true;
	}

    /////////////////////
    // 던전 클리어 정보 알림
    /////////////////////
	private bool RecvDungeonClear(ClientNetwork.PacketRecv packet)
	{
		if (null == packet)
		{
			return false;
		}

		UInt16 _usDungeonID = 0;
		SByte _byMaxDungeonStep = 0;
		packet.parse<UInt16>(ref _usDungeonID);
		packet.parse<SByte>(ref _byMaxDungeonStep);

		return true;
	}

    /////////////////////
    // 던전 클리어 알림
    /////////////////////
	public void UpdateClearInfo(LoadDBADventureDungeonInfo _clearInfo)
	{
		// Replaces the stored clear info. GetCurrentAbyssRuinsFloor reads its abyss floor from
		// then on.
		dungeonClearInfo = _clearInfo;
	}
	#endregion

	#region 어비스 유적지 Net

    /////////////////////
    // 어비스 유적지 시작
    /////////////////////
	public void SendAbyssRuinsStart(int _abyssRuinsUID)
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();

		ClientNetwork.PacketSend pkt = Net.Instance.GetPacketSend((ushort)PROTOCOL.ABYSS_RUINS_STAGE_START_REQ);

		ushort _abyssRuinsID = 0;
		ushort _stageFloor	= 0;
		int _unPickHeroUID	= 0;
	}

	/// <summary>
	/// Result 0 stores the returned stage unique ID in StageManager; codes 1, 2, 4 and 5 show a
	/// warning, and any other code shows nothing.
	/// </summary>
	private bool RecvAbyssRuinsStart(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();

		if ( null == packet )
		{
			return false;
		}

		SByte _result = 0;
		UInt16 _uiStageUniqueID = 0;
		packet.parse<SByte>(ref _result);
		packet.parse<UInt16>(ref _uiStageUniqueID);
		
		if( _result == 0 )
		{
			StageManager.StageUniqueID = (int)_uiStageUniqueID;
		}
		else if( _result == 1 )
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Not_Opened_Stage"));
		}
		else if( _result == 2 )
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_Stage"));
		}
		else if( _result == 4 )
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_NotEnoughKey"));
		}
		else if( _result == 5 )
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"));
		}

		return true;
	}

    /////////////////////
    // 어비스 유적지 클리어
    /////////////////////
	private bool RecvAbyssRuinsClear(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();

		if (null == packet)
		{
			return false;
		}

		UInt16 _uiStageUniqueID = 0;
		UInt16 _uiStageFloor = 0;
		packet.parse<UInt16>(ref _uiStageUniqueID);
		packet.parse<UInt16>(ref _uiStageFloor);

		// The floor from the packet becomes the current abyss ruins floor; the stage unique ID is
		// read but not stored.
		SetCurrentAbyssRuinsFloor((int)_uiStageFloor);

		return true;
	}
	#endregion

	#region 상점_주기_NET

	//////////////////////////
	// 상점 : 상점주기 리셋 시간 받음.
	//////////////////////////
	public static bool RecvShopResetTime(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();

		if (null == packet)
		{
			return false;
		}

		long timeToNextShopReset = 0;
		packet.parse<long>(ref timeToNextShopReset);

		ShopResetLeftTime = timeToNextShopReset;
		ShopResetRecievedTime = UnityEngine.Time.time;

		return true;
	}
	#endregion
}
