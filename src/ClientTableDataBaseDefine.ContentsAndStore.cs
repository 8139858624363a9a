/*
 * Wraps the TDB table store in static accessor classes nested inside the partial
 * ClientTableDataBaseDefine, one class per table. Each class fixes a path and a table flag, and
 * turns a typed FIELD enum into the unsigned column index that TDB's getters take. Single values
 * are looked up by record UID, while the scans (daily dungeon, store tab, attendance, account exp)
 * walk records by array index or by a UID range and then read columns. Optional localization
 * passes the stored string to Localization.Get as a key. The only shared mutable state is
 * AccountExp._awakeData, which CreateData rebuilds from the Account_Exp table.
 */
using UnityEngine;
using System.Collections.Generic;




public partial class ClientTableDataBaseDefine
{
	public partial class MONSTER_TYPEMonster_Boss_Pattern
	{		public static bool Check(int uid)
		{
			// A UID of zero or below returns false without querying TDB. Any other UID counts as
			// present only when TDB reports a positive column count for that row in the
			// boss-pattern table.
			if(uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Boss_Pattern, (uint)uid);
			if(0 < count)
				return true;
			return false;
		}

		/// <summary>
		/// Converts the FIELD enum to its integer and then to uint to get the column index. The
		/// uint that TDB returns is reinterpreted as int, so stored values above int.MaxValue come
		/// back negative in C#'s default unchecked context.
		/// </summary>
		public static int GetIntColumn(int _uid, FieldBossPattern.FIELD type)
		{
			uint intvalue = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Boss_Pattern, (uint)_uid, (uint)(int)type);

			return (int)intvalue;
		}

		/// <summary>
		/// Reads the cell as a TDBLoader.StringClass and returns its m_string. With localKey set,
		/// that string is used as a key for Localization.Get and the localized text is returned
		/// instead.
		/// </summary>
		public static string GetStringColumn(int _uid, FieldBossPattern.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Monster, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Monster_Boss_Pattern, (uint)_uid, (uint)(int)type);

