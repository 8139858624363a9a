/*
 * Holds the player's stage-clear records in one static dictionary keyed by stage unique ID,
 * together with static session values such as the current chapter, stage, mode and difficulty.
 * Records arrive from the server packet handler, from OnClearStage or from test seeding, and
 * AddClearStageInfo keeps the higher achievement count for a stage. The query methods walk the
 * records and read each stage's type, chapter, difficulty and order from the Stage table to answer
 * progress questions. On a first clear, ProcessFirstStageClear sets flags on the shared
 * clearNotice object, which callers read through GetClearEvent. Because the dictionary is static,
 * it persists across instances until OnDestroy empties it.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using ClientEnum;
using static ClientGameDefine;
using static ClientTableDataBaseDefine;
using TypeSTAGESTAGEINFOMODE;
using TypeSTAGESTAGEMODE;


/// <summary>
/// 게임상에서 스테이지의 가장 기초적인 정보들을 관리한다.
/// </summary>
public class StageManager : ISingletonDontDestroy<StageManager>
{
	/// <summary>
	/// Holds one entry per stage. Every query below iterates this dictionary and looks up table
	/// columns for each entry, so its cost grows with the number of cleared stages.
	/// </summary>
	static Dictionary<int, LoadDBScenarioStageClearInfo> _clearInfos = new Dictionary<int, LoadDBScenarioStageClearInfo>();
	/// <summary>
	/// A single shared notice object. Its fields are set but never reset in this class, so a
	/// reservation from one clear persists until something else changes it.
	/// </summary>
	static ClearEvent clearNotice = new ClearEvent();

    #region Chapter
    /// <summary>
    /// 모드별 최대 Chapter 개수.
    /// </summary>
    public static int ChapterCount { get; set; }

    /// <summary>
    /// 현재 진행중인 Adventure Chapter
    /// </summary>
    public static int Chapter { get; set; }
    #endregion

    #region Normal Stage

    /// <summary>
    /// 현재 플레이중인 Stage
    /// </summary>
    public static int StageUniqueID { get; set; }
    #endregion

    #region DailyDungeon
    /// <summary>
    /// 일일던전에서 현재 플레이 중인 DailyDungeonUniqueID (TDB)
    /// </summary>
    public static int DailyDungeonUniqueID { get; set; }

    /// <summary>
    /// 일일던전에서 현재 플레이 중인 DailyDungeonTapId (Client)
    /// </summary>
    public static int DailyDungeonTapID { get; set; }
    #endregion

    #region Cheat

    /// <summary>
    /// Test Play 로 변경할 StageUniqueID
    /// </summary>
    public static int ReserveStageID { get; set; }
    #endregion

    #region 동행 파티

    /// <summary>
    /// 동행할 우호도 동료 Entity Index
    /// </summary>
    public static long FriendAccompanyID { get; set; }

    /// <summary>
    /// 동행하는 우호도 동료의 관계 (길드원 or 친구 or 동행 요청)
    /// </summary>
	public static FriendManager.__FRIEND_RELATION_TYPE__ FriendAccompanyRelation { get; set; }
    #endregion

    #region // 추가
    static string cinematicName = string.Empty;
    public static string ScenarioEventScene { get; set; }

    public static StageDifficult Difficulty { get; set; }

    public static TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE Type { get; set; }

    /// <summary>
    /// 결과창에서 다시 도전 여부
    /// </summary>
    public static bool IsDirectRestart { get; set; }
    #region // 추가 : 모드
    public static ClientGameDefine.BattleType battleType;

    public static ClientGameDefine.BattleType BattleType
    {
        get { return battleType; }
    }
    public static void SetBattleType(ClientGameDefine.BattleType _battleType)
    {
        battleType = _battleType;
    }
    #endregion

    static SceneMode mode;

    public static StageDifficult difficulty;

    public static SceneMode PrevMode { get; set; }
    /// <summary>
    /// Cinematic시 재생하는 index
    /// </summary>
    public static int SceneID { get; set; }

    /// <summary>
    /// CinematicType
    /// </summary>
    public static CinematicType CinematicType { get; set; }
    /// <summary>
    /// 시네마틱 캐릭터 이름
    /// </summary>
    public static string CinematicName
    {
        get { return cinematicName; }
        set { cinematicName = value; }
    }
    #endregion

    public static SceneMode Mode
    {
        get { return mode; }
        // Every assignment moves the old value into PrevMode first. Assigning the same mode twice
        // therefore leaves PrevMode equal to the current mode.
        set {
            PrevMode = mode;
            mode = value;
        }
    }

	public static ClearEvent GetClearEvent()
	{
		return clearNotice;
	}

    public void Init()
    {
        // Test clear data is seeded only in client-only mode. Otherwise the records come from
        // RecvStageClearInfoAck.
        if (ClientGlobalDefine.clientOnly)
            TestSetting();
    }

	public static bool RecvStageClearInfoAck(InputStream stream, ushort chr)
	{
		// A null stream returns false without touching the stored records.
		if(stream == null)
            return false;

		RPPacketStageClearInfoAck packetData = new RPPacketStageClearInfoAck();
		packetData.packetSize		= chr;
		packetData.packetOperation	= (int)EClientOperation.__CLIENT_PACKET_STAGE_CLEAR_INFO_ACK__;
		packetData.ReadData(stream);

		// Each entry goes through AddClearStageInfo, so a duplicate ID keeps its higher count.
		// ProcessFirstStageClear is not run for these entries, so loading does not raise clear
		// notices.
		for(int i=0; i<packetData.m_iStageClearInfoCount; ++i)
			AddClearStageInfo(packetData.m_acStageClearInfo[i].m_iStageUniqueID, (int)packetData.m_acStageClearInfo[i].m_ucAchiveCount);

		return true;
	}

	public static void AddClearStageInfo(int _stageID, int _achiveCount)
	{
        LoadDBScenarioStageClearInfo param;
        param = new LoadDBScenarioStageClearInfo();
        param.m_iStageUniqueID = _stageID;
        // The count is cast to byte, so values above 255 wrap around, for example 256 becomes 0.
        param.m_ucAchiveCount = (byte)_achiveCount;
        param.m_ucEnterCount = 0;
        param.m_ucResetCount = 0;

        if (!_clearInfos.ContainsKey(_stageID))
        {
            _clearInfos.Add(_stageID, param);
        }
        else
        {
            // A new entry replaces the stored one only if its count is strictly higher. With a
            // stored 2, a new 3 replaces it, while a new 2 or 1 is ignored. A replacement resets
            // the enter and reset counts to 0.
            if (param.m_ucAchiveCount > _clearInfos[_stageID].m_ucAchiveCount)
            {
                _clearInfos[_stageID] = param;
            }
        }
	}

	public static void ProcessFirstStageClear(int _stageUniqueID)
	{
        int linkedStageUniqueID_F = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.LinkStageUniqueID_F);
        int linkedStageUniqueID_B = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.LinkStageUniqueID_B);

		// Linked stages are checked only when the cleared stage is an Adventure stage. Content
		// unlocking and the chaos library check run for every stage type.
		if (IsAdventureStage(_stageUniqueID)) {
			CheckLinkedStage (linkedStageUniqueID_F);
			CheckLinkedStage (linkedStageUniqueID_B);
		}

		ContentsManager.CheckOpenableContentsByStageClear(_stageUniqueID);

		// 카오스 라이브러리 체크
		CheckChaosLibraryStage(_stageUniqueID);
	}

	// 연결된 1협곡, 2협곡을 체크하여 다음 난이도 / 챕터를 표시한다.
	private static void CheckLinkedStage(int _linkedStageID)
	{
        // A link ID of 0 means there is no linked stage.
        if (_linkedStageID == 0)
            return;

		int stageDifficulty = ClientTableDataBaseDefine.Stage.GetIntColumn(_linkedStageID, FieldStageInfo.FIELD.Difficulty);
        if (stageDifficulty == (int)StageDifficult.Elite)
        {
            // A harder difficulty is announced only if the current Chapter cannot yet play it,
            // which IsPossibleDifficulty decides from the existing records.
            if (!IsPossibleDifficulty(StageDifficult.Elite, Chapter))
            {
                clearNotice.isReserve = true;
                clearNotice.eventType = ClearEventType.NextDifficulty;
                clearNotice.difficulty = StageDifficult.Elite;
            }
        }
        else if (stageDifficulty == (int)StageDifficult.Myth)
        {
            if (!IsPossibleDifficulty(StageDifficult.Myth, Chapter))
            {
                clearNotice.isReserve = true;
                clearNotice.eventType = ClearEventType.NextDifficulty;
                clearNotice.difficulty = StageDifficult.Myth;
            }
        }

        int stageChapter = ClientTableDataBaseDefine.Stage.GetIntColumn(_linkedStageID, FieldStageInfo.FIELD.Chapter);

		// When the linked stage lies in a different chapter, an already reserved difficulty notice
		// becomes Both. Without one, the notice is NextChapter. Because the F link is checked
		// before the B link, an F link that reserves Elite followed by a B link to another chapter
		// ends as Both.
		if(Chapter != stageChapter)
		{
			if(clearNotice.isReserve)
				clearNotice.eventType = ClearEventType.Both;
			else
			{
				clearNotice.isReserve = true;
				clearNotice.eventType = ClearEventType.NextChapter;
			}
		}
	}

	// 클리어한 카오스 라이브러리 각각의 스테이지가 마지막 스테이지가 아닐 경우 다음 카오스 라이브러리가 오픈됨을 알림
	private static void CheckChaosLibraryStage(int _stageUniqueID)
	{
        TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE stageType = (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.StageType);

		// Only chaos library stages affect the notice here.
		if(stageType != TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.STAGE_STAGE_INFO_MODE_CHAOSLIBRARY)
			return;

        int StageOrder = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.StageOrder);
		// Order 20 reserves NextChapter and order 19 reserves LastStageOpen. Any other order
		// leaves clearNotice unchanged.
		if(StageOrder == 20)
		{
			clearNotice.isReserve = true;
			clearNotice.eventType = ClearEventType.NextChapter;
		}
		else if(StageOrder == 19)
		{
			clearNotice.isReserve = true;
			clearNotice.eventType = ClearEventType.LastStageOpen;
		}
	}


	#region Is Method
	/// <summary>
	/// Adventure 스테이지 여부
	/// </summary>
	public static bool IsAdventureStage(int _stageUniqueID)
	{
        TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE stageType = (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.StageType);
		if(stageType != TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.STAGE_STAGE_INFO_MODE_ADVENTURE)
			return false;

		return true;
	}

	/// <summary>
	/// 해당 UniqueID 를 갖는 Stage에 시나리오 Event Scene 존재 여부
	/// </summary>
	public static bool IsExistPreBattleEventScene(int _stageUniqueID)
	{
		return false;
	}

	/// <summary>
	/// 해당 UniqueID 를 갖는 Stage에 시나리오 Event Scene 존재 여부
	/// </summary>
	public static bool IsExistEndBattleEventScene(int _stageUniqueID)
	{
		return false;
	}

	/// <summary>
	/// 스테이지 클리어 여부 (일반/이벤트 다)
	/// </summary>
	public static bool IsClearedStage(int _stageUniqueID)
	{
		// This is true for a stage of any type once it has a record.
		if(_clearInfos.ContainsKey(_stageUniqueID))
            return true;
        
        return false;
	}

    /// <summary>
    /// 스테이지 클리어 여부 (일반/이벤트 다)
    /// </summary>
    public static bool IsClearedStage(int _stageUniqueID, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _stageType)
    {
        // The stage must have a record and its table StageType must equal _stageType.
        if (_clearInfos.ContainsKey(_stageUniqueID))
        {
            TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE param = (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.StageType);
            if(param == _stageType)
                return true;
        }
        return false;
    }

	/// <summary>
	/// 어드벤처에서 스테이지 클리어 여부
	/// </summary>
	public static bool IsClearedAdventureStage(int _stageUniqueID)
	{
		if(_clearInfos.ContainsKey(_stageUniqueID)
			&& IsAdventureStage(_stageUniqueID))
            return true;
        
		return false;
	}
	#endregion
	#region Get Method
	/// <summary>
	/// 현재 챕터의 스테이지 개수
	/// </summary>
	public static int GetStageCountInCurrentChapter()
	{
        return ClientTableDataBaseDefine.Chapter.GetIntColumn(Chapter, FieldChapter.FIELD.StageGroupCount);
	}

	/// <summary>
	/// 현재 Stage UniqueID 다음 스테이지의 ID
	/// </summary>
	public static int GetNextStageID()
	{
		return Stage.GetNextStageUniqueID(StageUniqueID);
	}

	public static string GetStageName()
	{
        return ClientTableDataBaseDefine.Stage.GetStringColumn(StageUniqueID, FieldStageInfo.FIELD.StageName, false); 
	}

	/// <summary>
	/// 타입별 클리어 스테이지의 갯수를 구한다.
	/// </summary>
    public static int GetStageClearCount(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _type)
	{
        TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE stageType;
		int stageClearCount = 0;
		// The count is taken from the records' own stage IDs and compared to the table type, so it
		// ignores chapter and difficulty.
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			stageType = (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.StageType);
			if(stageType != _type)
				continue;

			stageClearCount++;
		}

		return stageClearCount;
	}


	/// <summary>
	/// 해당 챕터를 클리어했나?
	/// </summary>
	public static bool IsClearChapter(int _chapter, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _type)
	{
		// This is the cumulative number of stages in chapters 1 to _chapter. For example, group
		// counts of 10 and 12 require 22 clears of the given type for _chapter 2.
		int maxStage = 0;
		for(int i=0; i<_chapter; ++i)
            maxStage += ClientTableDataBaseDefine.Chapter.GetIntColumn(i + 1, FieldChapter.FIELD.StageGroupCount);

		int clearStage = GetStageClearCount(_type);

		// Clears from any chapter count toward the total, because GetStageClearCount does not
		// filter by chapter.
		if(clearStage >= maxStage)
			return true;

		return false;
	}

	/// <summary>
	/// 해당 챕터와 난이도를 클리어했나?
	/// </summary>
	public static bool IsClearChapterAndDifficulty(int _chapter, StageDifficult _difficulty)
	{
		// This is the stage count of this chapter alone, not a cumulative one.
		int maxStage = ClientTableDataBaseDefine.Chapter.GetIntColumn(_chapter, FieldChapter.FIELD.StageGroupCount);

		int clearStage = 0;
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			if(!IsAdventureStage(pair.Value.m_iStageUniqueID)) 
				continue;

            int param = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Difficulty);
            int stageID = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Chapter);
        
			if(stageID == _chapter && param == (int)_difficulty) 
				clearStage++;
		}

		// The match must be exact, so the chapter counts as cleared only when the matching
		// Adventure clears equal the chapter's StageGroupCount.
		if(clearStage == maxStage)
			return true;

		return false;
	}

	public static bool IsPossibleLevelToNextChapter()
	{
        // The account level must reach the OpenLevel of chapter Chapter + 1.
        if (AccountDataManager.level < GetNextChapterOpenLevel())
            return false;

		return true;
	}

	/// <summary>
	/// 난이도 플레이 가능 여부
	/// </summary>
	public static bool IsPossibleDifficulty(StageDifficult _difficulty, int _chapter)
	{
		// Returns true as soon as any cleared Adventure stage either lies in the requested chapter
		// and difficulty itself, or links through its F or B column to a stage in that chapter and
		// difficulty. With no records, it returns false.
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
        {
            if (!IsAdventureStage(pair.Value.m_iStageUniqueID))
                continue;

            int param = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Difficulty);
            int stageID = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Chapter);

            if (stageID == _chapter && param == (int)_difficulty)
                return true;

            int linkFStageID = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.LinkStageUniqueID_F);
            int linkBStageID = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.LinkStageUniqueID_B);

            if (linkFStageID != 0)
            {
                int linkedStageChapter = ClientTableDataBaseDefine.Stage.GetIntColumn(linkFStageID, FieldStageInfo.FIELD.Chapter);
                int linkedStageDifficulty = ClientTableDataBaseDefine.Stage.GetIntColumn(linkFStageID, FieldStageInfo.FIELD.Difficulty);

                if (_difficulty == (StageDifficult)linkedStageDifficulty
                    && _chapter == linkedStageChapter)
                    return true;
            }

            if (linkBStageID != 0)
            {
                int linkedStageChapter = ClientTableDataBaseDefine.Stage.GetIntColumn(linkBStageID, FieldStageInfo.FIELD.Chapter);
                int linkedStageDifficulty = ClientTableDataBaseDefine.Stage.GetIntColumn(linkBStageID, FieldStageInfo.FIELD.Difficulty);

                if (_difficulty == (StageDifficult)linkedStageDifficulty
                    && _chapter == linkedStageChapter)
                    return true;
            }
        }

        return false;
	}

	/// <summary>
	/// 플레이 가능한 가장 높은 난이도
	/// </summary>
	public static StageDifficult GetPlayableHighDifficulty(int _chapter)
	{
		// Checks run from hardest to easiest. If neither Myth nor Elite is possible, Normal is
		// returned without any check.
		if(IsPossibleDifficulty(StageDifficult.Myth, _chapter))
			return StageDifficult.Myth;
		else
		{
			if(IsPossibleDifficulty(StageDifficult.Elite, _chapter))
				return StageDifficult.Elite;
			else
				return StageDifficult.Normal;
		}
	}

    public static int GetNextChapterOpenLevel()
    {
        // Reads the row for the next chapter, Chapter + 1, not the current one.
        int level = ClientTableDataBaseDefine.Chapter.GetIntColumn(Chapter + 1, FieldChapter.FIELD.OpenLevel);
		return level;
	}

	/// <summary>
	/// 존재하는 챕터인가?
	/// </summary>
	public static bool IsOpenedChapter(int _chapter, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _type)
	{
		// 1챕터는 바로 오픈
		if(_chapter == 1)
			return true;
		
		// 2챕터부터는 하나 이전 챕터가 클리어 될 경우 오픈 가능
		if(_chapter > 1 && IsClearChapter(_chapter-1, _type))
			return true;

		return false;
	}

	/// <summary>
	/// 난이도별 마지막 클리어 스테이지 UniqueID 를 구한다.
	/// </summary>
	public static int GetLastClearedStageUniqueID(StageDifficult _mode)
	{
		// Returns the highest stage ID among cleared Adventure stages of this difficulty, or 0 if
		// there are none. This relies on numeric ID order, not on StageOrder.
		int lastClearedStageID = 0;
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			if(!IsAdventureStage(pair.Value.m_iStageUniqueID)) 
				continue;

            int param = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Difficulty);
				
			if(param == (int)_mode)
            {
                if (pair.Value.m_iStageUniqueID > lastClearedStageID)
                    lastClearedStageID = pair.Value.m_iStageUniqueID;
            }
        }

		return lastClearedStageID;
	}
	
	/// <summary>
	/// 마지막 클리어 스테이지 UniqueID 를 구한다.
	/// </summary>
	public static int GetLastClearedStageUniqueID()
	{
		// This is the same maximum without the difficulty filter, and it is 0 when no Adventure
		// stage is cleared.
		int lastClearedStageID = 0;
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			if(!IsAdventureStage(pair.Value.m_iStageUniqueID))
                continue;

            if (pair.Value.m_iStageUniqueID > lastClearedStageID)
                lastClearedStageID = pair.Value.m_iStageUniqueID;
        }

        return lastClearedStageID;
	}

	/// <summary>
	/// 특정 스테이지ID버스로 챕터 인덱스를 구한다.
	/// </summary>
	public static int GetChapterByStageUnitqueID(int _uniqueID)
	{
		// 가끔 잘못된 값을 보냄. 예외처리
		if(_uniqueID == 0)
			return 0;

        return ClientTableDataBaseDefine.Stage.GetIntColumn(_uniqueID, FieldStageInfo.FIELD.Chapter);
	}

	/// <summary>
	/// 난이도별 마지막 클리어 챕터를 구한다.
	/// </summary>
	public static int GetLastClearedChapter(StageDifficult _mode)
	{
		// Returns the highest Chapter column among cleared Adventure stages of the given
		// difficulty, or 0 when none match.
		int lastChapter = 0;
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			if(!IsAdventureStage(pair.Value.m_iStageUniqueID)) 
				continue;

            int difficulty = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Difficulty);
            int param = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Chapter);

			if(difficulty == (int)_mode)
				if(param > lastChapter)
					lastChapter = param;
		}

		return lastChapter;
	}

	/// <summary>
	/// 마지막 클리어 챕터를 구한다.
	/// </summary>
	public static int GetLastClearedChapter()
	{
		int lastChapter = 0;
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			if(!IsAdventureStage(pair.Value.m_iStageUniqueID))
                continue;

            int param = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Chapter);

            if (param > lastChapter)
                lastChapter = param;
		}

		return lastChapter;
	}

	/// <summary>
	/// 플레이 가능한 스테이지인가?
	/// </summary>
	public static bool IsPlayableStage(StageDifficult _difficulty, int _stageUniqueID)
	{
        // A stage is playable if a cleared Adventure stage in the same chapter and difficulty has
        // the same order or the order just before it. For example, a cleared order 3 makes orders
        // 3 and 4 playable. Failing that, order 1 of the chapter is always playable.
        int orderInChapter = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.StageOrder);
        int chapter = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.Chapter);

		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			if(!IsAdventureStage(pair.Value.m_iStageUniqueID)) 
				continue;

            int difficulty = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Difficulty);
            int orderParam = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.StageOrder);
            int chapterParam = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Chapter);
			
			if(chapterParam != chapter)
				continue;

			if(difficulty != (int)_difficulty)
				continue;

            // 같은 순서면 허용
			if(orderParam == orderInChapter)
				return true;

            // 플레이가능한 순서보다 1순서 많으면 허용 (다음 스테이지)
            if (orderParam + 1 == orderInChapter)
                return true;
		}
				
		// 플레이 가능 스테이지를 만족하지 않으나, 해당 챕터의 첫 번째 스테이지면 플레이 가능.
		if(IsFirstStageInChapter(_stageUniqueID, chapter))
			return true;
		
		return false;
	}

	/// <summary>
	/// 해당 스테이지가 Chapter의 첫 번째 스테이지 인가?
	/// </summary>
	public static bool IsFirstStageInChapter(int _stageUniqueID, int _chapter)
	{
        // The table chapter is compared with _chapter, so a stage with order 1 in another chapter
        // returns false.
        int orderInChapter = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.StageOrder);
        int chapter = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.Chapter);
			
		if(orderInChapter == 1 && chapter == _chapter)
			return true;

		return false;
	}

	/// <summary>
	/// 난이도별 챕터 별 달성도(별갯수) 가져오기
	/// </summary>
	public static int GetAchiveCountInChapter(StageDifficult _difficulty, int _chapterID)
	{
		// Sums the stored achievement counts of cleared Adventure stages in the chapter and
		// difficulty, for example 3 + 2 + 3 = 8 for three stages.
		int achiveCounter = 0;
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			if(!IsAdventureStage(pair.Value.m_iStageUniqueID)) 
				continue;

            int difficulty = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Difficulty);
            int chapterParam = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Chapter);

			if(chapterParam == _chapterID && difficulty == (int)_difficulty)
				achiveCounter += pair.Value.m_ucAchiveCount;
		}

		return achiveCounter;
	}

	/// <summary>
	/// 해당 챕터ID와 난이도를 가진 클리어한 스테이지의 총 획득 별 개수
	/// </summary>
	public static int GetClearStageAchiveCountInChapter(int _chapterID, StageDifficult _difficulty)
	{
		// This gives the same sum as GetAchiveCountInChapter, with the parameters in the opposite
		// order.
		int achiveCounter = 0;
		foreach(KeyValuePair<int, LoadDBScenarioStageClearInfo> pair in _clearInfos)
		{
			if(!IsAdventureStage(pair.Value.m_iStageUniqueID))
                continue;

            int param = ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Chapter);
            StageDifficult difficulty = (StageDifficult)ClientTableDataBaseDefine.Stage.GetIntColumn(pair.Value.m_iStageUniqueID, FieldStageInfo.FIELD.Difficulty);

			if(param == _chapterID && difficulty == _difficulty)
				achiveCounter += pair.Value.m_ucAchiveCount;
		}

		return achiveCounter;
	}


	/// <summary>
	/// 클리어한 스테이지 목록 반환
	/// </summary>
	public Dictionary<int, LoadDBScenarioStageClearInfo> GetClearList()
	{
		// Returns the live static dictionary, so changes made by the caller alter the stored
		// records.
		return _clearInfos;
	}

	public int StageType(int stageUniqueID)
	{
		// Returns the table StageType only for stages with a record, and -1 otherwise.
		if(_clearInfos.ContainsKey(stageUniqueID))
            return ClientTableDataBaseDefine.Stage.GetIntColumn(stageUniqueID, FieldStageInfo.FIELD.StageType);
        		
		return -1;
	}

	/// <summary>
	/// 새로 클리어한 스테이지 정보
	/// </summary>
	public void OnClearStage(int _stageUniqueID, ClientGameDefine.BattleType _type, int _achiveCount)
	{
        // The cleared check must run before AddClearStageInfo. If the record were added first, the
        // stage would always look cleared and ProcessFirstStageClear would never run.
        if (!IsClearedStage(_stageUniqueID))
        {
            ProcessFirstStageClear(_stageUniqueID);
        }
		AddClearStageInfo(_stageUniqueID, _achiveCount);
	}

    public bool Get(int stageID, ref LoadDBScenarioStageClearInfo clearInfo)
    {
        // Returns false and leaves clearInfo untouched when the ID has no record.
        if (_clearInfos.ContainsKey(stageID))
        {
            clearInfo = _clearInfos[stageID];
            return true;
        }
        return false;
    }

    protected override void OnDestroy()
	{
		// Empties the static records, which would otherwise persist beyond this instance.
		_clearInfos.Clear();
	}

    private void TestSetting()
    {
        // Seeds fixed stage IDs with an achievement count of 3 through the normal add path.
        AddClearStageInfo(2101, 3 );
        AddClearStageInfo(2102, 3 );
        AddClearStageInfo(2103, 3 );
        AddClearStageInfo(2104, 3 );
        AddClearStageInfo(2105, 3 );
        AddClearStageInfo(2106, 3 );
        AddClearStageInfo(2107, 3 );
        AddClearStageInfo(2108, 3 );
        AddClearStageInfo(2109, 3 );
        AddClearStageInfo(2110, 3 );
        AddClearStageInfo(2111, 3 );
        AddClearStageInfo(2112, 3 );
        AddClearStageInfo(2113, 3 );
        AddClearStageInfo(2114, 3 );
        AddClearStageInfo(2115, 3 );
        AddClearStageInfo(2116, 3 );
        AddClearStageInfo(2117, 3 );
        AddClearStageInfo(2118, 3 );
        AddClearStageInfo(2119, 3 );
        AddClearStageInfo(2120, 3 );

        AddClearStageInfo(2201, 3);
    }
}

	#endregion
