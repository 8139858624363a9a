/*
 * Keeps the client's local copy of achievement and mission progress, filled by three network
 * handlers that Init registers, and shows a popup when an entry newly reaches its target. Server
 * packets carry only a key, a progress count and a reward flag. AddItem, AddBuffer and UpdateItem
 * read every other field from the achievement table by that key. RecvRefreshAchievementList queues
 * newly completed, unrewarded keys, and DisplayAchv shows them one at a time, held back by scene,
 * mode and the _isAnimate flag that AnimEnd clears. CheckNewMark recounts completed but unrewarded
 * entries after changes and toggles the object passed to SetNewObject.
 */
using System.Collections.Generic;
using ClientNetwork;

public class AchievementPopupManager : ISingletonDontDestroy < AchievementPopupManager > {
	public void SetNewObject(UnityEngine.GameObject NewObj) {
		// The object is stored before the recount so that the mark reflects the current list as
		// soon as it is attached.
		SomethingNewObject = NewObj;
		CheckNewMark();
	}

	/// <summary>
	/// Popup controller used outside battle; AchievementStartPage assigns it when it is still null.
	/// </summary>
	public AchievementPopupController_NGUI _AchvPopup_NGUI;
	/// <summary>
	/// When true, the next list packet clears _AchvInformation before parsing and then resets this
	/// flag to false.
	/// </summary>
	public bool _isCalendarChanged { get; set; }
	public struct AchievementStruct {
		public TypeACHIEVEMENTDIVISION.ACHIEVEMENT_DIVISION _AchvType;
		public TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP _AchvKind;
	}
	public struct AchvPopup {
		public ushort ICON_TYPE;
		public ushort ICON_ID;
		public string _AchvTitle;
		public string _AchvDescription;
	}
	/// <summary>
	/// Set when a popup starts and cleared only by AnimEnd; while it is true, DisplayAchv keeps
	/// rescheduling itself instead of showing the next entry.
	/// </summary>
	public bool _isAnimate;
	/// <summary>
	/// Holds the icon, text and tap kind of the popup being shown, so DelayDisplay can read them
	/// without parameters.
	/// </summary>
	private AchievementPopupManager.DelayOnlyUse _DelaySave;
	/// <summary>
	/// Keys of entries that reached their target while still unrewarded, in arrival order;
	/// DisplayAchv removes one key per shown popup.
	/// </summary>
	private Queue < int > _PopupQueue = new Queue < int >();

	private UnityEngine.GameObject SomethingNewObject;
	/// <summary>
	/// Counts of completed but unrewarded entries, recomputed from zero on every CheckNewMark call;
	/// missions are the daily, weekly and repetition taps, achievements are everything else.
	/// </summary>
	private int Ahcv_ClearCount;
	private int Mission_ClearCount;

	//업적 클라이언트 로컬 관리
	public List<AchvInformation> _AchvInformation = new List<AchvInformation>();
	/// <summary>
	/// Table-filled copies of daily, weekly and repetition entries; Init and a full list packet
	/// clear it.
	/// </summary>
	private List<AchvInformation> _MissionBuffer = new List<AchvInformation>();
	/// <summary>
	/// Keys collected by DateChanged for removal; nothing in the shown code empties it.
	/// </summary>
	private List<uint> _DeleteMissionBuffer = new List<uint>();
	/// <summary>
	/// Reused scratch value for parsing. Adding a struct to a list stores a copy, so overwriting it
	/// for the next record leaves earlier list entries unchanged.
	/// </summary>
	private AchvInformation _tempInfo = new AchvInformation();
	private List<AchvInformation> _tempList = new List<AchvInformation>();
	//알림 업적 구조체
	public struct AchvInformation {
		public ushort UNIQUE_KEY;
		public TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP ACHIEVEMENT_TAP_TYPE;
		public int DISPLAY_NUMBER;
		public uint PROGRESS_COUNT;
		public TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE MOVE_TYPE;
		public ushort RewardType;
		public ushort ITEM_ID;
		public ulong ITEM_VALUE;
		public ushort ICON_TYPE;
		public ushort ICON_ID;
		public string TITLE_LOCAL_KEY;
		public string SUBSTANCE_LOCAL_KEY;
		public byte IS_REWARD_ACHIEVEMENT;
		public byte ACHIEVEMENT_GROUP;
		public ushort ACHIEVEMENT_TYPE;
		public uint DISPLAY_VALUE;