			// With localKey false the raw stored text is returned, which is the default for
			// callers that pass only a UID and a field.
			if (localKey)
            {
				return Localization.Get(value.m_string);
            }
            else
            {
				return value.m_string;
			}
		}	}

	public class License_Rank	{	}

	public class ADVSHOP_OPEN_INFO	{	}

	public class ADVSHOP_SLOT_INFO	{	}

	public class Making	{
		static public int GetMakingIDByItemID(int _itemID)
		{
            return 0;
		}		}

	public class Material_Info	{	}

	/// <summary>
	/// The public path and table constants name the same table that the methods below pass as
	/// literals, so code outside this class can address the table through them; keep both in step
	/// if the table ever moves.
	/// </summary>
	public class Weapon_Ult_Enchant_Info
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Ult_Enchant_Info;

		static public int GetIntColumn(int _uid, FieldWeaponUltEnchantInfo.FIELD type)
		{
			// This lookup is by UID, not by array index, so _uid must be a UID that exists in the
			// table.
			uint intvalue = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Ult_Enchant_Info, (uint)_uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public string GetStringColumn(int _uid, FieldWeaponUltEnchantInfo.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Ult_Enchant_Info, (uint)_uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}
	}

	public class Advresearch_Open_Info	{	}

	public class Recipe_Info	{	}

	public class Recipe_Reward_Info	{	}

	public class Recipe_Hero_Effect	{	}

	public class Research_Info	{	}

	public class Daily_Dungeon_Info
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.DailyDungeon;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.DailyDungeon_Daily_Dungeon_Info;

		/// <summary>
		/// Works in two passes. The first collects every UID whose DAY column equals _day. The
		/// second groups those UIDs by REWARD_ITEM_ID. For example, if UIDs 3 and 5 both have day 2
		/// and reward item 100, and UID 4 has day 2 and reward 0, the result is {100: [3, 5]}. When
		/// no row matches, the result is an empty dictionary.
		/// </summary>
		static public Dictionary<int, List<ushort>> GetDungeonListByDay(int _day)
		{
			// The record count is used below as the inclusive upper bound of the UID range, not as
			// an array length.
			uint lastCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.DailyDungeon, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.DailyDungeon_Daily_Dungeon_Info);

			List<ushort> dailyUidList = new List<ushort>();

			// The UID stored at array index 0 is the lower bound of the scan, so the loop visits
			// every integer UID from that value up to the record count.
			uint firstUID = TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.DailyDungeon, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.DailyDungeon_Daily_Dungeon_Info, 0);
			for (uint i = firstUID; i <= lastCount; ++i)
			{
				// Each candidate UID is read through this class's own GetIntColumn, so the DAY
				// value goes through the same uint-to-int conversion.
				int day = (int)Daily_Dungeon_Info.GetIntColumn((int)i, FieldDailyDungeonInfo.FIELD.DAY);
				if (_day == day)
				{
					dailyUidList.Add((ushort)i);
				}
			}

			//Dictionary 으로 묶어주기
			Dictionary<int, List<ushort>> dailyDic = new Dictionary<int, List<ushort>>();
			// Grouping keeps the order of the first pass, so each list holds UIDs in ascending
			// order.
			for (int i = 0; i < dailyUidList.Count; ++i)
			{
				int itemID = Daily_Dungeon_Info.GetIntColumn(dailyUidList[i], FieldDailyDungeonInfo.FIELD.REWARD_ITEM_ID);
				// Rows with a reward item ID of 0 are skipped entirely and never appear under any
				// key.
				if (0 != itemID)
				{
					// The first UID seen for an item creates that item's list, and later UIDs with
					// the same item append to it, so duplicate item IDs are merged rather than
					// overwritten.
					if (dailyDic.ContainsKey(itemID))
					{
						dailyDic[itemID].Add(dailyUidList[i]);
					}
					else
					{
						List<ushort> itemLst = new List<ushort>();
						itemLst.Add(dailyUidList[i]);
						dailyDic.Add(itemID, itemLst);
					}
				}
			}

			return dailyDic;
		}

		static public int GetIntColumn(int _uid, FieldDailyDungeonInfo.FIELD type)
		{
			uint intvalue =
			TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.DailyDungeon, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.DailyDungeon_Daily_Dungeon_Info, (uint)_uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public string GetStringColumn(int _uid, FieldDailyDungeonInfo.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
			TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.DailyDungeon, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.DailyDungeon_Daily_Dungeon_Info, (uint)_uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}

		/// <summary>
		/// Scans records in array order, reading column 1 as the day and column 2 as the area. It
		/// returns the array index of the first row matching both, plus one. For example, a match
		/// at index 0 returns 1. When nothing matches it returns 0, so 0 means not found.
		/// </summary>
		static public int GetIDByDayAndArea(TypeDAY.DAY _day, TypeAREALEVEL.AREA_LEVEL _area)
		{
			uint recordCnt = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.DailyDungeon, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.DailyDungeon_Daily_Dungeon_Info);

			for (uint i = 0; i < recordCnt; ++i)
			{
				// These reads go by array index, not UID, and use raw column numbers rather than
				// the FIELD enum that GetIntColumn uses.
				TypeDAY.DAY day = (TypeDAY.DAY)(int)TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.DailyDungeon, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.DailyDungeon_Daily_Dungeon_Info, i, 1);
				TypeAREALEVEL.AREA_LEVEL area = (TypeAREALEVEL.AREA_LEVEL)(int)TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.DailyDungeon, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.DailyDungeon_Daily_Dungeon_Info, i, 2);

				// Only the first matching row counts; any later row with the same day and area is
				// never reached.
				if (day == _day && area == _area)
					return ((int)i) + 1;
			}

			return 0;
		}

		/// <summary>
		/// Maps each reward tier to a number string shared by its EXP and GOLD variants, so EXP_400
		/// and GOLD_400 both return "3". Any value not listed, including NULL, falls through
		/// unchanged and is returned as its own number.
		/// </summary>
		static public string GetIconAttributByType(int type)
		{
			switch((TypeDAILYDUNGEON.DAILY_DUNGEON)type)
			{
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_100:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_100:
					// The parameter is overwritten in place, and the ToString call at the end
					// turns whichever value it now holds into the result.
					type = 1;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_200:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_200:
					type = 2;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_400:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_400:
					type = 3;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_800:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_800:
					type = 4;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_1600:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_1600:
					type = 5;
					break;
				// EXP_EVENT shares the highest tier's value of 5 with the 1600 variants.
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_EVENT:
					type = 5;
					break;
				// For NULL and any unlisted value, type keeps the integer the caller passed.
				case TypeDAILYDUNGEON.DAILY_DUNGEON.NULL:
				default:
					break;
			}

			// The result is the decimal string of the mapped number, for example "1" through "5".
			return type.ToString();
		}

		/// <summary>
		/// Every EXP variant, EXP_EVENT included, returns the literal "exp" immediately. The GOLD
		/// tiers map to "8" through "12" in ascending order, for example GOLD_800 gives "11". Any
		/// other value comes back as its own number.
		/// </summary>
		static public string GetIconIndexByType(int type)
		{
			switch ((TypeDAILYDUNGEON.DAILY_DUNGEON)type)
			{
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_100:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_200:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_400:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_800:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_1600:
				case TypeDAILYDUNGEON.DAILY_DUNGEON.EXP_EVENT:
                    return "exp";
                case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_100:
					type = 8;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_200:
					type = 9;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_400:
					type = 10;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_800:
					type = 11;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.GOLD_1600:
					type = 12;
					break;
				case TypeDAILYDUNGEON.DAILY_DUNGEON.NULL:
				default:
					break;
			}

			// Only the GOLD cases and the fall-through reach this line, because the EXP cases have
			// already returned.
			return type.ToString();
		}
	}

	public class Chaos_Library	{	}

	public class Raid_Info
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Raid;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Raid_Raid_Info;

		static public int GetIntColumn(int _uid, FieldRaidInfo.FIELD type)
		{
			uint intvalue = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Raid, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Raid_Raid_Info, (uint)_uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public string GetStringColumn(int _uid, FieldRaidInfo.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Raid, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Raid_Raid_Info, (uint)_uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}

		/// <summary>
		/// Overload for callers that hold a raw column number: it casts the int to
		/// FieldRaidInfo.FIELD and delegates to the typed version, so both paths read the same
		/// cell.
		/// </summary>
		static public int GetIntColumn(int _uid, int type)
		{
			return GetIntColumn(_uid, (FieldRaidInfo.FIELD)type);
		}

		/// <summary>
		/// Same delegation for strings, passing localKey through unchanged.
		/// </summary>
		static public string GetStringColumn(int _uid, int type, bool localKey = false)
		{
			return GetStringColumn(_uid, (FieldRaidInfo.FIELD)type, localKey);
		}

		/// <summary>
		/// Returns TDB's unsigned record count as an int, for callers that loop with int indices.
		/// </summary>
		static public int GetRecordCount()
		{
			uint recordCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Raid, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Raid_Raid_Info);

			return (int)recordCount;
		}
	}

	public class Professions	{	}

	public class Professions_Open_Info	{	}

	public class Quest	{	}

	public class Store
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Store;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store;

		/// <summary>
		/// Same existence rule as the other Check methods: non-positive UIDs are rejected up front,
		/// and otherwise the row exists when its column count is above zero.
		/// </summary>
		static public bool Check(int uid)
		{
			if (uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store, (uint)uid);
			if (0 < count)
				return true;
			return false;
		}

		static public int GetintColumn(int uid, FieldStore.FIELD type)
		{
			uint intvalue =
			TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store, (uint)uid, (uint)(int)type);

			return (int)intvalue;
		}

		/// <summary>
		/// Float columns come straight from TDB with no conversion.
		/// </summary>
		static public float GetFloatColumn(int uid, FieldStore.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store, (uint)uid, (uint)(int)type);

			return value;
		}

		/// <summary>
		/// Unlike the plain readers, this one copes with a missing cell and an empty cell before it
		/// localizes anything.
		/// </summary>
		static public string GetStringColumn(int uid, FieldStore.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
			TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store, (uint)uid, (uint)(int)type);

			// When TDB returns no StringClass, the caller gets string.Empty, so m_string is never
			// read from a null value.
			if (value == null)
				return string.Empty;

			// An empty stored string is returned as is, even when localKey is set, so
			// Localization.Get is never called with an empty key.
			if (value.m_string == string.Empty)
				return value.m_string;

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}

		/// <summary>
		/// Appends the UID of every Store record whose column 0 equals tabType, in array order. The
		/// list is created when the caller passes null but is never cleared, so any entries already
		/// in it stay at the front.
		/// </summary>
		static public void GetStoreList(TypeSTORETAB.STORE_TAB tabType, ref List<int> items)
		{
			if(items == null)
				items = new List<int>();
			
			int count = (int)TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store);

			// Iterates by array index from 0 to the record count minus one, so each record is
			// visited exactly once whatever its UID is.
			for(int i = 0 ; i < count ; i++)
			{
				// Column 0 is read by array index and cast to the STORE_TAB enum for the
				// comparison.
				TypeSTORETAB.STORE_TAB _tabType = (TypeSTORETAB.STORE_TAB)(int)
					TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store , (uint)i, 0);
				if(_tabType == tabType)
				{
					// The array index is turned back into the record's UID, which is what the list
					// holds and what the UID-based readers take.
					int uid = (int)TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store, (uint)i);
					items.Add(uid);
				}
			}
		}	}

	public class Attendance
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Attendance_Check;

		static public bool Check(int uid)
		{
			if (uid <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Attendance_Check, (uint)uid);
			if (0 < count)
				return true;
			return false;
		}

		/// <summary>
		/// The field enum is passed as the column index. The conversion is the same as in the other
		/// GetIntColumn methods.
		/// </summary>
		static public int GetIntColumn(int _uid, FieldAttendanceCheck.FIELD _columnNumber)
		{
			uint intvalue =
			TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Attendance_Check, (uint)_uid, (uint)(int)_columnNumber);

			return (int)intvalue;
		}

		static public string GetStringColumn(int uid, FieldAttendanceCheck.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
			TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Attendance_Check, (uint)uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}

		static public int GetStartIndex(TypeATTENDANCECHECKACCOUNT.ATTENDANCE_CHECK_ACCOUNT MyAccountType)
		{
			// Starts at UID 1 and runs up to the record count inclusive, so the row whose UID equals
			// the count is checked too. Returns the first matching UID, or -1 when none matches.
			for (int i = 1; i <= TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Attendance_Check); i++)
			{
				// Each UID is read through GetIntColumn, so a UID with no row yields whatever TDB
				// returns for a missing cell, and that value is compared like any other.
				if (Attendance.GetIntColumn(i, FieldAttendanceCheck.FIELD.ATTENDANCE_CHECK_ACCOUNT) == (int)MyAccountType)
					return i;
			}
			return -1;
		}
	}

	/// <summary>
	/// Same reader set as Store, on the Hero_Unlock table in the Store path; Check, GetintColumn,
	/// GetFloatColumn and GetStringColumn all query it by UID.
	/// </summary>
	public class HeroUnlock
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Store;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock;

		static public bool Check(int _ID)
		{
			if (_ID <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock, (uint)_ID);
			if (0 < count)
				return true;
			return false;
		}

		static public int GetintColumn(int uid, FieldHeroUnlock.FIELD type)
		{
			uint intvalue =
				TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock, (uint)uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public float GetFloatColumn(int uid, FieldHeroUnlock.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock, (uint)uid, (uint)(int)type);

			return value;
		}

		static public string GetStringColumn(int uid, FieldHeroUnlock.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
				TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock, (uint)uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}
	}
	/// <summary>
	/// Mirrors HeroUnlock, on the Hero_Unlock_Info table. Check rejects IDs of zero or below before
	/// it queries TDB.
	/// </summary>
	public class HeroUnlockInfo
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Store;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock_Info;

		static public bool Check(int _ID)
		{
			if (_ID <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock_Info, (uint)_ID);
			if (0 < count)
				return true;
			return false;
		}

		static public int GetintColumn(int uid, FieldHeroUnlockInfo.FIELD type)
		{
			uint intvalue =
				TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock_Info, (uint)uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public float GetFloatColumn(int uid, FieldHeroUnlockInfo.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock_Info, (uint)uid, (uint)(int)type);

			return value;
		}

		static public string GetStringColumn(int uid, FieldHeroUnlockInfo.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
				TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Hero_Unlock_Info, (uint)uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}
	}

	/// <summary>
	/// Reader set for the Gacha_Store table in the Store path. String reads do not null-check the
	/// returned StringClass.
	/// </summary>
	public class GachaStore
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Store;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Gacha_Store;

		static public bool Check(int _ID)
		{
			if (_ID <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Gacha_Store, (uint)_ID);
			if (0 < count)
				return true;
			return false;
		}

		static public int GetintColumn(int uid, FieldGachaStore.FIELD type)
		{
			uint intvalue =
				TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Gacha_Store, (uint)uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public float GetFloatColumn(int uid, FieldGachaStore.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Gacha_Store, (uint)uid, (uint)(int)type);

			return value;
		}

		static public string GetStringColumn(int uid, FieldGachaStore.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
				TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Store, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Gacha_Store, (uint)uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}
	}

	/// <summary>
	/// Reader set for the Skin_Info table in the Hero path, with the same UID-based lookups and
	/// optional localization as the other classes.
	/// </summary>
	public class SkinInfo
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Hero;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Skin_Info;

		static public bool Check(int _ID)
		{
			if (_ID <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Skin_Info, (uint)_ID);
			if (0 < count)
				return true;
			return false;
		}

		static public int GetintColumn(int uid, FieldSkinInfo.FIELD type)
		{
			uint intvalue =
				TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Skin_Info, (uint)uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public float GetFloatColumn(int uid, FieldSkinInfo.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Skin_Info, (uint)uid, (uint)(int)type);

			return value;
		}

		static public string GetStringColumn(int uid, FieldSkinInfo.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
				TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Hero, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Skin_Info, (uint)uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}
	}

	/// <summary>
	/// Reader set for the Achievement table, with the same existence check and column accessors as
	/// the store tables.
	/// </summary>
	public class Achievement
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Achievement;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Achievement_Achievement;

		static public bool Check(int _ID)
		{
			if (_ID <= 0)
				return false;

			int count = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Achievement, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Achievement_Achievement, (uint)_ID);
			if (0 < count)
				return true;
			return false;
		}

		static public int GetintColumn(int uid, FieldAchievement.FIELD type)
		{
			uint intvalue =
				TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Achievement, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Achievement_Achievement, (uint)uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public float GetFloatColumn(int uid, FieldAchievement.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Achievement, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Achievement_Achievement, (uint)uid, (uint)(int)type);

			return value;
		}

		static public string GetStringColumn(int uid, FieldAchievement.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
				TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Achievement, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Achievement_Achievement, (uint)uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}
	}

	/// <summary>
	/// Mail_Info exposes the column readers but has no Check, so callers cannot test for a mail UID
	/// through this class.
	/// </summary>
	public class Mail_Info
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Mail_Info;

		static public int GetintColumn(int uid, FieldMailInfo.FIELD type)
		{
			uint intvalue =
				TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Mail_Info, (uint)uid, (uint)(int)type);

			return (int)intvalue;
		}

		static public float GetFloatColumn(int uid, FieldMailInfo.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Mail_Info, (uint)uid, (uint)(int)type);

			return value;
		}

		static public string GetStringColumn(int uid, FieldMailInfo.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
				TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Mail_Info, (uint)uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}
	}

	public partial class AccountExp
	{
		/// <summary>
		/// Besides the column readers, this class keeps a cached level-to-value map that CreateData
		/// builds and that callers read directly.
		/// </summary>
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp;

		/// <summary>
		/// Static and public, so every caller shares one map. It stays empty until CreateData runs
		/// and keeps its contents until CreateData runs again.
		/// </summary>
		public static Dictionary<uint, uint> _awakeData = new Dictionary<uint, uint>();

		/// <summary>
		/// Rebuilds _awakeData from scratch by reading, for each record in array order, its
		/// ACCOUNT_EXP_LEVEL as the key and its ACCOUNT_EXP_MAX_UNLIMITED value as the value. For
		/// example, a row with level 10 and value 5000 adds the entry 10 -&gt; 5000.
		/// </summary>
		public static void CreateData()
		{
			// Clearing first lets CreateData be called more than once; without it, a second call
			// would hit keys already present.
			_awakeData.Clear();

			uint level;
			uint uid;

			var count = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp);
			for (uint i = 0; i < count; i++)
			{
				// The level is read by array index, using the FIELD enum cast to its column
				// number.
				level = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, i, (uint)FieldAccountExp.FIELD.ACCOUNT_EXP_LEVEL);
				// The same array index is turned into a UID because the next read goes by UID.
				uid = TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, i);
				// Both reads refer to the same record, one by index and one by UID, so the key and
				// the value always come from the same row.
				uint value = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, uid, (uint)FieldAccountExp.FIELD.ACCOUNT_EXP_MAX_UNLIMITED);

				// Dictionary.Add throws ArgumentException on a duplicate key, so two rows with the
				// same level stop the rebuild partway, leaving only the entries added before that
				// row.
				_awakeData.Add(level, value);
			}
		}

		/// <summary>
		/// Unlike the other classes' GetintColumn methods, this one returns the raw uint, so large
		/// values keep their unsigned meaning.
		/// </summary>
		static public uint GetintColumn(int uid, FieldAccountExp.FIELD type)
		{
			uint intvalue =
				TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, (uint)uid, (uint)(int)type);

			return intvalue;
		}

		static public float GetFloatColumn(int uid, FieldAccountExp.FIELD type)
		{
			float value = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, (uint)uid, (uint)(int)type);

			return value;
		}

		static public string GetStringColumn(int uid, FieldAccountExp.FIELD type, bool localKey = false)
		{
			TDBLoader.StringClass value =
				TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Account_Exp, (uint)uid, (uint)(int)type);

			if (localKey)
				return Localization.Get(value.m_string);
			else
				return value.m_string;
		}
	}
}
