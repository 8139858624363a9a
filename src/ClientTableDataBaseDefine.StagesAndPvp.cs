/*
 * Provides static read accessors over client TDB tables. Each nested class pins a path and table
 * and forwards uid and field lookups to TDB, casting stored unsigned ints to int and, when
 * localKey is true, passing stored strings through Localization.Get. Stage adds linear scans by
 * array index that match records on chapter, stage number, difficulty or mode. It also combines
 * those scans with StageManager's clear list to work out the current chapter and the last cleared
 * stage. BardScenario_Info and PVP_TIER_INFO scan their tables the same way, for chapter sizes and
 * score ranges. No class keeps state: each call reads TDB directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static ClientTDBDefine;
using static DefineTdbTableIndex;
using TDBLoader;


// Client Table Database Flag
public partial class ClientTableDataBaseDefine
{
	#region Monster

	#region Skill_Attack_Monster_DB
	public partial class Skill_Attack_Monster
	{
		/// <summary>
		/// Passes the Skill path and attack-monster table inline instead of through constants. With
		/// localKey the stored text is used as a lookup key for Localization.Get; without it the
		/// raw stored text is returned.
		/// </summary>
		public static string GetStringColumn(uint _uid, FieldAttackMonster.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(ClientTDBPath.Skill, TDB_TABLE_INDEX_FLAG.Skill_Attack_Monster, _uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}
	}
	#endregion

	#region Skill_Buff_Monster_DB
	/// <summary>
	/// Accessors for the monster buff skill table; field enums keep column indices typed per table.
	/// </summary>
	public class Skill_Buff_Monster
	{
		public const ClientTDBPath	path	= ClientTDBPath.Skill;
		public const TDB_TABLE_INDEX_FLAG	table	= TDB_TABLE_INDEX_FLAG.Skill_Buff_Monster;

		public static bool Check(uint uid)
		{
			// uid is unsigned, so this only rejects 0, and does so without touching the table.
			if(uid <= 0)
				return false;

			// A record counts as present when TDB reports more than zero columns for the uid.
			int count	= (int)TDB.GetColumnCountByUID(path, table, uid);
			if(count > 0)
				return true;
			else
				return false;
		}
		public static int GetIntColumn(uint _uid, FieldBuffMonster.FIELD type)
		{
			// Columns are stored unsigned; in the default unchecked context a value above
			// int.MaxValue wraps to a negative int.
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, _uid, (uint)type);
			return (int)result;
		}
		public static float GetFloatColumn(uint _uid, FieldBuffMonster.FIELD type)
		{
			float result = TDB.GetColumnFloatValueByUID(path, table, _uid, (uint)type);
			return result;
		}
		public static string GetStringColumn(uint _uid, FieldBuffMonster.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, _uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}
	
	}
	#endregion
		
	#region Skill_CC_Monster_DB
	/// <summary>
	/// Same shape as Skill_Buff_Monster, bound to the monster crowd-control table and its own field
	/// enum.
	/// </summary>
	public class Skill_CC_Monster
	{
		public const ClientTDBPath	path	= ClientTDBPath.Skill;
		public const TDB_TABLE_INDEX_FLAG	table	= TDB_TABLE_INDEX_FLAG.Skill_CC_Monster;

		public static bool Check(uint uid)
		{
			if(uid <= 0)
				return false;

			int count	= (int)TDB.GetColumnCountByUID(path, table, uid);
			if(count > 0)
				return true;
			else
				return false;
		}
		public static int GetIntColumn(uint _uid, FieldCCMonster.FIELD type)
		{
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, _uid, (uint)type);
			return (int)result;
		}
		public static float GetFloatColumn(uint _uid, FieldCCMonster.FIELD type)
		{
			float result = TDB.GetColumnFloatValueByUID(path, table, _uid, (uint)type);
			return result;
		}
		public static string GetStringColumn(uint _uid, FieldCCMonster.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, _uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}
	
	}
	#endregion
		
	#endregion

	#region Chapter

	#region Chapter_DB
	/// <summary>
	/// Chapter takes int uids and casts them to uint at each call, so negatives are screened in
	/// Check but not in the getters.
	/// </summary>
	public class Chapter
	{
		public const ClientTDBPath	path	= ClientTDBPath.Chapter;
		public const TDB_TABLE_INDEX_FLAG	table	= TDB_TABLE_INDEX_FLAG.Chapter_Chapter;

		public static bool Check(int uid)
		{
			// Rejects zero and negatives before the uint cast, where a negative would otherwise
			// become a huge uid.
			if(uid <= 0)
				return false;

			uint count	= 0;
			// Unlike the other Check methods, this goes through the table manager and treats a
			// result code of 0 as found; the count filled through ref is not read.
			var byResult	= TDB.tdbManager.GetTDBTableManager().GetColumnCountByUnique(ref count, (uint)path, (uint)table, (uint)uid);
			if(byResult == 0)
				return true;
			else
				return false;
		}
		public static int GetIntColumn(int _uid, FieldChapter.FIELD type)
		{
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, (uint)_uid, (uint)type);
			return (int)result;
		}
		public static string GetStringColumn(int _uid, FieldChapter.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, (uint)_uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}
	
	}
	#endregion
		
	#endregion

	#region Stage

	#region Stage_Info_DB
	public class Stage
	{
		public const ClientTDBPath	path	= ClientTDBPath.Stage;
		public const TDB_TABLE_INDEX_FLAG	table	= TDB_TABLE_INDEX_FLAG.Stage_Stage_Info;

		public static int GetIntColumn(int _uid, FieldStageInfo.FIELD type)
		{
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, (uint)_uid, (uint)type);
			return (int)result;
		}
		/// <summary>
		/// Casts a raw int to the field enum with no range check, for callers that hold column
		/// indices as ints.
		/// </summary>
		public static int GetIntColumn(int _uid, int type)
		{
			return GetIntColumn(_uid, (FieldStageInfo.FIELD)type);
		}
		public static string GetStringColumn(int _uid, FieldStageInfo.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, (uint)_uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}

		/// <summary>
		/// 다음 스테이지의 UID값을 가져온다.
		/// </summary>
		public static int GetNextStageUniqueID(int _uid)
		{
			int stageID = GetIntColumn(_uid, FieldStageInfo.FIELD.STAGE_STAGE_ID);			/// 현재 스테이지ID
			int chapter = GetIntColumn(_uid, FieldStageInfo.FIELD.STAGE_CHAPTER);			/// 현재 챕터
			int difficulty = GetIntColumn(_uid, FieldStageInfo.FIELD.STAGE_DIFFICULTY);		/// 현재 난이도
			// When the current stage number is 10, the input uid is returned unchanged and no scan
			// happens.
			if (stageID == 10)
				return _uid;
			uint recordCount	= TDB.GetRecordCount(path, table);
			// Looks for the row in the same chapter and difficulty whose stage number is one
			// higher. For example, chapter 2, stage 3, difficulty 1 matches chapter 2, stage 4,
			// difficulty 1.
			for (uint i = 0; i < recordCount; ++i)
			{
				uint DB_stageID		= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_STAGE_ID);
				uint DB_difficulty	= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_DIFFICULTY);
				uint DB_chapter		= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_CHAPTER);

				if ((stageID + 1) == DB_stageID &&
					difficulty == DB_difficulty &&
					chapter == DB_chapter)
				{
					int resultStageUniqueID = (int)TDB.GetRecordUIDByArrayIndex(path, table, i);
					// A successor that StageManager does not treat as an adventure stage also
					// yields the input uid. Callers therefore cannot tell this case from the
					// stage-10 case by the return value.
					if(StageManager.IsAdventureStage(resultStageUniqueID) == false)
						return _uid;
					else
						return resultStageUniqueID;
				}
			}

			// Reached only when no row has the next stage number in the same chapter and
			// difficulty.
			return 0;
		}

		/// <summary>
		/// 스테이지의 UID값을 가져온다.
		/// </summary>
		public static int GetStageUniqueID(int _chapter, int _stageID, StageDifficult _mode)
		{
			// Returns the uid of the first row in array order that matches all three keys, or 0
			// when none does. The int and uint operands are compared as long, so a negative
			// chapter or stage never matches.
			int resultStageUniqueID = 0;
			uint recordCount	= TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				uint DB_chapter		= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_CHAPTER);
				uint DB_stageID		= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_STAGE_ID);
				uint DB_difficulty	= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_DIFFICULTY);

				if (	_stageID == DB_stageID &&
						(uint)_mode == DB_difficulty &&
						_chapter == DB_chapter)
				{
					resultStageUniqueID = (int)TDB.GetRecordUIDByArrayIndex(path, table, i);
					break;
				}
			}

			return resultStageUniqueID;
		}

		/// <summary>
		/// 모드 난이도 타이프에 해당하는 스테이지의 UID를 가져온다.
		/// </summary>
		public static int GetStageUniqueID(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _stageType, int _chapter, int _stageID)
		{
			int resultStageUniqueID = 0;
			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				// The mode is checked first, so rows of other modes skip the chapter and stage
				// reads. Difficulty is ignored here, so when several difficulties share mode,
				// chapter and stage, the first row in array order wins.
				TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE DB_stageType	= (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_MODE);
				if (DB_stageType != _stageType)
					continue;

				uint DB_chapter		= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_CHAPTER);
				uint DB_stageID		= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_STAGE_ID);
				
				if (_stageID == DB_stageID &&  _chapter == DB_chapter)
				{
					resultStageUniqueID = (int)TDB.GetRecordUIDByArrayIndex(path, table, i);
					break;
				}
			}

			return resultStageUniqueID;
		}

		/// <summary>
		/// 스테이지의 UID로 Difficulty를 가져온다.
		/// </summary>
		public static StageDifficult GetDifficultyByStageUniqueID(int _uniqueID)
		{
			// Falls back to Normal when no row matches, which includes unknown uids.
			StageDifficult result = StageDifficult.Normal;
			uint recordCount	= TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				uint DB_chapter		= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_CHAPTER);
				uint DB_stageID		= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_STAGE_ID);
				uint DB_difficulty	= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_DIFFICULTY);

				// Maps each row back to a uid through a second full scan, so the cost grows with
				// the square of the record count. When rows share chapter, stage and difficulty,
				// only the first of them can produce a match.
				int DB_uniqueID = GetStageUniqueID((int)DB_chapter, (int)DB_stageID, (StageDifficult)DB_difficulty);
				if (_uniqueID == DB_uniqueID)
				{
					result = (StageDifficult)DB_difficulty;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// 스테이지의 타입에 해당되는 챕터수
		/// </summary>
		public static int GetChapterCount(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _stageType)
		{
			// Starts at 1, so a mode with no rows, or only chapter-0 rows, still reports one
			// chapter.
			uint maxChapterNum = 1;
			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE DB_stageType = (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_MODE);
				if (DB_stageType != _stageType)
					continue;

				uint DB_chapter	= TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_CHAPTER);
				if (DB_chapter > maxChapterNum)
					maxChapterNum = DB_chapter;
			}

			return (int)maxChapterNum;
		}
		/// <summary>
		/// 현재 챕터를 가져온다.
		/// </summary>
		public static int GetCurrentChapter(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _stageType, int _stageCountInChapter)
		{
			// The clear list comes from StageManager; each entry's stage uid is looked up in this
			// table for its mode and chapter.
			Dictionary<int, LoadDBScenarioStageClearInfo> _clearList = StageManager.Instance.GetClearList();

			int maxChapterNumInClearStage	= 0;
			int result = 0;
			int maxStageNumInClearStage = 0;

			// 스테이지타입이 같은 스테이지를 찾는다.
			#region Auto Stage 시스템 관련 코드.
			foreach (var _each in _clearList)
			{
				var stageMode	= (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)Stage.GetIntColumn(_each.Value.m_iStageUniqueID, FieldStageInfo.FIELD.STAGE_MODE);
				if (stageMode != _stageType)
					continue;

				int chapterNum	= Stage.GetIntColumn(_each.Value.m_iStageUniqueID, FieldStageInfo.FIELD.STAGE_CHAPTER);
				// The counter resets to 1 whenever a higher chapter appears and otherwise
				// increments for every entry of this mode. Entries from lower chapters that come
				// later in dictionary enumeration order are therefore counted too.
				if (chapterNum > maxChapterNumInClearStage)
				{
					maxChapterNumInClearStage = chapterNum;
					maxStageNumInClearStage = 1;
				}
				else
				{
					maxStageNumInClearStage++;
				}
			}

			int chapterCountInDB = Stage.GetChapterCount(_stageType);

			// For example, with _stageCountInChapter 10 and highest cleared chapter 3: a count of
			// 10 gives chapter 4, and a count of 7 gives chapter 3.
			if (maxStageNumInClearStage == _stageCountInChapter)
			{
				result = maxChapterNumInClearStage + 1;
			}
			else
			{
				result = maxChapterNumInClearStage;
			}

			#region 예외.
			// Clamps to the highest chapter in the table for this mode. An empty clear list gives
			// 0, which becomes 1.
			if (result > chapterCountInDB)	result = chapterCountInDB;
			if (result == 0)				result = 1;
			#endregion

			#endregion


			return result;
		}

		/// <summary>
		/// 스테이지의 UID를 리스트로 리턴한다.
		/// </summary>
		public static void GetList(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _stageType, int _chapter, ref List<int> _list)
		{
			// Appends to the caller's list without clearing it, in table array order, so repeated
			// calls accumulate uids.
			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE DB_stageType	= (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_MODE);
				if (DB_stageType != _stageType)
					continue;

				uint DB_chapter = TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)FieldStageInfo.FIELD.STAGE_CHAPTER);
				uint uid		= TDB.GetRecordUIDByArrayIndex(path, table, i);

				// int and uint are compared as long, so a negative _chapter adds nothing.
				if (DB_chapter == _chapter)
				{
					_list.Add((int)uid);
				}

			}
		}
		/// <summary>
		/// 현제 타입에서 가장 높은 스테이지의 UniqueID 를 리턴한다.
		/// </summary>
		public static int GetLastClearedStageUniqueID(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE _stageType, int _chapter)
		{
			// Returns the largest stage uid among cleared stages of the given mode and chapter.
			// The comparison uses uids, not stage numbers, and the result is 0 when nothing in
			// that chapter is cleared.
			Dictionary<int, LoadDBScenarioStageClearInfo> _clearList	= StageManager.Instance.GetClearList();

			int maxStageNumInClearStage		= 0;

			// 스테이지타입이 같은 스테이지를 찾는다.
			foreach (var _each in _clearList)
			{
				var stageMode	= (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)Stage.GetIntColumn(_each.Value.m_iStageUniqueID, FieldStageInfo.FIELD.STAGE_MODE);
				if (stageMode != _stageType)
					continue;

				int chapterNum	= Stage.GetIntColumn(_each.Value.m_iStageUniqueID, FieldStageInfo.FIELD.STAGE_CHAPTER);

				if (_chapter == chapterNum)
				{
					// UniqueID 가 높을수록 선행 스테이지임
					if(_each.Value.m_iStageUniqueID > maxStageNumInClearStage)	{ maxStageNumInClearStage = _each.Value.m_iStageUniqueID;	}
				}
			}

			return maxStageNumInClearStage;
		}
		public static void	GetUnlockHeroList(int _chapter, StageDifficult _difficulty, ref List<int> _heroList)
		{
		}
		public static int	GetStageUniqueIDByUnlockHeroID(int _heroID)
		{
			int resultStageUniqueID = 0;

			return resultStageUniqueID;
		}
		/// <summary>
		/// Adds the uid of every stage whose reward columns hold _itemID. The result is true
		/// whenever the list is non-empty, including entries the caller put there before the call.
		/// </summary>
		public static bool	GetStagesOfDropItem(int _itemID, ref List<int> _stageList)
		{
			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				// Walks the reward fields by incrementing the enum, which relies on REWARD_ID_1
				// through REWARD_ID_5 having consecutive values.
				for (FieldStageInfo.FIELD field = FieldStageInfo.FIELD.REWARD_ID_1; field <= FieldStageInfo.FIELD.REWARD_ID_5; ++field)
				{
					// The uint column is compared as long with the int item id, so a negative id
					// never matches. The break keeps a stage from being added twice when the item
					// fills more than one slot.
					if (TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)field) == _itemID)
					{
						_stageList.Add((int)TDB.GetRecordUIDByArrayIndex(path, table, i));
						break;
					}
				}
			}
			return _stageList.Count > 0;
		}
	}
	#endregion

	#endregion

	#region BardScenario_Info_DB

	/// <summary>
	/// Reads the bard scenario table, which lives under the Stage path alongside the stage info
	/// table.
	/// </summary>
	public class BardScenario_Info
	{
		public const ClientTDBPath path = ClientTDBPath.Stage;
		public const TDB_TABLE_INDEX_FLAG table = TDB_TABLE_INDEX_FLAG.Stage_BARDSCENARIO_INFO;


		public static int GetIntColumn(int _uid, FieldBARDSCENARIOINFO.FIELD type)
		{
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, (uint)_uid, (uint)type);
			return (int)result;
		}
		public static string GetStringColumn(int _uid, FieldBARDSCENARIOINFO.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, (uint)_uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}

		/// <summary>
		/// Counts the rows whose chapter column equals _chapter, giving the number of scenario
		/// stages in that chapter; the result is 0 for an unknown chapter.
		/// </summary>
		public static int GetStageCountInChapter(int _chapter)
		{
			int result = 0;
			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				uint DB_chapter = TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldBARDSCENARIOINFO.FIELD.BARDSCENARIO_INFO_CHAPTER);

				if (DB_chapter == _chapter)
				{
					result++;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the first row in array order with matching chapter and stage number, or 0 when
		/// none matches.
		/// </summary>
		public static int GetUID(int _chapter, int _stageNumber)
		{
			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				uint DB_chapter = TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldBARDSCENARIOINFO.FIELD.BARDSCENARIO_INFO_CHAPTER);
				uint DB_stageNumber = TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldBARDSCENARIOINFO.FIELD.BARDSCENARIO_INFO_ID);

				if (_stageNumber == DB_stageNumber &&
					_chapter == DB_chapter)
				{
					return (int)TDB.GetRecordUIDByArrayIndex(path, table, i);
				}
			}

			return 0;
		}

		/// <summary>
		/// Takes the largest record uid in the table and returns 0 when the table is empty. A uid
		/// above int.MaxValue casts to a negative int and is never chosen.
		/// </summary>
		public static int GetLastStageUID()
		{
			int result = 0;

			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				if ((int)TDB.GetRecordUIDByArrayIndex(path, table, i) > result)
				{
					result = (int)TDB.GetRecordUIDByArrayIndex(path, table, i);
				}
			}

			return result;
		}
	}
    #endregion

	#region BardScene_Info_DB
	/// <summary>
	/// Scene info accessors under the Scene path; no scans or checks, only uid and field lookups.
	/// </summary>
	public class Scene
	{
		public const ClientTDBPath path = ClientTDBPath.Scene;
		public const TDB_TABLE_INDEX_FLAG table = TDB_TABLE_INDEX_FLAG.Scene_Scene_info;


		public static int GetIntColumn(int _uid, FieldSceneInfo.FIELD type)
		{
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, (uint)_uid, (uint)type);
			return (int)result;
		}
		public static string GetStringColumn(int _uid, FieldSceneInfo.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, (uint)_uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}
	}
	#endregion
	
	#region PVPInfo

	/// <summary>
	/// PVP info accessors under the Battle path, following the same Check and getter pattern as the
	/// skill tables but with int uids.
	/// </summary>
	public class PVPInfo
	{
		public const ClientTDBPath path = ClientTDBPath.Battle;
		public const TDB_TABLE_INDEX_FLAG table = TDB_TABLE_INDEX_FLAG.Battle_PVP_Info;

		/// <summary>
		/// Zero and negative uids are rejected before the uint cast.
		/// </summary>
		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(path, table, (uint)uid);
			if (count > 0)
				return true;
			else
				return false;
		}

		public static int GetIntColumn(int _uid, FieldPVPInfo.FIELD type)
		{
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, (uint)_uid, (uint)type);
			return (int)result;
		}
		public static string GetStringColumn(int _uid, FieldPVPInfo.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, (uint)_uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}
	}

	public class PVP_TIER_INFO
	{
		public const ClientTDBPath path = ClientTDBPath.Battle;
		public const TDB_TABLE_INDEX_FLAG table = TDB_TABLE_INDEX_FLAG.Battle_PVP_TIER_INFO;

		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(path, table, (uint)uid);
			if (count > 0)
				return true;
			else
				return false;
		}

		public static int GetIntColumn(int _uid, FieldPVPTIERINFO.FIELD type)
		{
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, (uint)_uid, (uint)type);
			return (int)result;
		}
		public static string GetStringColumn(int _uid, FieldPVPTIERINFO.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, (uint)_uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}

		public static uint GetCount()
		{
			return TDB.GetRecordCount(path, table);
		}
		
		/// <summary>
		/// Returns the array position plus one of the first row whose inclusive score range
		/// contains _score, not the row's stored uid. That number equals the uid only if uids run
		/// 1, 2, 3 in array order. For example, a score inside the third row's range gives 3; a
		/// score outside every range gives 0.
		/// </summary>
		public static int GetPvpTierUIDByScore(uint _score)
		{
			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				uint DB_Score_start = TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldPVPTIERINFO.FIELD.PVPTIERINFO_SCORE_START);
				uint DB_Score_end = TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldPVPTIERINFO.FIELD.PVPTIERINFO_SCORE_END);

				if (DB_Score_start <= _score &&
					DB_Score_end >= _score)
				{
					return (int)(i + 1);
				}
			}

			return 0;
		}

		/// <summary>
		/// Fills tier and level from the first row whose inclusive range holds the score. If no
		/// range matches, both ref values keep whatever the caller passed in.
		/// </summary>
		public static void GetTierByScore(uint _score, ref TypePVPTIER.PVP_TIER _tier, ref int tierLevel)
		{
			uint recordCount = TDB.GetRecordCount(path, table);
			for (uint i = 0; i < recordCount; ++i)
			{
				uint DB_Score_start = TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldPVPTIERINFO.FIELD.PVPTIERINFO_SCORE_START);
				uint DB_Score_end = TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldPVPTIERINFO.FIELD.PVPTIERINFO_SCORE_END);

				if (DB_Score_start <= _score &&
					DB_Score_end >= _score)
				{
					_tier = (TypePVPTIER.PVP_TIER)TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldPVPTIERINFO.FIELD.PVPTIERINFO_TIER);
					tierLevel = (int)TDB.GetColumnIntValueByArrayIndex(path, table, i, (uint)ClientTDBDefine.FieldPVPTIERINFO.FIELD.PVPTIERINFO_LEVEL);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Battle rule accessors; the same Check and getter pattern as PVPInfo, on its own table.
	/// </summary>
	public class BattleRule
	{
		public const ClientTDBPath path = ClientTDBPath.Battle;
		public const TDB_TABLE_INDEX_FLAG table = TDB_TABLE_INDEX_FLAG.Battle_Battle_Rule;

		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(path, table, (uint)uid);
			if (count > 0)
				return true;
			else
				return false;
		}

		public static int GetIntColumn(int _uid, FieldBattleRule.FIELD type)
		{
			UInt32 result = TDB.GetColumnIntValueByUID(path, table, (uint)_uid, (uint)type);
			return (int)result;
		}
		public static string GetStringColumn(int _uid, FieldBattleRule.FIELD type, bool localKey = false)
		{
			StringClass result = TDB.GetColumnStrValueByUID(path, table, (uint)_uid, (uint)type);
			if (localKey)
				return Localization.Get(result.m_string);
			else
				return result.m_string;
		}
	}
	#endregion


	#region Monster

	#region MONSTER_TYPEMonster_Boss_Pattern
	public partial class MONSTER_TYPEMonster_Boss_Pattern
	{
		/// <summary>
		/// Only binds the path and table constants here; other members of this partial class are
		/// declared elsewhere.
		/// </summary>
		public const ClientTDBPath	path	= ClientTDBPath.Monster;
		public const TDB_TABLE_INDEX_FLAG	table	= TDB_TABLE_INDEX_FLAG.Monster_Boss_Pattern;
	}
	#endregion

	#endregion
}