		/// <summary>
		/// Resets every field to zero, empty strings and fixed enum members, so no value from an
		/// earlier parse carries over.
		/// </summary>
		public void ClearInfo(){
			UNIQUE_KEY = 0;
			ACHIEVEMENT_TAP_TYPE = TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_EPISODE;
			DISPLAY_NUMBER = 0;
			PROGRESS_COUNT = 0;
			MOVE_TYPE = TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.TYPE_ACHIEVEMENT_MOVE_SIEGE;
			RewardType = 0;
			ITEM_ID = 0;
			ITEM_VALUE = 0;
			ICON_TYPE = 0;
			ICON_ID = 0;
			TITLE_LOCAL_KEY = string.Empty;
			SUBSTANCE_LOCAL_KEY = string.Empty;
			IS_REWARD_ACHIEVEMENT = 0;
			ACHIEVEMENT_GROUP = 0;
			ACHIEVEMENT_TYPE = 0;
			DISPLAY_VALUE = 0;
		}
	}

	//알림 기능 지연 로직 구조체
	private struct DelayOnlyUse {
		public bool isBattleUI;
		public ushort _GetRewardType;
		public ushort _GetIconType;
		public ushort _GetIconId;
		public string _GetDescText;
		public TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP _MyKind;
	}

	protected override void OnDestroy() { }

	//업적 리스트 구조체 insert
	public void AddItem(AchvInformation _MyInfo) {
		AchvInformation _MyStructure = new AchvInformation();
		_MyStructure.UNIQUE_KEY = _MyInfo.UNIQUE_KEY;
		_MyStructure.PROGRESS_COUNT = _MyInfo.PROGRESS_COUNT;
		_MyStructure.IS_REWARD_ACHIEVEMENT = _MyInfo.IS_REWARD_ACHIEVEMENT;
		_MyStructure.DISPLAY_NUMBER = ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_NUMBER);
		_MyStructure.DISPLAY_VALUE = (uint)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_VALUE);
		_MyStructure.ICON_ID = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ICON_ID);
		_MyStructure.ICON_TYPE = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ICON_TYPE);
		_MyStructure.ACHIEVEMENT_GROUP = (byte)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_GROUP);
		_MyStructure.RewardType = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_TYPE);
		_MyStructure.ITEM_ID = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_TABLE);
		_MyStructure.ITEM_VALUE = (ulong)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_VALUE);
		_MyStructure.MOVE_TYPE = (TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.MOVE_TYPE);
		_MyStructure.SUBSTANCE_LOCAL_KEY = ClientTableDataBaseDefine.Achievement.GetStringColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.SUBSTANCE_LOCAL_KEY);
		// ACHIEVEMENT_TAP_TYPE comes from the ACHIEVEMENT_TYPE column, and ACHIEVEMENT_TYPE comes
		// from the ACHIEVEMENT_DIVISION column; ClearCheck and RecvAchievementComplete compare
		// against these same columns.
		_MyStructure.ACHIEVEMENT_TAP_TYPE = (TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_TYPE);
		_MyStructure.TITLE_LOCAL_KEY = ClientTableDataBaseDefine.Achievement.GetStringColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.TITLE_LOCAL_KEY);
		_MyStructure.ACHIEVEMENT_TYPE = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_DIVISION);

		_AchvInformation.Add(_MyStructure);
	}

	//임무 백업 구조체 Insert
	public void AddBuffer(AchvInformation _MyInfo) {
		AchvInformation _MyStructure = new AchvInformation();
		_MyStructure.UNIQUE_KEY = _MyInfo.UNIQUE_KEY;
		_MyStructure.PROGRESS_COUNT = _MyInfo.PROGRESS_COUNT;
		_MyStructure.IS_REWARD_ACHIEVEMENT = _MyInfo.IS_REWARD_ACHIEVEMENT;
		_MyStructure.DISPLAY_NUMBER = ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_NUMBER);
		_MyStructure.DISPLAY_VALUE = (uint)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_VALUE);
		_MyStructure.ICON_ID = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ICON_ID);
		_MyStructure.ICON_TYPE = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ICON_TYPE);
		_MyStructure.ACHIEVEMENT_GROUP = (byte)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_GROUP);
		_MyStructure.RewardType = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_TYPE);
		_MyStructure.ITEM_ID = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_TABLE);
		_MyStructure.ITEM_VALUE = (ulong)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_VALUE);
		_MyStructure.MOVE_TYPE = (TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.MOVE_TYPE);
		_MyStructure.SUBSTANCE_LOCAL_KEY = ClientTableDataBaseDefine.Achievement.GetStringColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.SUBSTANCE_LOCAL_KEY);
		_MyStructure.ACHIEVEMENT_TAP_TYPE = (TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_TYPE);
		_MyStructure.TITLE_LOCAL_KEY = ClientTableDataBaseDefine.Achievement.GetStringColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.TITLE_LOCAL_KEY);
		_MyStructure.ACHIEVEMENT_TYPE = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyInfo.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_DIVISION);

		_MissionBuffer.Add(_MyStructure);
	}

	//업적 데이터 구조체 지우기
	public void DeleteItem(long _AchvUniqueKey) {
		for(int i = 0; i < _AchvInformation.Count; i++) {
			if(_AchvInformation[i].UNIQUE_KEY == _AchvUniqueKey) {
				_AchvInformation.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Returns a copy of the first matching entry, so changing the result does not change the list.
	/// </summary>
	public AchvInformation GetItem(long _TargetKey) {
		foreach(AchvInformation _thisINFO in _AchvInformation) {
			if(_thisINFO.UNIQUE_KEY == _TargetKey) {
				return _thisINFO;
			}
		}
		// When nothing matches, a sentinel with UNIQUE_KEY ushort.MaxValue and all other fields at
		// default is returned; callers detect a miss by comparing UNIQUE_KEY with the key they
		// asked for.
		AchvInformation NoINFO = new AchvInformation {
			UNIQUE_KEY = ushort.MaxValue
		};

		return NoINFO;
	}



	//업적 리스트 구조체 UPDATE
	public void UpdateItem(long _AchvTDBIDKey, AchvInformation _ChangeInfo, byte _isComplete = 0, byte _isNouse = 0) {
		for(int i = 0; i < _AchvInformation.Count; i++) {
			if(_AchvInformation[i].UNIQUE_KEY == _AchvTDBIDKey) {
				AchvInformation _MyStructure = new AchvInformation();
				_MyStructure.UNIQUE_KEY = _ChangeInfo.UNIQUE_KEY;
				_MyStructure.PROGRESS_COUNT = _ChangeInfo.PROGRESS_COUNT;
				_MyStructure.IS_REWARD_ACHIEVEMENT = _ChangeInfo.IS_REWARD_ACHIEVEMENT;
				_MyStructure.DISPLAY_NUMBER = ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_NUMBER);
				_MyStructure.DISPLAY_VALUE = (uint)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_VALUE);
				_MyStructure.ACHIEVEMENT_GROUP = (byte)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyStructure.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_GROUP);
				_MyStructure.ICON_ID = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.ICON_ID);
				_MyStructure.ICON_TYPE = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.ICON_TYPE);
				_MyStructure.RewardType = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_TYPE);
				_MyStructure.ITEM_ID = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_TABLE);
				_MyStructure.ITEM_VALUE = (ulong)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.REWARD_VALUE);
				_MyStructure.MOVE_TYPE = (TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.MOVE_TYPE);
				_MyStructure.SUBSTANCE_LOCAL_KEY = ClientTableDataBaseDefine.Achievement.GetStringColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.SUBSTANCE_LOCAL_KEY);

				// _isNouse forces the SOLE tap type instead of the table value.
				if(_isNouse == 1) {
					_MyStructure.ACHIEVEMENT_TAP_TYPE = TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_SOLE;
				} else {
					_MyStructure.ACHIEVEMENT_TAP_TYPE = (TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_TYPE);
				}

				_MyStructure.TITLE_LOCAL_KEY = ClientTableDataBaseDefine.Achievement.GetStringColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.TITLE_LOCAL_KEY);
				_MyStructure.ACHIEVEMENT_TYPE = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyStructure.UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_DIVISION);
				// A completed entry is marked rewarded and its progress is raised to the table
				// target. For example, target 10 with server progress 7 is stored as progress 10.
				if(_isComplete == 1) {
					_MyStructure.IS_REWARD_ACHIEVEMENT = 1;
					_MyStructure.PROGRESS_COUNT = (uint)ClientTableDataBaseDefine.Achievement.GetintColumn(_ChangeInfo.UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_VALUE);
				}

				_AchvInformation[i] = _MyStructure;
				return;
			}
		}
	}

	/// <summary>
	/// An entry counts when PROGRESS_COUNT &gt;= DISPLAY_VALUE and IS_REWARD_ACHIEVEMENT is 0. For
	/// example, progress 5, target 5, reward 0 on a weekly tap gives Mission_ClearCount 1, which
	/// activates the mark object.
	/// </summary>
	private void CheckNewMark() {
		Ahcv_ClearCount = 0;
		Mission_ClearCount = 0;

		for(int i = 0; i < _AchvInformation.Count; i++) {
			if(_AchvInformation[i].PROGRESS_COUNT >= _AchvInformation[i].DISPLAY_VALUE) {

				if(_AchvInformation[i].IS_REWARD_ACHIEVEMENT == 0) {
					if(_AchvInformation[i].ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPED_ACHIEVEMENT_TAP_DAILY ||
						_AchvInformation[i].ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_WEEKLY ||
						_AchvInformation[i].ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_REPETITION) {
						Mission_ClearCount += 1;
					} else {

						Ahcv_ClearCount += 1;
					}
				}
			}
		}

		// Before SetNewObject runs, the counts are still recomputed but no object is toggled.
		if(SomethingNewObject != null) {
			if(Ahcv_ClearCount > 0 || Mission_ClearCount > 0) {
				SomethingNewObject.SetActive(true);
			} else {
				SomethingNewObject.SetActive(false);
			}
		}
	}

	//업적 보상 받음
	public bool RecvAchievementComplete(PacketRecv packet) {
		// Packet layout: result code, then the key of the achievement whose reward was granted.
		ushort rtn = 0;
		packet.parse(ref rtn);

		if(rtn != (ushort)EN_MESSAGE_FLAG.FLAG.TYPE_ACHIEVEMENT_MESSAGE_SUCCESS_FLAG) {
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)rtn).ToString(), false);
			ISingletonDontDestroy < Main >.Instance.HideWait();
			return false;
		}

		ushort _AchieveClearKey = 0;
		packet.parse(ref _AchieveClearKey);

		// The entry is read before DeleteItem so that its tap, division, group and reward item
		// stay available for the search below.
		AchvInformation _OldInfo = GetItem(_AchieveClearKey);

		ushort[] ITEM_ID = { _OldInfo.ITEM_ID };
		int[] ITEM_VALUE = { (int)_OldInfo.ITEM_VALUE };

		ClientGameDefine.MsgNotify("Mission_GetReward_Complete", true);

		bool _CheckNext = false;

		DeleteItem(_AchieveClearKey);

		// Scans table records starting at index 1 for the next stage: same tap type, same division
		// and a group one higher. For example, a cleared group 3 adds each group 4 record of the
		// same tap and division with progress 0.
		for(int i = 1; i < TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Achievement, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Achievement_Achievement); i++) {
			TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP MyTapKind = (TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)ClientTableDataBaseDefine.Achievement.GetintColumn(i, FieldAchievement.FIELD.ACHIEVEMENT_TYPE);
			ushort MyDivision = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(i, FieldAchievement.FIELD.ACHIEVEMENT_DIVISION);
			byte MyGroup = (byte)ClientTableDataBaseDefine.Achievement.GetintColumn(i, FieldAchievement.FIELD.ACHIEVEMENT_GROUP);

			if(_OldInfo.ACHIEVEMENT_TAP_TYPE == MyTapKind && _OldInfo.ACHIEVEMENT_TYPE == MyDivision && (_OldInfo.ACHIEVEMENT_GROUP + 1) == MyGroup) {
				AchvInformation _NewInfo = new AchvInformation() {
					UNIQUE_KEY = (ushort)i,
					PROGRESS_COUNT = 0,
					IS_REWARD_ACHIEVEMENT = 0
				};
				AddItem(_NewInfo);
				_CheckNext = true;
			}
		}

		// When no next stage exists, the cleared key is put back as fully progressed and rewarded,
		// so it stays in the list as finished.
		if(_CheckNext == false) {
			AchvInformation _NewInfo = new AchvInformation() {
				UNIQUE_KEY = _AchieveClearKey,
				PROGRESS_COUNT = (uint)ClientTableDataBaseDefine.Achievement.GetintColumn(_AchieveClearKey, FieldAchievement.FIELD.DISPLAY_VALUE),
				IS_REWARD_ACHIEVEMENT = 1
			};
			AddItem(_NewInfo);
		}
		CheckNewMark();
		AchievementManager.Instance.CallAchievementPage();
		return true;
	}

	public void DateChanged() {
		for(int i = 0; i < _AchvInformation.Count; i++) {
			if(_AchvInformation[i].ACHIEVEMENT_TAP_TYPE != TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPED_ACHIEVEMENT_TAP_DAILY &&
					_AchvInformation[i].ACHIEVEMENT_TAP_TYPE != TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_WEEKLY &&
					_AchvInformation[i].ACHIEVEMENT_TAP_TYPE != TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_REPETITION) {

				continue;
			}
			_DeleteMissionBuffer.Add((uint)_AchvInformation[i].UNIQUE_KEY);
		}

		foreach(uint _thisKey in _DeleteMissionBuffer) {
			DeleteItem(_thisKey);
		}
	}

	//업적 리스트
	public bool RecvAchievementList(PacketRecv packet) {
		// Packet layout: result code, a division byte, a record count, then per record a ushort
		// key, a reward byte and a ushort progress; the refresh packet orders its last two fields
		// the other way round.
		ushort rtn = 0;
		packet.parse(ref rtn);

		if(rtn != (ushort)EN_MESSAGE_FLAG.FLAG.TYPE_ACHIEVEMENT_MESSAGE_SUCCESS_FLAG) {
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)rtn).ToString(), false);
			ISingletonDontDestroy < Main >.Instance.HideWait();
			return false;
		}

		byte _Division = 0;
		ushort _Count = 0;

		packet.parse(ref _Division);
		packet.parse(ref _Count);


		if(_isCalendarChanged) {
			_AchvInformation.Clear();
			_isCalendarChanged = false;
		}

		_tempInfo.ClearInfo();

		// Records accumulate in _tempList across packets; only a packet whose division is 1
		// applies and empties them, so records from other division values wait for the next
		// division 1 packet.
		for(int i = 0; i < _Count; i++) {
			ushort _UNIQUE_KEY = 0;
			byte _IS_REWARD_ACHIEVEMENT = 0;
			ushort _PROGRESS_COUNT = 0;

			packet.parse(ref _UNIQUE_KEY);
			packet.parse(ref _IS_REWARD_ACHIEVEMENT);
			packet.parse(ref _PROGRESS_COUNT);

			_tempInfo.UNIQUE_KEY = _UNIQUE_KEY;
			_tempInfo.PROGRESS_COUNT = _PROGRESS_COUNT;
			_tempInfo.IS_REWARD_ACHIEVEMENT = _IS_REWARD_ACHIEVEMENT;
			_tempInfo.ACHIEVEMENT_TAP_TYPE = (TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)ClientTableDataBaseDefine.Achievement.GetintColumn(_UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_TYPE);
			_tempList.Add(_tempInfo);
		}

		//업적 전체 받기
		if(_Division == 1) {
			_AchvInformation.Clear();
			_MissionBuffer.Clear();
			if(_tempList.Count > 0) {

				for(int i = 0; i < _tempList.Count; i++) {

					if(_tempList[i].ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_REPETITION ||
						_tempList[i].ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_WEEKLY ||
						_tempList[i].ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPED_ACHIEVEMENT_TAP_DAILY) {
						AddBuffer(_tempList[i]);
					}
					AddItem(_tempList[i]);

					// Compares against the table target directly because the freshly added entry
					// is not re-read. The mark is recounted only when some record is complete and
					// unrewarded.
					if(_tempList[i].PROGRESS_COUNT >= ClientTableDataBaseDefine.Achievement.GetintColumn(_tempList[i].UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_VALUE)) {
						if(_tempList[i].IS_REWARD_ACHIEVEMENT == 0) {
							CheckNewMark();
						}
					}
				}
			}
			_tempList.Clear();
			if(AchievementManager.Instance != null) {
				
				AchievementManager.Instance.CallAchievementPage();
			}
		}

		return true;
	}

	//업적 진행도 갱신
	public bool RecvRefreshAchievementList(PacketRecv packet) {
		// Packet layout: result code, ushort key, ushort progress, reward byte.
		ushort rtn = 0;
		packet.parse(ref rtn);

		if(rtn != (ushort)EN_MESSAGE_FLAG.FLAG.TYPE_ACHIEVEMENT_MESSAGE_SUCCESS_FLAG) {
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)rtn).ToString(), false);
			ISingletonDontDestroy < Main >.Instance.HideWait();
			return false;
		}

		ushort _UNIQUE_KEY = 0;
		byte _IS_REWARD_ACHIEVEMENT = 0;
		ushort _PROGRESS_COUNT = 0;

		packet.parse(ref _UNIQUE_KEY);
		packet.parse(ref _PROGRESS_COUNT);
		packet.parse(ref _IS_REWARD_ACHIEVEMENT);

		_tempInfo.UNIQUE_KEY = _UNIQUE_KEY;
		_tempInfo.PROGRESS_COUNT = _PROGRESS_COUNT;
		_tempInfo.IS_REWARD_ACHIEVEMENT = _IS_REWARD_ACHIEVEMENT;
		_tempInfo.ACHIEVEMENT_TAP_TYPE = (TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)ClientTableDataBaseDefine.Achievement.GetintColumn(_UNIQUE_KEY, FieldAchievement.FIELD.ACHIEVEMENT_TYPE);

		// The reward byte is passed as _isComplete, so a rewarded entry gets its progress raised
		// to the table target. An unknown key is not added here.
		UpdateItem(_tempInfo.UNIQUE_KEY, _tempInfo, _tempInfo.IS_REWARD_ACHIEVEMENT);

		if(_tempInfo.ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPED_ACHIEVEMENT_TAP_DAILY ||
			_tempInfo.ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_REPETITION ||
			_tempInfo.ACHIEVEMENT_TAP_TYPE == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.TYPE_ACHIEVEMENT_TAP_WEEKLY) {
			AddBuffer(_tempInfo);
		}

		// Only completed, unrewarded progress triggers a popup: the key is queued, one popup is
		// attempted and the mark is recounted.
		if(_tempInfo.PROGRESS_COUNT >= ClientTableDataBaseDefine.Achievement.GetintColumn(_tempInfo.UNIQUE_KEY, FieldAchievement.FIELD.DISPLAY_VALUE)) {
			if(_tempInfo.IS_REWARD_ACHIEVEMENT == 0) {
				AddQueue(_tempInfo.UNIQUE_KEY);
				DisplayAchv();
				CheckNewMark();
			}
		}

		if(AchievementManager.Instance != null) {
			
			AchievementManager.Instance.CallAchievementPage();
		}

		return true;
	}

	/// <summary>
	/// Must run before the three packets arrive, otherwise their handlers are not registered; it
	/// also resets the calendar flag and the mission buffer.
	/// </summary>
	public void Init() {
		_isCalendarChanged = false;
		_MissionBuffer.Clear();

		Net.Instance.AddNetworkFunction((ushort)EN_PACKET_ID.PACKET_ID_LOBBY_16__ACHIEVEMENT_LIST_RECV, RecvAchievementList);
		Net.Instance.AddNetworkFunction((ushort)EN_PACKET_ID.PACKET_ID_LOBBY_17__ACHIEVEMENT_LIST_REFRESH_RECV, RecvRefreshAchievementList);
		Net.Instance.AddNetworkFunction((ushort)EN_PACKET_ID.PACKET_ID_LOBBY_21__ACHIEVEMENT_COMPLETE_RECV, RecvAchievementComplete);
	}

	//업적 달성으로 갱신해야 하는 클라이언트 키값 큐
	private bool AddQueue(int UNIQUE_ID) {
		_PopupQueue.Enqueue(UNIQUE_ID);
		return true;
	}

	public void AnimEnd() {
		_isAnimate = false;
	}


	/// <summary>
	/// Shows at most one queued entry per call. Each blocking condition (tutorial running, loading,
	/// login, start or scenario scene, empty scene name, mode other than battle or lobby, visible
	/// loading screen, popup still animating) retries the same method after one second. An empty
	/// queue stops without a retry.
	/// </summary>
	public void DisplayAchv() {

		string ActiveSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		if(BattleController.Instance != null && BattleController.Instance.IsTutorialStart()) {
			Invoke("DisplayAchv",1.0f);
			return;
		}

		if(ActiveSceneName.Contains("Loading") || ActiveSceneName.Contains("Login") || ActiveSceneName.Contains("Start") || ActiveSceneName.Contains("Scenario") || ActiveSceneName == System.String.Empty || _isAnimate == true) {
			Invoke("DisplayAchv",1.0f);
			return;
		}

		if(StageManager.Mode != SceneMode.BattleInGame && StageManager.Mode != SceneMode.LobbyInGame) {
			Invoke("DisplayAchv", 1.0f);
			return;
		}

		if(ISingletonWithPrefab < LoadingScreen > .Instance != null && ISingletonWithPrefab < LoadingScreen > .Instance.gameObject.activeInHierarchy) {
			Invoke("DisplayAchv",1.0f);
			return;
		}

		if(_PopupQueue.Count <= 0) {
			return;
		}

		if(_isAnimate) {
			Invoke("DisplayAchv",1.0f);
			return;
		}


		// The flag is raised before dequeuing, and only AnimEnd lowers it, so later calls wait
		// until the current popup reports its end.
		_isAnimate = true;
		int _MyUniqueKey;
		AchvInformation _MyStructure = new AchvInformation();
		_MyUniqueKey = _PopupQueue.Dequeue();
		// GetItem may return the sentinel when the key is no longer in the list; the icon and text
		// are then read from the table for the queued key regardless.
		_MyStructure = GetItem(_MyUniqueKey);

		_MyStructure.ICON_ID = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyUniqueKey, FieldAchievement.FIELD.ICON_ID);
		_MyStructure.ICON_TYPE = (ushort)ClientTableDataBaseDefine.Achievement.GetintColumn(_MyUniqueKey, FieldAchievement.FIELD.ICON_TYPE);
		_MyStructure.SUBSTANCE_LOCAL_KEY = ClientTableDataBaseDefine.Achievement.GetStringColumn(_MyUniqueKey, FieldAchievement.FIELD.SUBSTANCE_LOCAL_KEY);

		// Both branches fill the same fields; only isBattleUI differs, and it decides whether
		// BattleUI or the NGUI popup shows the entry.
		if(StageManager.Mode == SceneMode.BattleInGame) {
			_DelaySave.isBattleUI = true;
			_DelaySave._GetIconType = (ushort)_MyStructure.ICON_TYPE;
			_DelaySave._GetIconId = (ushort)_MyStructure.ICON_ID;
			_DelaySave._GetDescText = (string)_MyStructure.SUBSTANCE_LOCAL_KEY;
			_DelaySave._MyKind = (TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)_MyStructure.ACHIEVEMENT_TAP_TYPE;
			DelayDisplay();
		} else {
			_DelaySave.isBattleUI = false;
			_DelaySave._GetIconType = (ushort)_MyStructure.ICON_TYPE;
			_DelaySave._GetIconId = (ushort)_MyStructure.ICON_ID;
			_DelaySave._GetDescText = (string)_MyStructure.SUBSTANCE_LOCAL_KEY;
			_DelaySave._MyKind = (TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP)_MyStructure.ACHIEVEMENT_TAP_TYPE;
			DelayDisplay();
		}
	}

	void DelayDisplay() {
		if(_DelaySave.isBattleUI) {
			BattleUI.Instance.ShowAchievement(_DelaySave._GetIconType, _DelaySave._GetIconId, _DelaySave._GetDescText, _DelaySave._MyKind);

		} else {
			_AchvPopup_NGUI.InitItem(_DelaySave._GetIconType, _DelaySave._GetIconId, _DelaySave._GetDescText, _DelaySave._MyKind);

		}
	}

	/// <summary>
	/// Decides, for a table key, whether the entry reads as already cleared. Keys not in the table
	/// give false, and a local entry with that key answers directly from its reward flag. Note that
	/// it reads the singleton instance rather than this object.
	/// </summary>
	public bool ClearCheck(int uid) {

		if(!ClientTableDataBaseDefine.Achievement.Check(uid)) {
			return false;
		}

		AchvInformation _getAchv = ISingletonDontDestroy<AchievementPopupManager>.Instance.GetItem(uid);

		// The column read is the one at the enum's default value, and a value of 2 always gives
		// false.
		if(ClientTableDataBaseDefine.Achievement.GetintColumn(uid, default(FieldAchievement.FIELD)) == 2) {
			return false;//반복업적은 항상 새로운 무언가 
		}

		//아직 한 도전업적이 보여야 하는 타이밍.
		if(_getAchv.UNIQUE_KEY == uid && _getAchv.IS_REWARD_ACHIEVEMENT == 0) {
			return false;
		} else if(_getAchv.UNIQUE_KEY == uid && _getAchv.IS_REWARD_ACHIEVEMENT == 1) {
			return true;
		}

		// When the key is not held locally, the code looks for a held entry with the same tap type
		// and display number; if several match, the last one wins.
		int GroupSearchKey = 0;
		int MyDisplayNub = 0;
		int TargetKey = 0;

		GroupSearchKey = ClientTableDataBaseDefine.Achievement.GetintColumn(uid, FieldAchievement.FIELD.ACHIEVEMENT_TYPE);
		MyDisplayNub = ClientTableDataBaseDefine.Achievement.GetintColumn(uid, FieldAchievement.FIELD.DISPLAY_NUMBER);

		for(int i = 0; i < ISingletonDontDestroy < AchievementPopupManager >.Instance._AchvInformation.Count; i++) {
			if((int)ISingletonDontDestroy < AchievementPopupManager >.Instance._AchvInformation[i].ACHIEVEMENT_TAP_TYPE == GroupSearchKey) {
				if(ISingletonDontDestroy < AchievementPopupManager >.Instance._AchvInformation[i].DISPLAY_NUMBER == MyDisplayNub) {
					TargetKey = ISingletonDontDestroy < AchievementPopupManager >.Instance._AchvInformation[i].UNIQUE_KEY;
				}
			}
		}

		// A key above the held key of its slot is a later stage and counts as not cleared; a key
		// at or below it, or no match (TargetKey 0), counts as cleared. For example, a held key of
		// 12 gives false for 15 and true for 9.
		if(uid > TargetKey && TargetKey != 0) {
			return false;
		} else {
			return true;
		}
	}
}
